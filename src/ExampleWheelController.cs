/*
 * Spins a Rigidbody wheel around its local X axis from the arrow keys. It passes the spin rate to
 * a shader property on an optional renderer, for motion-vector display.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused every frame instead of passing the name
        /// string.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the spin cap so the wheel can reach the rates that the motion value below is
        // scaled for.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        // Example: an angular velocity of -10 on X gives 0.1; the clamp limits it to ±0.25, which
        // is reached at 25 rad/s.
        float motion = -m_Rigidbody.angularVelocity.x / 100f;
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motion, -0.25f, 0.25f));
    }
}
