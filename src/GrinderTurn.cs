using UnityEngine;

public class GrinderTurn : MonoBehaviour
{
    public float deg_per_sec = 6.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns about local -X, e.g. 6 degrees per second is one turn a minute.
        transform.Rotate(Vector3.left, deg_per_sec * Time.deltaTime);
    }
}
