/*
 * Exercises the craft, camera-follow, follow, player-input and rope components by building objects
 * in the host world, running frames through Host and checking positions, velocities, sounds and
 * screenshot files. Shots runs an action in a fresh temporary working directory and reports which
 * files it left behind. Rig builds a camera rig with a child camera and wires its target fields by
 * name. Most scenes are built inactive and then switched on, so that fields are set before the
 * components start.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CraftTests : World
{
    /// <summary>
    /// Runs the action with the current directory pointed at a new temporary folder, then returns
    /// the names of the files left there, sorted so that numbered shots come in order. The finally
    /// block puts the old directory back and deletes the folder even when the action throws.
    /// </summary>
    static string[] Shots(Action a)
    {
        var d = Directory.CreateTempSubdirectory().FullName;
        var old = Environment.CurrentDirectory;
        try { Environment.CurrentDirectory = d; a(); return Directory.GetFiles(d).Select(Path.GetFileName).OrderBy(f => f).ToArray(); }
        finally { Environment.CurrentDirectory = old; Directory.Delete(d, true); }
    }

    /// <summary>
    /// Compares vectors with an absolute tolerance of 1e-4 on the length of their difference, which
    /// is tighter than the frame-step rounding in these scenes.
    /// </summary>
    static void Near(Vector3 e, Vector3 a) => Assert.True((e - a).magnitude < 1e-4f, $"{e} != {a}");

    /// <summary>
    /// Builds the rig and its child camera, and sets the private fields actual_camera and follow by
    /// name through Host.Set. Callers change flags and then activate the returned rig themselves.
    /// </summary>
    static GameObject Rig<T>(out T f, out GameObject cam, GameObject target) where T : Component
    {
        var rig = Make("Rig");
        f = rig.AddComponent<T>();
        cam = Make("Cam", rig.transform);
        Host.Set(f, "actual_camera", cam);
        Host.Set(f, "follow", target);
        return rig;
    }

    [Fact]
    public void Craft_flies_by_axes_in_the_followers_frame_brakes_and_sounds_on_impact()
    {
        var go = Make("Craft");
        var rb = go.AddComponent<Rigidbody>();
        var craft = go.AddComponent<ProtoCraft>();
        // A 90 degree turn about up turns the follower's forward from +z to +x, so forward input
        // should push the craft along world x.
        craft.follower = Make("Follower", null, true);
        craft.follower.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        craft.sfx_prefab_collision = Make("Sfx", null, true).AddComponent<AudioSource>();
        go.SetActive(true);
        // Both the keyboard and stick vertical axes are held forward.
        Host.SetAxis("KeyVertical", 1); Host.SetAxis("Vertical", 1);
        Frames(2);
        // After two frames the forward push shows only on x, in the follower's frame rather than
        // the craft's own.
        Near(new Vector3(0.04f, 0, 0), rb.velocity);
        Frames(20);
        // Twenty frames later the craft's nose has turned to face the direction it flies.
        Assert.True(go.transform.forward.x > 0.99f);

        // With vertical at -1 the craft brakes, and the next assertion takes the per-frame rule
        // from two velocity samples.
        Host.SetAxis("KeyVertical", 0); Host.SetAxis("Vertical", -1);
        Host.Frame();
        float v = rb.velocity.x;
        Host.Frame();
        // Braking keeps 98 percent of the x velocity and then takes 0.01 away; for example a v of
        // 0.5 becomes 0.48.
        Assert.Equal(0.98f * v - 0.01f, rb.velocity.x, 4);

        // The contact normal is +z, so only the z part of each relative velocity lies along it.
        ContactPoint[] n = { new ContactPoint { normal = Vector3.forward } };
        go.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(1, 0, 0.5f), contacts = n });
        var sfx = go.GetComponentInChildren<AudioSource>();
        Assert.False(sfx.isPlaying);
        // The first impact has 0.5 along the normal and stays silent; this one has 1.5, which
        // plays the sound at pitch 0.5.
        go.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, 1.5f), contacts = n });
        Assert.True(sfx.isPlaying);
        Assert.Equal(0.5f, sfx.pitch, 4);
    }

    [Fact]
    public void CameraFollow_leads_a_moving_body_zooms_by_speed_turns_and_takes_screenshots()
    {
        var t = Make("Target", null, true);
        t.transform.position = new Vector3(10, 0, 0);
        t.AddComponent<Rigidbody>().velocity = new Vector3(3, 0, 0);
        var rig = Rig(out CameraFollow f, out var cam, t);
        // Both velocity lead and turning toward the body's motion are switched on for this rig.
        f.extrapolate_velocity = f.follow_rigidbody_rotation = true;
        rig.SetActive(true);
        Host.Frame();
        // The target sits at x 10 moving at 3 along x; after one frame the rig has moved to x
        // 1.15.
        Near(new Vector3(1.15f, 0, 0), rig.transform.position);
        // The camera's local z comes out at -0.08 after this first frame.
        Assert.Equal(-0.08f, cam.transform.localPosition.z, 4);
        // The rig's heading has begun to turn toward the target's +x motion.
        Assert.True(rig.transform.forward.x > 0.2f);
        // A target at rest leaves the heading as it is.
        var turned = rig.transform.rotation;
        t.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Host.Frame();
        Assert.True(rig.transform.rotation == turned);
        // Two F12 presses, each followed by a frame, should write two files into the temporary
        // folder.
        var shots = Shots(() => { Host.PressKey(KeyCode.F12); Host.Frame(); Host.PressKey(KeyCode.F12); Host.Frame(); });
        // The sorted names end in the shot counters _00 and _01.
        Assert.Collection(shots, s => Assert.EndsWith("_00.png", s), s => Assert.EndsWith("_01.png", s));
    }

    [Fact]
    public void ProtoCameraFollow_follows_a_plain_target_on_the_ground_with_scroll_Tab_and_F12()
    {
        var t = Make("Target", null, true);
        t.transform.position = new Vector3(10, 3, 20);
        var rig = Rig(out ProtoCameraFollow f, out var cam, t);
        f.follow_rigidbody_rotation = f.dist_by_velocity = true;
        // The rig starts at height 5, but after one frame it is expected on the ground plane.
        rig.transform.position = new Vector3(0, 5, 0);
        rig.SetActive(true);
        Host.Frame();
        // The target is at (10, 3, 20) and the rig lands on (1, 0, 2): y is dropped and x and z
        // move a tenth of the way.
        Near(new Vector3(1, 0, 2), rig.transform.position);
        Assert.Equal(-25f, cam.transform.localPosition.z, 4);
        // A scroll of -1 moves the camera from -25 to -27.5.
        Host.SetAxis("Mouse ScrollWheel", -1);
        Host.Frame();
        Assert.Equal(-27.5f, cam.transform.localPosition.z, 4);
        // Each Tab press swaps to another preset distance, here -5 and then -2.
        Host.PressKey(KeyCode.Tab); Host.Frame();
        Assert.Equal(-5f, cam.transform.localPosition.z, 4);
        Host.PressKey(KeyCode.Tab); Host.Frame();
        Assert.Equal(-2f, cam.transform.localPosition.z, 4);
        // A single F12 shot is named with the inertia_zero_ prefix and counter _00.
        Assert.Single(Shots(() => { Host.PressKey(KeyCode.F12); Host.Frame(); }), s => s.StartsWith("inertia_zero_") && s.EndsWith("_00.png"));
        // A rigidbody added only now, and the turn, give the rig motion to follow.
        t.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        t.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
        Host.Frame();
        Assert.InRange(rig.transform.forward.x, 0.2f, 0.4f);
        // With its own bounds (5 to 25), a rig's distance eases toward 5 + speed.
        var rig2 = Rig(out ProtoCameraFollow f2, out var cam2, t);
        f2.dist_by_velocity = true; rig2.SetActive(true);
        Host.Frame();
        // Speed 3 gives a target distance of 8, and one frame covers 0.02 of the gap from 0, so
        // -0.16.
        Assert.Equal(-8f * 0.02f, cam2.transform.localPosition.z, 4);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void DirectFollow_takes_the_targets_pose_and_GridFollow_snaps_to_20()
    {
        var t = Make("Target", null, true);
        t.transform.position = new Vector3(31, 7, 29);
        t.transform.rotation = Quaternion.AngleAxis(45, Vector3.up);
        var d = Make("Direct");
        d.AddComponent<Rigidbody>();
        d.AddComponent<DirectFollow>().target = t.transform;
        var g = Make("Grid");
        g.transform.position = new Vector3(0, 5, 0);
        g.AddComponent<GridFollow>().follow = t;
        d.SetActive(true); g.SetActive(true);
        Frames(3);
        Near(t.transform.position, d.transform.position);
        Assert.True(t.transform.rotation == d.transform.rotation);
        Near(new Vector3(40, 5, 20), g.transform.position);
    }

    [Fact]
    public void PlayerInput_puts_the_cursor_under_the_mouse_and_pulses_once_per_press()
    {
        var cam = Make("Cam", null, true);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(3, 10, 4);
        // The camera sits at (3, 10, 4) pitched 60 degrees down, looking along +z.
        cam.transform.rotation = Quaternion.Euler(60, 0, 0);
        var pi = Make("Input").AddComponent<ProtoPlayerInput>();
        pi.player = Make("Player", null, true);
        pi.player.transform.position = new Vector3(0, 2, 0);
        pi.cursor = Make("Cursor", null, true);
        pi.gameObject.SetActive(true);
        // This screen point is taken to lie on the camera's forward ray.
        Host.SetMousePosition(new Vector3(960, 540, 0));
        Frames(2);
        // The ray drops 8 units to the player's height of 2 and so moves 8 / tan(60 degrees) along
        // z.
        Near(new Vector3(3, 2, 4 + 8 / MathF.Tan(MathF.PI / 3)), pi.cursor.transform.position);
        // The stored world_cursor agrees with InputReceiver's own projection onto the plane at the
        // player's height.
        Near(pi.world_cursor, InputReceiver.GetWorldMousePosition(new Vector3(0, 2, 0)));

        // Moving 108 pixels right of that point reads as a stick x of 0.1.
        Host.SetMousePosition(new Vector3(1068, 540, 0));
        Assert.Equal(0.1f, ProtoPlayerInput.get_mouse_stick().x, 4);

        // isOutwardsDown reports a press once: a rising trigger is true on the first call and
        // false on the next.
        Host.SetAxis("Trigger_RT", 0);
        Assert.False(ProtoPlayerInput.isOutwardsDown());
        Host.SetAxis("Trigger_RT", 0.5f);
        Assert.True(ProtoPlayerInput.isOutwardsDown());
        Assert.False(ProtoPlayerInput.isOutwardsDown());
        Host.SetAxis("Trigger_RT", 0);
        // A mouse button press counts as a press too, with the trigger back at 0.
        Host.PressMouse(0);
        Assert.True(ProtoPlayerInput.isOutwardsDown());
    }

    [Fact]
    public void Rope_segments_trail_the_moving_head_in_a_chain()
    {
        var head = Make("Head", null, true);
        var hb = head.AddComponent<Rigidbody>();
        var rope = Make("Rope");
        var r = rope.AddComponent<RopeConnectorArmature>();
        r.head = head.transform; r.head_body = hb;
        // Three segment bodies laid 1 apart behind z0, children of the rope.
        Rigidbody[] Segments(Transform parent, float z0) => Enumerable.Range(1, 3).Select(i =>
        {
            // Segments are placed 1, 2 and 3 units behind z0 and parented to the given transform.
            var s = Make(parent.name + "Seg" + i, parent, true);
            s.transform.position = new Vector3(0, 0, z0 - i);
            return s.AddComponent<Rigidbody>();
        }).ToArray();
        var segs = Segments(rope.transform, 0);
        rope.SetActive(true);
        // The head is pushed along +z at 5 and left to run for 100 frames.
        hb.velocity = new Vector3(0, 0, 5);
        Frames(100);
        float z = head.transform.position.z;
        // Each segment must stay at least 0.5 behind the one before it and at or past z 2.
        foreach (var s in segs) { Assert.InRange(s.position.z, 2f, z - 0.5f); z = s.position.z; }

        // With rotation_by_pos_delta, the first step measures a resting head from where it started.
        var h2 = Make("Head2", null, true);
        h2.transform.position = new Vector3(0, 0, 10);
        var r2 = Make("Rope2").AddComponent<RopeConnectorArmature>();
        r2.head = h2.transform; r2.head_body = h2.AddComponent<Rigidbody>(); r2.rotation_by_pos_delta = true;
        var segs2 = Segments(r2.transform, 10);
        r2.gameObject.SetActive(true);
        Host.Frame();
        // After one frame the resting head is still at its start, so no jump came from the origin.
        Near(new Vector3(0, 0, 10), h2.transform.position);

        // Moved forward, the head is given its own forward velocity and the segments trail it.
        h2.transform.position += new Vector3(0, 0, 0.1f);
        Frames(20);
        // The 0.1 forward step has become a head velocity of 5 along +z within twenty frames.
        Near(new Vector3(0, 0, 5), r2.head_body.velocity);
        z = h2.transform.position.z;
        // The head has then moved past z 11, and each segment trails the one ahead.
        Assert.True(z > 11f);
        foreach (var s in segs2) { Assert.True(s.position.z < z); z = s.position.z; }
    }
}
