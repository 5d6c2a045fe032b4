/*
 * Moves a door, or the separate obj when one is set, up and down between max (closed) and min
 * (open), both absolute world heights. open and close set a moving state and play a start sound.
 * Update then advances the height each frame until a bound is passed, snaps to it and settles in
 * OPEN or CLOSED. The closed sound starts on reaching closed, stops on reaching open, and its
 * pitch drifts randomly.
 */
using UnityEngine;

public class Obstacle_Door : MonoBehaviour
{
    public DOOR_STATE state;
    public GameObject obj;

    public AudioSource sfx_open;
    public AudioSource sfx_close;
    public AudioSource sfx_closed;
    AudioSource _sfx_open;
    AudioSource _sfx_close;
    AudioSource _sfx_closed;
    bool audio_on;

    public bool log;
    public float speed_open = 5.0f;
    public float speed_close = 2.0f;

    public float min = -1.4f;
    public float max = 0.0f;

    void play_sfx(AudioSource src)
    {
        if (src != null && audio_on) src.Play();
    }

    public void open()
    {
        // The open sound plays only from fully closed, so reversing a door that is closing starts
        // silently.
        if (state == DOOR_STATE.CLOSED)
            play_sfx(_sfx_open);

        state = DOOR_STATE.OPENING;
    }

    public void close()
    {
        // The close sound plays from open or opening but not from closing, so calling close again
        // does not retrigger it.
        if (state == DOOR_STATE.OPEN || state == DOOR_STATE.OPENING)
            play_sfx(_sfx_close);

        state = DOOR_STATE.CLOSING;
    }

    void set_open()
    {
        set_state(DOOR_STATE.OPEN);
    }
    void set_close()
    {
        set_state(DOOR_STATE.CLOSED);
    }
    void set_state(DOOR_STATE newstate)
    {
        if (log)
        {
            Debug.Log("SET Close");
        }

        Vector3 p = transform.position;
        if (obj != null)
            p = obj.transform.position;

        // Only y is replaced; x and z keep their current world values.
        if (newstate == DOOR_STATE.CLOSED)
            p.y = max;
        else if (newstate == DOOR_STATE.OPEN)
            p.y = min;

        state = newstate;

        if (obj != null)
            obj.transform.position = p;
        else
            transform.position = p;
    }

    void process_change_state()
    {
        Vector3 p = transform.position;
        if (obj != null)
            p = obj.transform.position;

        // Opening moves down at speed_open and closing moves up at speed_close. For example, at 60
        // fps opening drops about 0.083 per frame, so the default 1.4 span takes about 0.28 s.
        p.y = p.y
            + Time.deltaTime
                * (state == DOOR_STATE.OPENING ? -speed_open : speed_close);

        // The overshoot is not applied; set_open snaps y exactly to min.
        if (state == DOOR_STATE.OPENING && p.y <= min)
        {
            set_open();
            if (_sfx_closed != null && _sfx_closed.isPlaying) _sfx_closed.Stop();
        }
        else if (state == DOOR_STATE.CLOSING && p.y >= max)
        {
            set_close();
            if (_sfx_closed != null && !_sfx_closed.isPlaying) play_sfx(_sfx_closed);
        }
        else
        {
            if (obj != null)
                obj.transform.position = p;
            else
                transform.position = p;
        }
    }

    void Update()
    {
        if (log)
            Debug.Log("----state: "
                    + state
                    + "-----------------------------------------------------");

        if (state == DOOR_STATE.OPENING
            || state == DOOR_STATE.CLOSING)
        {
            process_change_state();
        }

        if (_sfx_closed != null)
        {
            float pitch = _sfx_closed.pitch;
            // The pitch takes a random walk of up to 0.01 per frame, held between 0.8 and 1.2.
            pitch += Random.Range(-0.01f, 0.01f);
            pitch = Mathf.Clamp(pitch, 0.8f, 1.2f);
            _sfx_closed.pitch = pitch;
        }
    }

    void Start()
    {
        // The copies are parented to the door so they play from its position; an unset sound
        // stays silent.
        if (sfx_open != null) _sfx_open = Instantiate(sfx_open,transform);
        if (sfx_close != null) _sfx_close = Instantiate(sfx_close, transform);
        if (sfx_closed != null) _sfx_closed = Instantiate(sfx_closed, transform);

        // Until this flag is set, play_sfx stays silent, so open or close calls made before Start
        // play no sound.
        audio_on = true;
    }
}
