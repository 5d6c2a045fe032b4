/*
 * Spawns rigidbody prefabs as children on a randomised timer. A spawn only happens while the child
 * count is below max_spawned. When the alternate prefab is set, each spawn picks it half the time,
 * scales it randomly and gives it a small push along the spawner's forward direction.
 */
using UnityEngine;

public class EggSpawner : MonoBehaviour
{
    public Rigidbody spawn_obj;
    public Rigidbody alt_obj;

    float time = 0.0f;
    float threshold = 0.4f;

    public int max_spawned = 1;
    public float min_threshold = 0.1f;
    public float max_threshold = 3.0f;
    public float min_scale = 0.3f;
    public float max_scale = 1.5f;

    void Update()
    {
        time += Time.deltaTime;

        int num_children = transform.childCount;

        if(time > threshold && max_spawned > num_children)
        {
            Rigidbody prefab = spawn_obj;

            if(alt_obj && Random.Range(0.0f,1.0f) > 0.5f)
            {
                prefab = alt_obj;
            }

            // Subtracting rather than zeroing keeps the overshoot. For example, time 0.45 against
            // a threshold of 0.4 leaves 0.05 toward the next random wait.
            time -= threshold;
            threshold = Random.Range(min_threshold, max_threshold);

            Rigidbody r = Instantiate(prefab, transform);
            r.transform.localScale = r.transform.localScale * Random.Range(min_scale, max_scale);
            r.AddForce(transform.rotation * Vector3.forward);
            
        }

    }

}
