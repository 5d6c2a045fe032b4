/*
 * Projects the mouse onto a ground plane under the camera and also gives a centred stick value.
 * Trigger presses become a one-shot fire signal. Update keeps a cursor object at the ground point
 * every frame.
 */
using UnityEngine;

public class ProtoPlayerInput : MonoBehaviour {

    public GameObject player;
    public GameObject cursor;

    public Vector3 world_cursor;

    public static Vector3 get_world_mouse(Vector3 pos)
    {
        Plane ground_plane = new Plane(Vector3.up, pos);
        Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        float distance;
        ground_plane.Raycast(mouseRay, out distance);
        return mouseRay.GetPoint(distance);
    }

    private static bool outwards_up = true;
    private static bool outwards_down = false;
    public static bool isOutwardsDown() //Singleton for now.
    {
        // Edge detection: the first call after the triggers pass 0.02 returns true, later calls
        // while they are held return false, and releasing re-arms it; a left click also returns
        // true.
        float trigger_axis = Input.GetAxis("Trigger_RT") + Input.GetAxis("Trigger_Axis");

        if (trigger_axis  > 0.02f)
        {
            if(outwards_down)
            {
                outwards_down = false;
            }
            else if(outwards_up)
            {
                outwards_down = true;
            }
            outwards_up = false;
        }
        else
        {
            outwards_up = true;
            outwards_down = false;
        }
        if (Input.GetMouseButtonDown(0) || outwards_down)
        {
            return true;
        }

        return false;
    }

    public static Vector3 get_mouse_stick()
    {
        Vector3 stick = Input.mousePosition;
        stick.x = stick.x - Screen.width / 2;
        stick.y = stick.y - Screen.height / 2;

        // The offset from screen centre is divided by the shorter side, so on a 1920x1080 screen
        // the right edge gives x of about 0.89.
        stick = stick /  Mathf.Min(Screen.width, Screen.height);

        return stick;
    }

    // Update is called once per frame
    void Update () {
        world_cursor = get_world_mouse(player.transform.position);
        cursor.transform.position = world_cursor;
    }

}
