/*
 * Switches on or off every ConveyorTransport found on this object's direct children, all together.
 * Children without one are skipped, and activate and deactivate are shorthands for turn_onoff.
 */
using UnityEngine;

public class ConveyorBelts : MonoBehaviour
{
    public ConveyorBelts()
    {

    }

    public void turn_onoff (bool turnon)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            ConveyorTransport ct = child.GetComponent<ConveyorTransport>();
            if (ct == null) { continue;  }

            if (turnon) { ct.activate();  } else { ct.deactivate(); }
        }
    }

    public void activate ()
    {
        turn_onoff(true);
    }

    public void deactivate()
    {
        turn_onoff(false);
    }
}
