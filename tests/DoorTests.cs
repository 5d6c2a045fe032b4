/*
 * Drives door components through an Animator whose states are set by hand with Play, and checks
 * the animator bools, state, sounds, indicator children and materials each step produces. Door
 * builds a door with the event component, two indicator children, a light with a MaterialSwitcher
 * and open and close sounds, records each event as a short code, and starts it in CLOSED. Further
 * cases cover requests made in the wrong state, the Obstacle_Door that slides its bar between max
 * and min, and the scanning DoorSensor.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DoorTests : World
{
    /// <summary>
    /// Materials need no shader here; only their names are compared.
    /// </summary>
    static Material Mat(string n) => new Material((Shader)null) { name = n };
    static AudioSource Snd(string n) => Make(n, null, true).AddComponent<AudioSource>();

    // A door whose animator starts in CLOSED, as its controller's entry state.
    static (DoorSides, Animator, List<string>, MaterialSwitcher) Door(bool trig = false)
    {
        // The door is built inactive so every field is set before it starts.
        var go = Make("door");
        var a = go.AddComponent<Animator>();
        var e = go.AddComponent<OnDoorSidesEvents>();
        var d = go.AddComponent<DoorSides>();
        var ev = new List<string>();
        // Events are logged as so, sc, do and dc for start open, start close, done opened and done
        // closed.
        e.OnStartOpen.AddListener(() => ev.Add("so"));
        e.OnStartClose.AddListener(() => ev.Add("sc"));
        e.OnDoneOpened.AddListener(() => ev.Add("do"));
        e.OnDoneClosed.AddListener(() => ev.Add("dc"));
        Make("door_indicator_ON", go.transform, true);
        Make("door_indicator_OFF", go.transform, true);
        var l = Make("light", go.transform, true);
        l.AddComponent<Renderer>().sharedMaterials = new[] { Mat("x") };
        var ms = l.AddComponent<MaterialSwitcher>();
        ms.mat_active = Mat("on");
        ms.mat_inactive = Mat("off");
        d._sfx_open = Snd("o");
        d._sfx_close = Snd("c");
        d.use_trigger = trig;
        d.can_open = false;
        go.SetActive(true);
        // Playing CLOSED by hand stands in for the controller's entry state, and one frame lets
        // the door read it.
        a.Play("CLOSED");
        Host.Frame();
        return (d, a, ev, ms);
    }

    static void Step(Animator a, string s) { a.Play(s); Host.Frame(); }
    static void NoEx() => Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    /// <summary>
    /// Reads whether a named direct child is active, which is how the indicator lights show.
    /// </summary>
    static bool On(DoorSides d, string n) => d.transform.Find(n).gameObject.activeSelf;
    /// <summary>
    /// Reads the name of material slot 0, which is where the switcher writes.
    /// </summary>
    static string Mat(MaterialSwitcher ms) => ms.GetComponent<Renderer>().sharedMaterials[0].name;

    [Fact]
    public void Door_sides_follow_the_animator_and_the_player_trigger()
    {
        var (d, a, ev, ms) = Door(true);
        Assert.True(On(d, "door_indicator_ON"));
        Assert.False(On(d, "door_indicator_OFF"));
        Assert.Equal("on", Mat(ms));

        var p = Make("p", null, true);
        p.tag = "Player";
        var c = p.AddComponent<BoxCollider>();
        // A collider tagged Player entering the trigger asks to open and fires the start open
        // event at once.
        d.SendMessage("OnTriggerEnter", c);
        Assert.True(a.GetBool("open_door"));
        Assert.Equal(new[] { "so" }, ev);
        // The open sound plays when the animator reaches OPENING, not at the request.
        Step(a, "OPENING");
        Assert.True(d._sfx_open.isPlaying);
        // An extra frame after OPEN lets the door settle into the OPEN state, fire done opened and
        // clear open_door.
        Step(a, "OPEN");
        Host.Frame();
        Assert.Equal(DOOR_STATE.OPEN, d.state);
        Assert.Equal(new[] { "so", "do" }, ev);
        Assert.False(a.GetBool("open_door"));

        // Leaving the trigger plays the close sound right away and sets close_door.
        d.SendMessage("OnTriggerExit", c);
        Assert.True(d._sfx_close.isPlaying);
        Assert.True(a.GetBool("close_door"));
        Assert.Equal("sc", ev[^1]);
        Step(a, "CLOSING");
        Step(a, "CLOSED");
        Assert.Equal(new[] { "sc", "dc" }, ev.GetRange(ev.Count - 2, 2));
        Assert.False(a.GetBool("close_door"));

        // Forbidding the door swaps the lit indicator and turns the switcher's material to off.
        d.set_can_open_door(false);
        Assert.False(On(d, "door_indicator_ON"));
        Assert.True(On(d, "door_indicator_OFF"));
        Assert.Equal("off", Mat(ms));
        // With show_lights off, neither indicator stays lit when opening is allowed again.
        d.show_lights = false;
        d.set_can_open_door(true);
        Assert.False(On(d, "door_indicator_ON") || On(d, "door_indicator_OFF"));
        // An untagged collider is ignored, and with use_trigger off even a Player tag leaves
        // open_door unset.
        p.tag = "Untagged";
        d.SendMessage("OnTriggerEnter", c);
        d.use_trigger = false;
        p.tag = "Player";
        d.SendMessage("OnTriggerEnter", c);
        Assert.False(a.GetBool("open_door"));
        NoEx();
    }

    [Fact]
    public void A_request_in_the_wrong_state_waits_and_is_replayed()
    {
        var (d, a, ev, _) = Door();
        d.open();
        Step(a, "OPENING");
        // A close request made while OPENING is held back and sets nothing yet.
        d.close();
        Assert.False(a.GetBool("close_door"));
        // Reaching OPEN replays the held close, setting close_door and firing start close.
        Step(a, "OPEN");
        Assert.True(a.GetBool("close_door"));
        Assert.Equal("sc", ev[^1]);

        Step(a, "CLOSING");
        // An open during CLOSING waits in the same way until CLOSED, so done closed comes before
        // start open.
        d.open();
        Host.Frame();
        Assert.False(a.GetBool("open_door"));
        Step(a, "CLOSED");
        Assert.True(a.GetBool("open_door"));
        Assert.Equal(new[] { "dc", "so" }, ev.GetRange(ev.Count - 2, 2));
        NoEx();
    }

    [Fact]
    public void Obstacle_door_moves_between_max_and_min_with_its_sounds()
    {
        var go = Make("gate");
        var o = go.AddComponent<Obstacle_Door>();
        o.obj = Make("bar", go.transform, true);
        o.sfx_open = Snd("o");
        o.sfx_close = Snd("c");
        var loop = Snd("l");
        loop.clip = new AudioClip();
        o.sfx_closed = loop;
        go.SetActive(true);
        Host.Frame();
        // The door's sounds are found as (Clone) children, so it plays copies rather than the
        // given sources.
        AudioSource s(string n) => go.transform.Find(n + "(Clone)").GetComponent<AudioSource>();
        float y() => o.obj.transform.position.y;
        // The closed loop, which has a clip, is playing once the door has started.
        Assert.True(s("l").isPlaying);

        // open plays the open copy at once, and one frame lowers the bar to y -0.1.
        o.open();
        Assert.True(s("o").isPlaying);
        Host.Frame();
        Assert.Equal(-0.1f, y(), 4);
        s("o").Stop();
        // A second open while already opening does not restart the stopped sound.
        o.open();
        Assert.False(s("o").isPlaying);
        // After twenty frames the bar rests at min, the state is OPEN and the closed loop has
        // stopped.
        Frames(20);
        Assert.Equal(DOOR_STATE.OPEN, o.state);
        Assert.Equal(o.min, y());
        Assert.False(s("l").isPlaying);

        // close plays its sound, and one frame moves the bar to y -1.36.
        o.close();
        Assert.True(s("c").isPlaying);
        Host.Frame();
        Assert.Equal(-1.36f, y(), 4);
        s("c").Stop();
        o.close();
        Assert.False(s("c").isPlaying);
        // Forty frames bring the bar to max and the state to CLOSED, and the loop restarts.
        Frames(40);
        Assert.Equal(DOOR_STATE.CLOSED, o.state);
        Assert.Equal(o.max, y());
        Assert.True(s("l").isPlaying);
        // The loop's pitch is drawn between 0.8 and 1.2 and, in this run, is not 1.
        Assert.InRange(s("l").pitch, 0.8f, 1.2f);
        Assert.NotEqual(1f, s("l").pitch);
        NoEx();

        // A door without a close sound still plays its open sound.
        var o2 = Make("gate2", null, true).AddComponent<Obstacle_Door>();
        // This door has only an open sound and no bar object set.
        o2.sfx_open = Snd("o");
        Host.Frame();
        o2.open();
        Assert.True(o2.transform.Find("o(Clone)").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Door_sensor_scans_waits_and_stays_hidden_when_deactivated()
    {
        var go = Make("sensor_root");
        var a = go.AddComponent<Animator>();
        var ds = go.AddComponent<DoorSensor>();
        var sn = Make("sensor", go.transform, true);
        // The root is turned 30 degrees about y before it starts.
        var r = Quaternion.Euler(0, 30, 0);
        go.transform.rotation = r;
        go.SetActive(true);
        Host.Frame();
        Assert.True(sn.activeSelf);
        // On start the sensor child is shown and the animator's scan bool is set.
        Assert.True(a.GetBool("scan"));
        // The sensor child hides in WAIT and shows again in SCAN.
        Step(a, "WAIT");
        Assert.False(sn.activeSelf);
        Step(a, "SCAN");
        Assert.True(sn.activeSelf);

        // The rotation is reset by hand before deactivate.
        go.transform.rotation = Quaternion.identity;
        ds.deactivate();
        Frames(2);
        Assert.False(sn.activeSelf);
        // Deactivating keeps the sensor hidden and puts back the 30 degree rotation the root had
        // at start.
        Assert.Equal(r, go.transform.rotation);
        NoEx();
    }
}
