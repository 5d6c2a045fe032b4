/*
 * Polls the keyboard and gamepad every frame and turns presses into named signals on
 * PlayerInputSignalBox: rightButtonPressed for interact and onPressPause for pause. It also offers
 * a static helper that projects the mouse onto a horizontal plane through a given point.
 */
using UnityEngine;

public class InputReceiver : MonoBehaviour
{
    bool isPaused = false;

    public void Update()
    {
        CheckForInteractButtonDown();

        CheckForPausePress();
    }

    public static Vector3 GetWorldMousePosition(Vector3 point_on_plane)
    {
        Plane plane = new Plane(Vector3.up, point_on_plane);

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        float distance;
        // Raycast sets distance to where the ray meets the plane. For a ray parallel to the plane
        // distance is 0, so the ray origin comes back.
        plane.Raycast(ray, out distance);

        return ray.GetPoint(distance);
    }

    void CheckForInteractButtonDown()
    {
        // The trigger is read as an axis, so unlike the key-down checks it sends the signal on
        // every frame it is held past 0.02.
        float axis_rt = Input.GetAxis("Trigger_RT");

        if (
               axis_rt > 0.02f
            || Input.GetKeyDown(KeyCode.Joystick1Button0) // A
            || Input.GetKeyDown(KeyCode.Joystick1Button1) // B
            || Input.GetKeyDown(KeyCode.Joystick1Button2) // X
            || Input.GetKeyDown(KeyCode.Joystick1Button3) // Y
            || Input.GetKeyDown(KeyCode.Space)
            || Input.GetKeyDown(KeyCode.Return)

            || Input.GetKeyDown(KeyCode.R) // for probing on dev-computer
            || Input.GetKeyDown(KeyCode.F) // for probing on dev-computer
            || Input.GetKeyDown(KeyCode.E) // for probing on dev-computer

           )
        {
            // DeactivateOnInputSwitch subscribes to this signal name.
            PlayerInputSignalBox.TriggerEvent("rightButtonPressed");
        }

    }

    void CheckForPausePress()
    {
        if (
               Input.GetKeyDown(KeyCode.Escape)
            || Input.GetKeyDown(KeyCode.Joystick1Button7)
            || Input.GetKeyDown(KeyCode.Joystick1Button8)
           )
        {
            Debug.Log("Pause Key registerd");
            PlayerInputSignalBox.TriggerEvent("onPressPause");
        }
    }

}
