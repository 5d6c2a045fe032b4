using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Driven by a Trigger: colliders tagged trigger_on_tag switch it on when they enter and off when
/// they leave, and the scene wires what it drives to when_on and when_off.
/// </summary>
public class Effector : MonoBehaviour
{
    public string trigger_on_tag = "Player";

    public UnityEvent when_on;
    public UnityEvent when_off;

    public void activate()
    {
        when_on.Invoke();
    }

    public void deactivate()
    {
        when_off.Invoke();
    }
}
