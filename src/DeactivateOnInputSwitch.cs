/*
 * Hides this hint object when the rightButtonPressed signal arrives, but only while the required
 * Switch reports that it can be interacted with. It subscribes in Start and unsubscribes when
 * destroyed.
 */
using UnityEngine;


[RequireComponent(typeof(Switch))]
public class DeactivateOnInputSwitch : MonoBehaviour
{
    [SerializeField] Switch hostSwitch;
    bool canInteract;

    void TurnOffHint()
    {
        canInteract = hostSwitch.flag_can_interact;
        if(canInteract)
        {
            gameObject.SetActive(false);
        }
    }

    void Start()
    {
        PlayerInputSignalBox.StartListening("rightButtonPressed",TurnOffHint);
    }

    void OnDestroy()
    {
        PlayerInputSignalBox.StopListening("rightButtonPressed",TurnOffHint);
    }

}
