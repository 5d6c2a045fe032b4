/*
 * Static transform utilities: one removes every child of a transform, the other finds an
 * AudioSource on a named child or beneath it.
 */
using UnityEngine;

public class Helpers
{
    public static void DestroyChildren(Transform transform, bool immediate_if_editor = true)
    {
        int num_children = transform.childCount;
        // The deferred Destroy is refused in the editor outside play mode, so there they go at once.
        bool use_immediate = immediate_if_editor && !Application.isPlaying;

        // Going from the last index down keeps the remaining indices valid when DestroyImmediate
        // pulls a child out of the hierarchy at once.
        for (int i = num_children - 1; i >= 0; --i)
        {
            if (use_immediate)
                MonoBehaviour.DestroyImmediate(transform.GetChild(i).gameObject);
            else
                MonoBehaviour.Destroy(transform.GetChild(i).gameObject);
        }

        // A deferred Destroy leaves children attached until the end of the frame, so detaching
        // them makes childCount zero right away.
        transform.DetachChildren();

    }

    public static AudioSource find_sfx_child(Transform t, string name)
    {
        Transform srcTransform = t.Find(name);
        AudioSource src = null;

        if (srcTransform != null)
        {
            src = srcTransform.GetComponent<AudioSource>();
            // Falls back to the child's descendants when the named child has no AudioSource of its
            // own. The result is null if neither has one or the name is not found.
            if (src == null)
                src = srcTransform.GetComponentInChildren<AudioSource>();
        }

        return src;
    }
}
