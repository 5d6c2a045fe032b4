/*
 * Drives a camera rig that trails a target object. FixedUpdate eases the rig toward the target on
 * X and Z, pulls the child camera back along its local Z as the target's Rigidbody speeds up, and
 * can turn the rig toward the direction of travel. Update handles input: F12 saves a screenshot,
 * and the mouse wheel scales max_dist, which sets the camera distance only when the target has no
 * Rigidbody. follow and actual_camera must be assigned, because every frame reads them.
 */
using System;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] private float abs_min_dist = 1.00f;
    [SerializeField] private float min_dist = 1.00f;
    [SerializeField] private float max_dist = 2.00f;
    [SerializeField] private float scale = 1.00f;
    public GameObject actual_camera;
    public GameObject follow;
    public bool follow_rigidbody_rotation = false;
    public bool extrapolate_velocity = false;

    /// <summary>
    /// Shared by all instances; it goes into each screenshot name and counts up after each capture.
    /// </summary>
    static int num_screenshots = 0;
    /// <summary>
    /// Static, as is the counter, so every instance shares one timestamp, taken when the type is
    /// first used, and names stay distinct.
    /// </summary>
    static DateTime build_started_at = DateTime.Now;

    /// <summary>
    /// scale multiplies min_dist when process_distance_by_velocity works out the resting camera
    /// distance.
    /// </summary>
    public void set_scale (float scl)
    {
        scale = scl;
    }

    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.F12))
        {
            make_screenshot();
        }

        float wheel = UnityEngine.Input.GetAxis("Mouse ScrollWheel");
        if (wheel < -0.01f)
        {
            // Each notch out multiplies by 1.1 and each notch in divides by 1.1, so one notch out
            // and one back returns to the same distance.
            max_dist *= 1.1f;
        }
        if (wheel > 0.01f)
        {
            max_dist *= (1/1.1f);
        }

        if (follow.GetComponent<Rigidbody>() == null)
        {
            // no rigidbody, just position the camera
            Vector3 camp = actual_camera.transform.localPosition;
            // The camera sits behind the rig on negative local Z.
            camp.z = -max_dist;
            actual_camera.transform.localPosition = camp;
        }
    }

    void FixedUpdate()
    {
        process_follow_position();
        process_distance_by_velocity();
        process_follow_rotation();
    }

    private void make_screenshot()
    {
        // The second argument doubles the resolution. The counter is padded to two digits, e.g. 7
        // gives "07".
        Application.CaptureScreenshot("inertia_zero_" + build_started_at.ToString("yyyy-dd-MM_hh-mm") + "_" + num_screenshots.ToString("00") + ".png", 2);
        num_screenshots += 1;
    }

    private void process_follow_position()
    {
        Vector3 campos = this.transform.position;
        Vector3 target = follow.transform.position;
        if (extrapolate_velocity && follow.GetComponent<Rigidbody>()) { 
        Vector3 follow_vel = follow.GetComponent<Rigidbody>().velocity;
        // Aims half a second ahead along the target's current velocity.
        target += follow_vel * 0.5f;
        }
        // Each physics step covers 10% of the remaining gap on X and Z; the rig keeps its own Y.
        campos.x = Mathf.Lerp (campos.x, target.x, 0.1f);
        campos.z = Mathf.Lerp (campos.z, target.z, 0.1f);

        // With a Rigidbody on the rig, MovePosition moves it through the physics engine instead of
        // setting the transform directly.
        if (this.GetComponent<Rigidbody>() != null)
        {
            this.GetComponent<Rigidbody>().MovePosition(campos);
        } else
        {
            this.transform.position = campos;
        }
    }

    

    private void process_distance_by_velocity()
    {
        if (follow.GetComponent<Rigidbody>() != null)
        {
            Vector3 follow_vel = follow.GetComponent<Rigidbody>().velocity;
            float follow_speed = follow_vel.magnitude;
            // Negative because the camera is behind the rig. Example: min_dist 1, scale 0.5,
            // abs_min_dist 1 gives -max(0.5, 1) = -1; at speed 3 the target is -4, and each step
            // closes 2% of the gap.
            float mindist = -Mathf.Max(min_dist * scale, this.abs_min_dist);

            Vector3 camp = actual_camera.transform.localPosition;
            float targetdist = mindist - follow_speed;
            float distdiff = targetdist - camp.z;
            camp.z += distdiff * 0.02f;
            actual_camera.transform.localPosition = camp;
        }
    }

    private void process_follow_rotation()
    {
        // A body at rest gives no direction to look along, so the rig holds its heading.
        if (this.follow_rigidbody_rotation && follow.GetComponent<Rigidbody>() && follow.GetComponent<Rigidbody>().velocity != Vector3.zero)
        {
            Quaternion towards = Quaternion.LookRotation(follow.GetComponent<Rigidbody>().velocity, Vector3.up);
            Quaternion current_rot = this.transform.rotation;
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so at 0.02 s each step
            // turns 20% of the way toward the heading.
            Quaternion result_rot = Quaternion.Slerp(current_rot, towards, Time.deltaTime * 10.0f);
            this.transform.rotation = result_rot;
        }
    }

}
