/*
 * Each physics step, moves a camera rig across the horizontal plane toward a followed object,
 * optionally leading it by the object's velocity. It can also pull the child camera back as the
 * object speeds up and turn the rig toward the object's heading. The rig is held at local height
 * zero, while the child camera sits behind it at a negative local z that acts as the viewing
 * distance. Update handles per-frame keys: Tab swaps all four distance bounds between edit and
 * play values, F12 saves a screenshot, and the scroll wheel zooms only when the target has no
 * Rigidbody.
 */
using UnityEngine;

public class ProtoCameraFollow : MonoBehaviour
{
    public GameObject actual_camera;
    public GameObject follow;
    public bool follow_rigidbody_rotation;
    public bool extrapolate_velocity;
    /// <summary>
    /// Seconds of target velocity to lead by: at 10 units per second and 0.3, the rig aims 3 units
    /// ahead.
    /// </summary>
    public float extrapolate_factor = 0.3f;
    public bool exploration_1x1;
    public float exploration_dist = 1.8f;
    /// <summary>
    /// The abs_ bounds act as floors under min_dist and max_dist, because
    /// process_distance_by_velocity takes the larger of each pair.
    /// </summary>
    private float abs_min_dist = 2.0f;
    private float abs_max_dist = 4.0f;
    public bool dist_by_velocity;
    private float min_dist = 5.0f;
    private float max_dist = 25.0f;

    bool in_edit_mode = false;

    /// <summary>
    /// Collapsing all four bounds to one value fixes the speed-based distance at exactly that
    /// value.
    /// </summary>
    void set_dists_to(float dist)
    {
        abs_min_dist = dist;
        abs_max_dist = dist;
        min_dist = dist;
        max_dist = dist;
    }

    void Start()
    {
        if (exploration_1x1)
        {
            set_dists_to(exploration_dist);
        }
    }

    static System.DateTime build_started_at = System.DateTime.Now;

    private Vector3 mstick;
    private static int num_screenshots = 0;
    private float last_rot = 0.0f;
    void Update()
    {
        mstick = ProtoPlayerInput.get_mouse_stick();
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (in_edit_mode)
            {
                in_edit_mode = false;
                if (exploration_1x1)
                    set_dists_to(exploration_dist);
                else
                    set_dists_to(2.0f);
            }
            else
            {
                if (exploration_1x1)
                    set_dists_to(exploration_dist);
                in_edit_mode = true;
                set_dists_to(5.0f);
            }
        }

        if (Input.GetKeyDown(KeyCode.F12))
        {
            make_screenshot();
        }

        /* Dist update */
        if (follow.GetComponent<Rigidbody>() == null)
        {
            float axis = Input.GetAxis("Mouse ScrollWheel");
            if (axis < -0.01f)
            {
                // Scrolling out grows the distance by 10% and scrolling in divides it by 1.1, so
                // one step each way returns to the same value.
                max_dist = max_dist * 1.1f;
            }
            if (axis > 0.01f)
            {
                max_dist = max_dist * 0.9090909f;
            }

            Vector3 childpos = actual_camera.transform.localPosition;
            childpos.z = -max_dist;
            actual_camera.transform.localPosition = childpos;
        }
    }

    void make_screenshot()
    {
        // Names combine the time this class was first used with a two-digit counter shared by
        // every instance; the factor 2 renders at twice screen resolution.
        Application.CaptureScreenshot("inertia_zero_" + build_started_at.ToString("yyyy-dd-MM_hh-mm") + "_" + num_screenshots.ToString("00")+".png", 2);
        num_screenshots++;
    }

    void FixedUpdate()
    {
        Vector3 lp = transform.localPosition;
        // Pins the rig to local height zero before it moves, so following only changes x and z.
        lp.y = 0.0f;
        transform.localPosition = lp;

        process_follow_position();
        if (dist_by_velocity)
        {
            process_distance_by_velocity();
        }
        process_follow_rotation();
    }

    void process_follow_position()
    {
        Vector3 cpos = transform.position;
        Vector3 fpos = follow.transform.position;

        if (extrapolate_velocity && follow.GetComponent<Rigidbody>() != null)
        {
            Vector3 velocity = follow.GetComponent<Rigidbody>().velocity;
            fpos += velocity * extrapolate_factor;
        }


        // Closes 10% of the remaining gap per physics step, so a rig 10 units behind ends up 9
        // units behind after one step.
        cpos.x = Mathf.Lerp(cpos.x, fpos.x, 0.1f);
        cpos.z = Mathf.Lerp(cpos.z, fpos.z, 0.1f);

        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().MovePosition(cpos);
        }
        else
        {
            transform.position = cpos;
        }
    }

    void process_distance_by_velocity()
    {
        if (follow.GetComponent<Rigidbody>() != null)
        {
            float follow_speed = follow.GetComponent<Rigidbody>().velocity.magnitude;
            float min_abs_dist = Mathf.Max(min_dist, abs_min_dist);
            float max_abs_dist = Mathf.Max(max_dist, abs_max_dist);
            Vector3 childpos = actual_camera.transform.localPosition;
            // The distance grows with speed from the min bound and stays within the max bound.
            float new_z = - Mathf.Min(min_abs_dist + follow_speed, max_abs_dist);
            float diff_z = new_z - childpos.z;
            // With the defaults (min 5, max 25) and speed 8, the target z is -13, and each step
            // closes 2% of the gap toward it.
            childpos.z = childpos.z + diff_z * 0.02f;
            actual_camera.transform.localPosition = childpos;
        }
    }

    void process_follow_rotation()
    {
        float max_speed = 3.0f;
        Quaternion header = Quaternion.identity;
        Quaternion lastHeader = Quaternion.identity;
        float header_coef;
        bool first_disaster = false;
        bool second_action = false;
        //header
        if (follow_rigidbody_rotation && follow.GetComponent<Rigidbody>() != null)
        {
            second_action = true;
            header_coef = follow.GetComponent<Rigidbody>().velocity.magnitude / max_speed;
            // With max_speed 3, a speed of 3 gives a coefficient of 4, so the slerp factor is
            // deltaTime*9 instead of deltaTime*1 at rest; fast targets are turned toward sooner.
            header_coef = Mathf.Pow(2.0f * header_coef, 2.0f);
            Quaternion head_target_quat = follow.transform.rotation;
            Quaternion head_current_quat = transform.rotation;

            header = Quaternion.Slerp(head_current_quat, head_target_quat, Time.deltaTime * 2.0f * (0.5f + header_coef));
        }


        if (second_action) //if any correction is applicated
        {
            Quaternion target_rotation = transform.rotation;
            //header
            target_rotation = first_disaster ? lastHeader : header;


            if (GetComponent<Rigidbody>() != null)
            {
                GetComponent<Rigidbody>().MoveRotation(target_rotation);
            }
            else
            {
                transform.rotation = target_rotation;
            }
        }
    }
}
