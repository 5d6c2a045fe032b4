/*
 * Keeps this object's direct children inactive until a Player-tagged collider enters one of its
 * box colliders, then turns them off again once every such overlap has ended. Awake turns every
 * BoxCollider on the object into a trigger so the enter and exit events fire.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class AutoNodeDisabler : MonoBehaviour
{
    private int refcnt = 0;

    public AutoNodeDisabler()
    {

    }

    private void change_nodes(bool active)
    {
        for (int i=0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(active);
        }
    }

    private void Awake()
    {
        change_nodes(false);
        BoxCollider[] cds = this.GetComponents<BoxCollider>();
        foreach (BoxCollider cd in cds)
        {
            cd.isTrigger = true;
        }
    }

    private void OnTriggerEnter (Collider other)
    {
        if (!other.CompareTag("Player")) { return;  }

        // refcnt counts current Player overlaps, so children switch on only at the first enter and
        // off only at the last exit; with two boxes entered it is 2, and leaving one leaves the
        // nodes on.
        if (refcnt == 0) { change_nodes(true); }
        refcnt++;
    }

    private void OnTriggerExit (Collider other)
    {
        if (!other.CompareTag("Player")) { return;  }

        refcnt--;
        if (refcnt == 0) { change_nodes(false);  }
    }


}
