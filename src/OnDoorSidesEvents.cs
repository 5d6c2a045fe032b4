/*
 * Maps a door state to one of four UnityEvents assigned in the inspector. OPENING and CLOSING
 * raise the start events, OPEN and CLOSED raise the done events, and each invoke writes a log
 * line. A state matching none of the four raises nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDoorSidesEvents : MonoBehaviour
{
    public UnityEvent OnStartOpen;
    public UnityEvent OnStartClose;
    public UnityEvent OnDoneOpened;
    public UnityEvent OnDoneClosed;

    public void receive_door_state(DOOR_STATE state)
    {
        if (state == DOOR_STATE.OPENING &&
            OnStartOpen != null)
        {
            Debug.Log("INVOKE OnStartOpen");
            OnStartOpen.Invoke();
        }

        if (state == DOOR_STATE.CLOSING &&
            OnStartClose != null)
        {
            Debug.Log("INVOKE OnStartClose");
            OnStartClose.Invoke();
        }

        if (state == DOOR_STATE.OPEN &&
            OnDoneOpened != null)
        {
            Debug.Log("INVOKE OnDoneOpened");
            OnDoneOpened.Invoke();
        }

        if (state == DOOR_STATE.CLOSED &&
            OnDoneClosed != null)
        {
            Debug.Log("INVOKE OnDoneClosed");
            OnDoneClosed.Invoke();
        }
    }
}
