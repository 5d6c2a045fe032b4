/*
 * Builds a chain of pipe tiles along the positions of this object's children, in edit mode too.
 * generate_waypts turns the child positions into axis-aligned waypoints snapped to step.
 * generate_path walks from waypoint to waypoint in step-sized moves, placing a straight tile, or a
 * corner tile where the direction changes. Update rebuilds both whenever check_for_waypt_update
 * sees children move or change in number. Tiles go under a pipe_objs child that Awake finds or
 * creates at sibling index 0; they are hidden and left out of saved scenes.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class IndicatorPath : MonoBehaviour {

    public GameObject path_I;
    public GameObject path_L;
    public TileRotations3D tileRotations;
    public float tile_size;
    public float scale;
    public float step;

    Transform pipe_objs;
    List<Vector3> waypts = new List<Vector3>();
    List<Vector3> waypts_in = new List<Vector3>();

    public IndicatorPath()
    {

    }

    public void generate_path()
    {
        // At least two waypoints are needed; with one or none, the existing tiles are left as they
        // are.
        if (waypts.Count <= 1) { return;  }

        // Before rebuilding, the previous tiles under pipe_objs are passed to
        // Helpers.DestroyChildren.
        Helpers.DestroyChildren(pipe_objs, true);

        Vector3 A = waypts[0];
        Vector3 B = waypts[1];

        Vector3 at = A;
        // Example: A (0,0,0), B (0,0,3) and step 1 give (0,0,1); three moves reach B.
        Vector3 step_vec = (B - A).normalized * step;
        int wp = 1;

        int count = 0;

        ROT_DIR prev_rot = ROT_DIR.NONE;

        while (true)
        {
            GameObject go = null;
            ROT_DIR rot_dir = TileRotation3D.rot_dir_by_vec_to(step_vec);
            // If the move direction comes back as NONE, the build stops.
            if (rot_dir == ROT_DIR.NONE) { break;  }

            // A change from the previous direction, except on the first tile, places a corner
            // turned from the reverse of the incoming direction to the outgoing one.
            if (prev_rot != rot_dir && prev_rot != ROT_DIR.NONE)
            {
                ROT_DIR prev_from = TileRotation3D.rot_dir_inverse(prev_rot);
                ROT_DIR cur_to = rot_dir;

                GameObject src = path_L;
                if (src == null) { break; }
                go = Instantiate (src);
                go.transform.parent = pipe_objs;
                go.transform.position = at + transform.position;
                go.transform.localScale = go.transform.localScale * scale;
                go.transform.rotation = tileRotations.get_tile_rotation(prev_from, cur_to);                

            } else
            {
                // A straight tile keeps the prefab's orientation for any direction not listed
                // below; E and W turn it ±90° about Y, and UP and DN ±90° about X.
                go = Instantiate (path_I);
                go.transform.parent = pipe_objs;
                go.transform.position = at + transform.position;
                go.transform.localScale = go.transform.localScale * scale;

                if (rot_dir == ROT_DIR.E)
                {
                    go.transform.Rotate(new Vector3 (0, 90, 0));
                } else if (rot_dir == ROT_DIR.W)
                {
                    go.transform.Rotate(new Vector3(0, -90, 0));
                } else if (rot_dir == ROT_DIR.UP)
                {
                    go.transform.Rotate(new Vector3(-90, 0, 0));
                } else if (rot_dir == ROT_DIR.DN)
                {
                    go.transform.Rotate(new Vector3(90, 0, 0));
                }

            }

            // Generated tiles are not saved with the scene, are hidden from the hierarchy and
            // cannot be edited by hand.
            go.hideFlags |= HideFlags.DontSaveInEditor;
            go.hideFlags |= HideFlags.HideInHierarchy;
            go.hideFlags |= HideFlags.NotEditable;

            at += step_vec;
            prev_rot = rot_dir;

            // Arrival at B is tested to 0.01. at is then reset to the old B, so the next tile
            // lands on the joint and, if the direction changes there, becomes a corner.
            if (int_diff_from(at.x, B.x) == 0 && int_diff_from(at.y, B.y) == 0 && int_diff_from(at.z, B.z) == 0)
            {
                if (wp + 1 >= waypts.Count) { break;  }
                wp += 1;
                A = B;
                B = waypts[wp];
                at = A;
                step_vec = (B - A).normalized * step;
            }

            count += 1;
            // Stops after 1000 tiles, for example when a move never lands on B within the
            // tolerance.
            if (count>1000) { return; }
        }

        return;
    }


    private void generate_waypts()
    {
        
        if (this.transform.childCount == 0) { return; }

        waypts.Clear();
        waypts_in.Clear();

        Vector3 prevpos = Vector3.zero;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            // pipe_objs holds the generated tiles and is not a waypoint.
            if (child.gameObject.name == "pipe_objs") { continue; }
            Vector3 relpos = child.position - transform.position;

            Vector3 waypt = relpos;

            // With pipe_objs at index 0, index 1 is the first waypoint and keeps its full offset
            // from this object; each later child becomes an offset from the previous waypoint, cut
            // down to one axis.
            if (i > 1)
            {
                waypt = relpos - prevpos;

                // Example: offset (3, 0.5, 1) is mostly horizontal, so Y is dropped, and X beats
                // Z, which gives (3, 0, 0).
                if (Mathf.Abs(waypt.x) > Mathf.Abs(waypt.y) ||
                    Mathf.Abs(waypt.z) > Mathf.Abs(waypt.y))
                {
                    // flat surface: remove vector along Y
                    waypt.y = 0;

                    if (Mathf.Abs(waypt.x) > Mathf.Abs(waypt.z))
                    {
                        waypt.z = 0;
                    }
                    else
                    {
                        waypt.x = 0;
                    }
                }
                else
                {
                    //side surface: remove vector along X and Z
                    waypt.x = 0;
                    waypt.z = 0;
                }
            }

            // Example: step 0.5 and 1.3 give round(2.6) = 3, so 1.5.
            waypt.x = Mathf.Round(waypt.x / step) * step;
            waypt.y = Mathf.Round(waypt.y / step) * step;
            waypt.z = Mathf.Round(waypt.z / step) * step;

            // waypts adds up the snapped offsets into path points; waypts_in keeps the raw
            // positions for change detection.
            waypts.Add(prevpos + waypt);
            waypts_in.Add(relpos);
            prevpos += waypt;
        }
    }

    private Vector3 fix_pos()
    {
        return new Vector3(0, 0, 0);
    }


    private bool check_for_waypt_update()
    {
        // There should be one waypoint per child apart from pipe_objs; any other count means
        // children were added or removed.
        if (waypts.Count != transform.childCount - 1)
        {
            return true;
        }

        for (int i = 1; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.name == "pipe_objs") { continue; }
            Vector3 relpos = child.position - transform.position;

            // i - 1 lines up with waypts_in because pipe_objs sits at index 0.
            Vector3 inpos = waypts_in[i - 1];

            // Compared in units of step, so a move that rounds to the same multiple of step does
            // not trigger a rebuild.
            if (int_diff_from(inpos.x, relpos.x, step) > 0) { return true;  }
            if (int_diff_from(inpos.y, relpos.y, step) > 0) { return true; }
            if (int_diff_from(inpos.z, relpos.z, step) > 0) { return true; }
        }

        return false;
    }

    void Awake() {
        pipe_objs = this.transform.Find("pipe_objs");
        if (pipe_objs == null)
        {
            pipe_objs = new GameObject("pipe_objs").transform;
            pipe_objs.transform.parent = transform;
            // Index 0 keeps the waypoint indexing in generate_waypts and check_for_waypt_update
            // lined up.
            pipe_objs.transform.SetSiblingIndex(0);
        }

        generate_waypts();
        generate_path();
    }

    /// <summary>
    /// Returns the distance between a and b in whole units of precision; for example, 1.26 and 1.24
    /// at 0.01 give 126 - 124 = 2.
    /// </summary>
    public int int_diff_from (float a, float b, float precision=0.01f)
    {
        int cur = Mathf.RoundToInt(a / precision);
        int pre = Mathf.RoundToInt(b / precision);
        return Mathf.Max(cur, pre)-Mathf.Min(cur,pre);
    }

    void Update() {

        if (check_for_waypt_update())
        {
            generate_waypts();
            generate_path();
        }
    }
}
