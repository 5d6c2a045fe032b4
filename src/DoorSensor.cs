using UnityEngine;

public class DoorSensor : MonoBehaviour
{
    GameObject sensor;
    bool is_scanning;
    Quaternion start_rot;
    public Animator anim_scanning;

    public DoorSensor()
    {

    }

    public void activate()
    {
        is_scanning = true;
        sensor.SetActive(true);
        if (anim_scanning != null)
        {
            anim_scanning.SetTrigger("scan");
        }
    }
    public void deactivate()
    {
        is_scanning = false;
        sensor.SetActive(false);
        this.transform.rotation = start_rot;
    }

    // Use this for initialization
    void Start()
    {
        // Start requires at least one child. The first child is the sensor.
        sensor = this.transform.GetChild(0).gameObject;
        start_rot = this.transform.rotation;

        // Replaces any Animator set in the inspector with the one on this object, which may be
        // null.
        anim_scanning = this.GetComponent<Animator>();

        this.activate();

    }

    // Update is called once per frame
    void Update()
    {
        // On layer 0 the "WAIT" state hides the sensor. Any other state shows it each frame while
        // scanning.
        if (anim_scanning != null && anim_scanning.GetCurrentAnimatorStateInfo(0).IsName("WAIT"))
        {
            Debug.Log("WAIT");
            sensor.SetActive(false);
        }
        else if (is_scanning)
        {
            sensor.SetActive(true);
        }
    }
}
