/*
 * Replaces a placeholder component with a child instance of its prefab, placed at the
 * placeholder's origin with the prefab's own rotation and scale kept as local values. Baking
 * disables the component and clears prefab, so each placeholder bakes only once, then recurses
 * into placeholders inside the new instance. Awake bakes automatically when instance_when_play is
 * set, and the class also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabInstance : MonoBehaviour
{
    public GameObject prefab;

    public bool instance_when_play = true;

    static void BakeCake()
    {
        foreach (PrefabInstance i in FindObjectsOfType(typeof(PrefabInstance)))
        {
            BakeInstance(i);
        }
    }

    public static void BakeInstance(PrefabInstance pi)
    {
        if (!pi.prefab || !pi.enabled) return;
        pi.enabled = false;
        GameObject o = Instantiate(pi.prefab);
        if (o == null) return;
        // Rotation and scale are read before parenting because assigning parent keeps world values
        // and rewrites the local ones.
        Quaternion rotation = o.transform.localRotation;
        Vector3 scale = o.transform.localScale;
        o.transform.parent = pi.transform;
        o.transform.localPosition = Vector3.zero;
        o.transform.localScale = scale;
        o.transform.localRotation = rotation;
        pi.prefab = null;
        foreach (PrefabInstance child in o.GetComponentsInChildren<PrefabInstance>())
            BakeInstance(child);
    }
        
    void Awake()
    {
        if (instance_when_play) BakeInstance(this);
    }
}
