/*
 * Pushes PuzzleEgg-tagged objects inside this trigger along the object's local right axis on each
 * physics step while running is true. Trigger enter and exit keep the list of tracked objects;
 * destroyed entries and entries without a Rigidbody are skipped rather than removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConveyorTransport : MonoBehaviour
{
    List<GameObject> list = new List<GameObject>();
    public bool running = true;


    public ConveyorTransport()
    {

    }

    public void activate()
    {
        running = true;
    }

    public void deactivate()
    {
        running = false;
    }

    private void FixedUpdate()
    {
        if (!running) { return;  }

        // The force is scaled by the fixed step; for example, 0.02 s gives a force of 0.02 along
        // the right axis.
        Vector3 push = (transform.right) * Time.fixedDeltaTime * 1.0f;
        foreach (var go in list)
        {
            if (go == null) { continue;  }
            Rigidbody rb = go.GetComponent<Rigidbody>();
            if (rb == null) { continue; }
            rb.AddForce(push);
        }
    }

    private void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag("PuzzleEgg"))
        {
            // The Contains check keeps an object listed once, even when several of its colliders
            // enter.
            if (!list.Contains(other.gameObject)) {
                list.Add(other.gameObject); } 
        }
    }

    private void OnTriggerExit (Collider other)
    {
        // Any object that leaves is dropped from the list; objects that were never listed are
        // ignored.
        if (list.Contains(other.gameObject))
        {
            list.Remove(other.gameObject);
        }
    }

}
