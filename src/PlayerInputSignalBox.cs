/*
 * A string-keyed event hub: listeners subscribe to a signal name, and TriggerEvent invokes every
 * listener registered under that name. The single instance is found in the scene on first use, and
 * its dictionary is created at that point. A name is only added by its first StartListening call,
 * so triggering a name with no listeners does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayerInputSignalBox : MonoBehaviour
{
    static PlayerInputSignalBox playerInputSignalBox;
    Dictionary<string, UnityEvent> inputDictionary;

    public static PlayerInputSignalBox signalBoxInstance
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed instance as missing, so the scene is
            // searched again after the old box is destroyed.
            if (!playerInputSignalBox)
            {
                playerInputSignalBox = FindObjectOfType(typeof(PlayerInputSignalBox)) as PlayerInputSignalBox;

                if (!playerInputSignalBox)
                {
                    Debug.LogError("There is no active PlayerInputSignalBox script!");
                }
                else
                {
                    playerInputSignalBox.Initialise();
                }
            }

            return playerInputSignalBox;
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent eventCallback = null;

        if (signalBoxInstance.inputDictionary.TryGetValue(eventName, out eventCallback))
        {
            eventCallback.Invoke();
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent inputEvent = null;

        if (signalBoxInstance.inputDictionary.TryGetValue(eventName, out inputEvent))
        {
            inputEvent.AddListener(listener);
        }
        else
        {
            // The first listener for a name creates that name's event, and later listeners are
            // added to the same event.
            inputEvent = new UnityEvent();
            inputEvent.AddListener(listener);
            signalBoxInstance.inputDictionary.Add(eventName, inputEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Checking the cached field instead of the property skips the scene search and error log
        // when no box has been found or the box is already gone.
        if (playerInputSignalBox == null)
        {
            return;
        }

        UnityEvent inputEvent = null;

        if (signalBoxInstance.inputDictionary.TryGetValue(eventName, out inputEvent))
        {
            inputEvent.RemoveListener(listener);
        }
    }

    void Initialise()
    {
        if (inputDictionary == null)
        {
            inputDictionary = new Dictionary<string, UnityEvent>();
        }
    }
}
