/*
 * Drives a physics craft from summed keyboard, gamepad and default axes. Update samples the input
 * each frame and latches a flag once it passes 0.1. FixedUpdate consumes that flag to add a drag
 * force and a camera-relative push, then turns the craft toward its velocity. On the first impact
 * a collision sound is created, and its pitch follows how hard the craft hits along the contact
 * normal.
 */
using UnityEngine;

public class ProtoCraft : MonoBehaviour
{
    public bool can_interact;

    public GameObject follower;

    private Vector2 input_vec;
    private bool has_input_vec = false;

    public AudioSource sfx_prefab_collision;
    private AudioSource sfx_collision;

    // Use this for initialization
    void Start()
    {
        // Zero maximum angular velocity stops physics from spinning the craft; its heading is set
        // directly on the transform instead.
        GetComponent<Rigidbody>().maxAngularVelocity = 0f;
    }

    float rotation_multiplier = 13.0f;
    float translation_multiplier = 0.5f;
    float min_degrees_per_second = 1f;
    float scl = 1;

    Vector2 get_input_vector()
    {
        Vector2 input_vec = new Vector2(0, 0);
        input_vec.x = Input.GetAxis("KeyHorizontal") + Input.GetAxis("XboxHorizontal") + Input.GetAxis("Horizontal");
        input_vec.y = Input.GetAxis("KeyVertical") + Input.GetAxis("XboxVertical") + Input.GetAxis("Vertical"); 

        if(input_vec.magnitude > 1f)
        {
            // The summed axes can exceed one; (1, 1) becomes about (0.707, 0.707), so diagonal
            // input pushes no harder than straight input.
            input_vec = input_vec.normalized;
        }

        return input_vec;
    }

    void Update()
    {
        input_vec = get_input_vector();
        
        if (input_vec.magnitude > 0.1f)
        {
            has_input_vec = true;
        }
    }

    void FixedUpdate()
    {
        // Without latched input the craft gets no force and no turning, and it coasts on physics
        // alone.
        if (!has_input_vec) return;

        apply_input_as_force();

        Vector3 velocity = GetComponent<Rigidbody>().velocity;
        // At rest there is no direction to turn to, so the heading stays.
        if (velocity != Vector3.zero)
            smooth_rotate_craft_to_direction(velocity);
        
    }

    void apply_input_as_force()
    {

        float negative_vertical = 0.0f;
        if(input_vec.y < 0.0f) //negative movement should slow down the ship.
        {
            negative_vertical = -input_vec.y;
            input_vec.y *= 0.25f; //back and forth misses power
        }

        Vector3 player_input = new Vector3(input_vec.x, 0.0f, input_vec.y);
        Vector3 velocity = GetComponent<Rigidbody>().velocity;

        // Drag against the current velocity plus a push from input; with the multiplier at 0.5,
        // these are 25 and 100 times their vectors, scaled by the step time.
        Vector3 inercia_negation = -velocity * 50f * translation_multiplier * Time.deltaTime;
        Vector3 player_forces = player_input * 200.0f * translation_multiplier * Time.deltaTime;


        Transform tr = this.transform;
        if(follower != null)
        {
            tr = follower.transform;
            // Turns the push into the follower's frame, so input is relative to the camera rig
            // rather than the world.
            player_forces = tr.rotation * player_forces;
        }

        GetComponent<Rigidbody>().AddForce(inercia_negation+ player_forces);


        if (negative_vertical > 0)
        {
            // Backward input also cuts speed by 1% on each step it is held, on top of its
            // quartered push.
            velocity *= 0.99f;

            GetComponent<Rigidbody>().velocity = velocity;
        }

        // Clears the latch, so Update must see input again before the next push.
        has_input_vec = false;
    }


    void smooth_rotate_craft_to_direction(Vector3 look_at)
    {
        Quaternion target_quat = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(look_at, new Vector3(0, 1, 0)), rotation_multiplier * Time.deltaTime);
        
        float angle = Quaternion.Angle(transform.rotation, target_quat);
        // If the slerp step is smaller than min_degrees_per_second times the step time,
        // RotateTowards takes that fixed step instead, so small leftover angles still close.
        if (Mathf.Abs(angle) < min_degrees_per_second * Time.deltaTime)
        {
            target_quat = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(look_at,  new Vector3(0, 1, 0)), min_degrees_per_second * Time.deltaTime);
            angle = Quaternion.Angle(transform.rotation, target_quat);
        }
        transform.rotation = target_quat;
    }

    void OnCollisionEnter(Collision collision)
    {
        if(sfx_collision == null && sfx_prefab_collision != null)
        {
            sfx_collision = GameObject.Instantiate(sfx_prefab_collision, transform);
        }

        if(sfx_collision != null)
        {
            float vel_magnitude = collision.relativeVelocity.magnitude;
            float relvel_coll_dot = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity);
            relvel_coll_dot = Mathf.Clamp(relvel_coll_dot, 0.0f, 3.0f);

            if (relvel_coll_dot > 0.9f)
            {
                Debug.Log("Collision PLAY! relVelMag: " + relvel_coll_dot);
                // Only hits whose normal component exceeds 0.9 make a sound; at the clamped
                // maximum of 3, pitch is (3.5/2)/2 = 0.875.
                sfx_collision.pitch = Mathf.Clamp((0.5f + relvel_coll_dot) / 2.0f, 0, 2.5f) / 2.0f;
                sfx_collision.Play();
            }
            
        }
    }
}
