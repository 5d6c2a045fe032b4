/*
 * Each frame, snaps this object's X and Z to the multiple of 20 nearest the followed object and
 * keeps its own height, so a grid moves with the target in whole cells.
 */
using UnityEngine;

public class GridFollow : MonoBehaviour
{
    int reposition_threshold = 20;
    public GameObject follow;

    public GridFollow()
    {

    }

    void reposition_grid ()
    {
        Vector3 newpos = follow.transform.position;
        // Example: x 31 gives 31/20 = 1.55, which rounds to 2, so the grid moves to 40.
        newpos.x = Mathf.RoundToInt(newpos.x / reposition_threshold) * reposition_threshold;
        newpos.y = this.transform.position.y;
        newpos.z = Mathf.RoundToInt(newpos.z / reposition_threshold) * reposition_threshold;
        transform.position = newpos;
    }

    void Update()
    {
        reposition_grid();
    }
}
