using UnityEngine;

public class RotateLight : MonoBehaviour
{
    public float deg_per_sec = 0.3f;

    // Update is called once per frame
    void Update()
    {
        // Turns about local up, e.g. 0.3 degrees per second is 18 a minute.
        transform.Rotate(Vector3.up, deg_per_sec * Time.deltaTime);
    }
}
