/*
 * On Awake, spawns the assigned sound's object as a child; when none is set it does nothing.
 */
using UnityEngine;

public class SfxPlayer : MonoBehaviour
{
    public AudioSource sfx;

    void Awake()
    {
        if (sfx == null)
            return;

        Instantiate(sfx.gameObject, transform);
    }
}
