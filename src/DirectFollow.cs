/*
 * Makes a Rigidbody track a target transform. Update caches the target's position and rotation,
 * and FixedUpdate moves the body there with MovePosition and MoveRotation.
 */
using UnityEngine;

public class DirectFollow : MonoBehaviour
{
    public Transform target;

    private Vector3 dst;
    private Quaternion qdst;

    void Update()
    {
        if (target == null)
            return;

        dst = target.position;
        qdst = target.rotation;
    }

    void FixedUpdate()
    {
        if (target != null)
        {
            float spd = 10.0f * Time.deltaTime;
            spd = 1.0f;
            Vector3 vsrc = transform.position;
            // With a factor of 1 the lerp returns dst itself, so the body goes straight to the
            // cached pose on each physics step.
            Vector3 vdst = Vector3.Lerp(vsrc, dst, spd);
            GetComponent<Rigidbody>().MovePosition(vdst);

            Quaternion qsrc = transform.rotation;
            Quaternion qdst_ = Quaternion.Lerp(qsrc, qdst, spd);
            GetComponent<Rigidbody>().MoveRotation(qdst_);
        }
    }


}
