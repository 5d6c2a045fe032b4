/*
 * Drags a chain of child rigidbodies behind a head body on each physics step. Start records each
 * body's offset from the one before it, in GetComponentsInChildren order, starting from the head.
 * process_segment_movement walks that list and aims each segment at its predecessor's position
 * plus the stored offset rotated by the predecessor's frame, then eases the segment toward that
 * point. A speed factor from the head, capped at one, scales both the spacing and the easing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RopeConnectorArmature : MonoBehaviour {
    public Transform head;
    public Rigidbody head_body;
    public GameObject armature_body;

    private List<Rigidbody> segments = new List<Rigidbody>();
    private List<Vector3> offsets = new List<Vector3>();
    public float lerp_fwd = 0.1f;
    private Vector3 offset_to_head;
    public float min_lerp_fwd;
    public float calc_lerp_fwd = 1.0f;
    public bool dbglog;

    private float last_velocity;


    // Use this for initialization
    void Start () {
        calc_lerp_fwd = lerp_fwd;
        offset_to_head = transform.position - head.transform.position;

        position_segments();
        head_prev_pos = head.transform.position;
	}
	
	void FixedUpdate () {
        process_segment_movement();
        if(armature_body != null)
        {
        }
    }

    void position_segments()
    {
        Rigidbody last = head_body;
        foreach (Rigidbody segment in this.transform.GetComponentsInChildren<Rigidbody>())
        {
            segments.Add(segment);
            offsets.Add((last.position - segment.position));
            last = segment;
        }
    }

    public bool rotation_by_pos_delta;
    private Vector3 head_prev_pos;
    void process_segment_movement()
    {
        //we start with a rotation from each parents rotation + the offset
        Vector3 start_position;
        Quaternion ortho_rot = Quaternion.Euler(0, 0, -90);
        int li = 0;
        Transform parent = head;

        Quaternion last_quat;
        float fixed_velocity = 0.5f;

        if (rotation_by_pos_delta)
        {
            Vector3 head_pos = head.transform.position;
            // Velocity comes from the head's position change; no movement means the rope does not
            // update. The segments look back along the trail, against the motion.
            Vector3 velocity = (head_pos - head_prev_pos) / Time.deltaTime;
            head_body.velocity = velocity;
            // Unity's Vector3 equality tolerates tiny differences, so scaling first keeps a small
            // but real movement from counting as none; when the head has not moved, nothing
            // updates.
            if(velocity * 99999f == Vector3.zero)
            {
                return;
            }
            last_quat = Quaternion.LookRotation(-velocity * 99999f, Vector3.fwd);
        }
        else
        {
            Vector3 look_pos = head.transform.position + head.rotation * offset_to_head;
            start_position = look_pos;
            last_quat = head.rotation * ortho_rot;
            // In this mode the spacing factor is head speed clamped to 0..1, so a still head pulls
            // every target onto its predecessor; the position-delta mode keeps 0.5.
            fixed_velocity = Mathf.Clamp01(head_body.velocity.magnitude);
        }

        start_position = head.transform.position;
        head_prev_pos = start_position;

        calc_lerp_fwd = lerp_fwd * fixed_velocity;
        for (li = 0; li < segments.Count; li++)
        {
            Vector3 offset = last_quat * offsets[li];

            start_position = start_position + offset * fixed_velocity;

            //adjust lerp fwd depending on distance to starting point.
            Rigidbody segment = segments[li];
            Vector3 distance_delta = start_position - segment.position;
            // The move is lerp_fwd of the gap, then a Lerp by calc_lerp_fwd, which Lerp caps at 1:
            // with lerp_fwd 0.1, factor 0.5 and a 2-unit gap, calc is 0.25 and the segment moves
            // 0.05.
            calc_lerp_fwd = lerp_fwd * (fixed_velocity + distance_delta.magnitude);
            calc_lerp_fwd = Mathf.Clamp(calc_lerp_fwd, min_lerp_fwd, 9999);

            Vector3 finalpos = segment.position + distance_delta * lerp_fwd;
            finalpos = Vector3.Lerp(segment.position, finalpos, calc_lerp_fwd);

            Quaternion look_target = Quaternion.identity;
            Vector3 realdiff = finalpos - segment.position;
            if (realdiff != Vector3.zero)
            {
                look_target = Quaternion.LookRotation(realdiff.normalized);
                // Faces the direction of motion turned 90 degrees about y, blending faster as
                // speed rises.
                segment.MoveRotation(Quaternion.Slerp(segment.rotation, look_target * Quaternion.Euler(0, 90, 0), 0.5f*fixed_velocity));
            }
            segment.MovePosition(finalpos);

            parent = segment.transform;
            // The next segment is placed relative to this segment's transform position and
            // rotation.
            start_position = parent.position;
            last_quat = parent.rotation * ortho_rot;
            last_velocity = fixed_velocity;
        }
    }
}
