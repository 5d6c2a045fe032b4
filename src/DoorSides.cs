/*
 * Runs a door whose Animator states drive a small state machine. open and close fire animator
 * triggers only from a settled CLOSED or OPEN state; at other times they set a wait flag that
 * process_change_state acts on once the door settles. Each Update reads the current layer-0
 * animator state, updates state, plays sounds and reports arrivals to an OnDoorSidesEvents
 * component on the same object. set_can_open_door switches the indicator lights and a
 * MaterialSwitcher child, and with use_trigger a Player entering or leaving the trigger opens or
 * closes the door.
 */
using UnityEngine;

public class DoorSides : MonoBehaviour
{
    public Transform sideA;
    public Transform sideB;
    /// <summary>
    /// Also the starting state set in the Inspector; Start applies it through set_state.
    /// </summary>
    public DOOR_STATE state;

    public bool show_lights = true;
    public bool can_open = true;
    public bool use_trigger;

    GameObject child_ON;
    GameObject child_OFF;

    public AudioSource _sfx_open;
    public AudioSource _sfx_close;
    public AudioSource _sfx_closed;

    public bool log;

    Animator anim;
    OnDoorSidesEvents events;

    /// <summary>
    /// Stays false until the end of Start, so any sound the initial set_state would play stays
    /// silent.
    /// </summary>
    bool audio_on;
    /// <summary>
    /// These are requests made while the door could not act on them. Each request clears the
    /// opposite flag, so the latest request wins.
    /// </summary>
    bool wait_to_open;
    bool wait_to_close;

    public DoorSides()
    {

    }

    public void set_can_open_door (bool can)
    {
        this.can_open = can;
        MaterialSwitcher ms = this.GetComponentInChildren<MaterialSwitcher>();
        if (ms != null)
        {
            if (this.can_open) { ms.activate(false); } else { ms.deactivate(false);  }
        }
        // Lights show only when show_lights is on; ON means the door can open and OFF means it
        // cannot.
        if (this.child_ON != null) { this.child_ON.SetActive(can_open && this.show_lights);  }
        if (this.child_OFF != null) { this.child_OFF.SetActive(!can_open && this.show_lights); }
    }

    public void set_use_trigger (bool use)
    {
        this.use_trigger = use;
    }

    void play_sfx(AudioSource src)
    {
        if (src != null && audio_on)
        {
            src.Play();
        }
    }

    public void open()
    {
        if (this.state == DOOR_STATE.CLOSED)
        {
            if (anim != null)
            {
                anim.SetTrigger("open_door");
            }

            this.wait_to_open = false;

            if (events != null)
            {
                // OPENING is reported here only; the animator reaching OPENING plays the open sound.
                events.receive_door_state(DOOR_STATE.OPENING);
            }
        }
        else
        {
            // The door is moving or already open, so the request is kept; if it is already OPEN,
            // the flag is cleared when the animator reports OPEN.
            this.wait_to_open = true;
            this.wait_to_close = false;
        }
    }

    public void close()
    {
        if (state == DOOR_STATE.OPEN)
        {
            // The close sound plays as soon as closing is requested, unlike the open sound, which
            // waits for the OPENING animator state.
            play_sfx(_sfx_close);
            if (anim != null)
            {
                anim.SetTrigger("close_door");
            }

            this.wait_to_close = false;

            if (events != null) { events.receive_door_state(DOOR_STATE.CLOSING); }
        } else
        {
            this.wait_to_close = true;
            this.wait_to_open = false;
        }
    }

    void set_open()
    {
        this.set_state(DOOR_STATE.OPEN);
    }

    void set_close()
    {
        this.set_state(DOOR_STATE.CLOSED);
    }

    /// <summary>
    /// state becomes newstate after the request, whatever open or close did, until the animator
    /// reports a different state.
    /// </summary>
    void set_state(DOOR_STATE newstate)
    {
        if (newstate == DOOR_STATE.CLOSED)
        {
            this.close();
        }
        else if (newstate == DOOR_STATE.OPEN)
        {
            this.open();
        }

        state = newstate;
    }

    void process_change_state()
    {
        if (anim != null)
        {
            // prev_state lets arrivals at OPEN or CLOSED be reported once, and lets the open sound
            // play only on leaving CLOSED.
            DOOR_STATE prev_state = this.state;

            if (anim.GetCurrentAnimatorStateInfo(0).IsName("OPENING"))
            {
                if (prev_state == DOOR_STATE.CLOSED)
                {
                    play_sfx(_sfx_open);
                }

                state = DOOR_STATE.OPENING;
            }

            if (anim.GetCurrentAnimatorStateInfo(0).IsName("CLOSING"))
            {
                state = DOOR_STATE.CLOSING;
            }

            if (anim.GetCurrentAnimatorStateInfo(0).IsName("OPEN"))
            {
                state = DOOR_STATE.OPEN;
                this.wait_to_open = false;
                // Clears any open_door trigger that is still set once the door is fully open.
                anim.ResetTrigger("open_door");

                if (prev_state != this.state)
                {
                    if (events != null)
                    {
                        events.receive_door_state(DOOR_STATE.OPEN);
                    }
                }
            }

            if (anim.GetCurrentAnimatorStateInfo(0).IsName("CLOSED"))
            {
                state = DOOR_STATE.CLOSED;
                this.wait_to_close = false;
                anim.ResetTrigger("close_door");

                if (prev_state != this.state)
                {
                    if (events != null)
                    {
                        events.receive_door_state(DOOR_STATE.CLOSED);
                    }
                }

            }
        }   

        // Acts on a queued request once the door settles. Example: close() while OPENING sets
        // wait_to_close; in the frame the animator reports OPEN, close() runs.
        if (this.wait_to_open && this.state == DOOR_STATE.CLOSED)
        {
            this.open();
        } else if (this.wait_to_close && this.state == DOOR_STATE.OPEN)
        {
            this.close();
        }

    }

    void Update()
    {
        if (log)
        {
            Debug.Log("----state: " + this.state + "-----------------------------------------------------");
        }
        process_change_state();
    }

    void Awake()
    {
        events = this.GetComponent<OnDoorSidesEvents>();
    }

    // Use this for initialization
    void Start()
    {
        // Both indicator children must exist, because calling .gameObject on a missing Find result
        // throws.
        child_ON = this.transform.Find("door_indicator_ON").gameObject;
        child_OFF = this.transform.Find("door_indicator_OFF").gameObject;

        // A door opened by the trigger counts as openable, so its lights show ON.
        set_can_open_door(can_open || use_trigger);
        set_use_trigger(use_trigger);
        set_state(state);

        // anim is fetched after set_state, so the initial set_state fires no animator trigger.
        anim = this.GetComponent<Animator>();

        if (_sfx_open != null)
        {
            // Copies the assigned sound sources under this door, so each door plays its own
            // instances.
            _sfx_open = Object.Instantiate(_sfx_open, this.transform);
        }
        if (_sfx_close != null)
        {
            _sfx_close = Object.Instantiate(_sfx_close, this.transform);
        }

        audio_on = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("[DOOR_SIDES] OnTriggerEnter");
        // The log lines fire for every collider, but only a Player opens the door, and only when
        // use_trigger is set.
        if (use_trigger &&  other.CompareTag("Player"))
        {
            open();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        Debug.Log("[DOOR_SIDES] OnTriggerExit");
        if (use_trigger && other.CompareTag("Player"))
        {
            close();
        }
    }

}
