/*
 * Removes the egg once it enters a trigger collider tagged EggDespawner.
 */
using UnityEngine;

public class AlienEgg : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("EggDespawner"))
        {
            Destroy(gameObject);
        }

    }
}
