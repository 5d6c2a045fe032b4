/*
 * Passes collider enter and exit to registered effectors whose trigger_on_tag matches the other
 * object's tag: entering activates them, leaving deactivates them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Trigger : MonoBehaviour
{
    public List<Effector> effectors = new List<Effector>();

    public Trigger()
    {

    }

    public void register_effector(Effector reg)
    {
        this.effectors.Add(reg);

    }

    void OnTriggerEnter(Collider other)
    {
        foreach (var e in this.effectors)
        {
            // Null entries in the list are skipped.
            if (e != null && other.gameObject.CompareTag(e.trigger_on_tag))
            {
                e.activate();
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        foreach (var e in this.effectors)
        {
            if (e != null && other.gameObject.CompareTag(e.trigger_on_tag))
            {
                e.deactivate();
            }
        }
    }
}
