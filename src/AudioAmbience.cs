/*
 * Gives this object's AudioSource, if it has one, a random pitch from 0.3 to 0.7 at start.
 */
using UnityEngine;

public class AudioAmbience : MonoBehaviour
{
    public AudioAmbience()
    {

    }

    void Start()
    {
        AudioSource src = this.GetComponent<AudioSource>();
        if (src != null)
        {
            src.pitch = Random.Range(0.3f, 0.7f);
        }
    }

}
