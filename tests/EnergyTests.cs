/*
 * Checks the energy network: conductors linked by their NORTH, SOUTH, EAST and WEST fields,
 * providers feeding consumers, batteries charging and discharging, switches that rotate and rewire
 * their tile, and the Distribution helpers on the plain receiver and provider types. N builds a
 * conductor of a given role under the network root, Watch counts a node's on and off events, Bat
 * attaches an Accumulator, and Sw builds a switch with four indicators, a light and a hint. Scenes
 * run frames through Host and check events, stores, materials and links.
 */
using System.Collections.Generic;
using System.Linq;
using EnergyNetwork;
using UnityEngine;
using Xunit;
using R = ENERGY_NETWORK_ROLE;

public class EnergyTests : World
{
    static Conductor N(GameObject net, R role = R.CONDUCTOR, int produce = 1)
    {
        // The node is named after its role, which is only a label here.
        var c = Make(role + "", net.transform, true).AddComponent<Conductor>();
        c.role = role; c.produce_amount = produce;
        return c;
    }

    // Counts a node's when_on [0] and when_off [1].
    static int[] Watch(Conductor c)
    {
        var n = new int[2];
        c.when_on.AddListener(() => n[0]++); c.when_off.AddListener(() => n[1]++);
        return n;
    }

    static Accumulator Bat(Conductor a, int cap)
    {
        var b = a.gameObject.AddComponent<Accumulator>();
        a.accu = b; b.capacity = cap;
        return b;
    }

    static Switch Sw(Conductor s, SWITCH_TYPE t = SWITCH_TYPE.LINE, SWITCH_ROTATION rot = SWITCH_ROTATION.NONE)
    {
        var sw = Make("sw", s.transform, true).AddComponent<Switch>();
        sw.type = t; sw.switch_rotation = rot;
        var ind = Make("ind", sw.transform, true);
        foreach (var d in "NSEW") Make("indicator_" + d, ind.transform, true);
        sw.indicators_self = ind.AddComponent<Indicators>();
        sw.interact_light = sw.gameObject.AddComponent<Light>();
        Host.Set(sw, "hintObject", Make("hint", sw.transform, true));
        return sw;
    }

    static void NoErr() => Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));

    [Fact]
    public void Provider_powers_consumer_through_lit_conductor_until_the_line_is_cut()
    {
        var net = Make("net");
        var p = N(net, R.PROVIDER); var c = N(net); var k = N(net, R.CONSUMER);
        c.WEST = p; c.EAST = k;
        // A ring of four wires on the provider's north side.
        var ring = new[] { N(net), N(net), N(net), N(net) };
        // The four ring wires link in a loop back to the first one.
        p.NORTH = ring[0]; ring[0].EAST = ring[1]; ring[1].NORTH = ring[2]; ring[2].WEST = ring[3]; ring[3].SOUTH = ring[0];
        var lit = Watch(ring[2]);
        c.gameObject.AddComponent<Indicators>();
        c.gameObject.AddComponent<EnergyNetworkManager>();
        Material on = new Material((Shader)null) { name = "on" }, off = new Material((Shader)null) { name = "off" };
        var lamp = Make("lamp", c.transform, true);
        var r = lamp.AddComponent<MeshRenderer>(); r.sharedMaterials = new[] { off };
        var ms = lamp.AddComponent<MaterialSwitcher>(); ms.mat_active = on; ms.mat_inactive = off;
        var n = Watch(k);
        net.SetActive(true);
        Frames(2);
        // After two frames the consumer is on, the conductor's lamp shows the on material and the
        // far ring wire has lit.
        Assert.True(n[0] > 0); Assert.Same(on, r.sharedMaterial); Assert.True(lit[0] > 0);

        // The link is removed from both sides, and the off count is reset just before.
        n[1] = 0; p.disconnect(c); c.disconnect(p);
        Frames(3);
        // Cutting the line turns the consumer off exactly once and the lamp back to off.
        Assert.Equal(1, n[1]); Assert.Same(off, r.sharedMaterial);
        NoErr();
    }

    [Fact]
    public void Battery_charges_from_provider_then_feeds_consumer()
    {
        var net = Make("net");
        var p = N(net, R.PROVIDER); var a = N(net, R.ACCUMULATOR); var k = N(net, R.CONSUMER);
        a.WEST = p;
        // A capacity of 6 makes the fill scale store / 6.
        var acc = Bat(a, 6);
        var fill = Make("fill", a.transform, true).transform; var nofill = Make("nofill", a.transform, true).transform;
        acc.sfx_charge = Make("c", null, true).AddComponent<AudioSource>();
        acc.sfx_discharge = Make("d", null, true).AddComponent<AudioSource>();
        // The link is set on the battery's side only, and the provider's manager wakes first.
        p.gameObject.AddComponent<EnergyNetworkManager>();
        net.SetActive(true);
        var ch = acc.sfx_charge;
        // The charge sound plays every other frame: stopped by hand after the first, silent on the
        // second, playing on the third.
        Host.Frame(); Assert.True(ch.isPlaying); ch.Stop();
        Host.Frame(); Assert.False(ch.isPlaying);
        Host.Frame(); Assert.True(ch.isPlaying);
        // After three frames the store is 3, so both bars scale to 3 / 6 = 0.5.
        Assert.Equal(3, acc.store); Assert.Equal(0.5f, fill.localScale.z); Assert.Equal(0.5f, nofill.localScale.z);
        Assert.False(acc.sfx_discharge.isPlaying);

        var n = Watch(k);
        // The battery is moved from the provider's side to the consumer's and its links are
        // rebuilt.
        p.disconnect(a); a.WEST = null; a.EAST = k; a.fix_connections();
        Frames(2);
        // Two frames to the consumer take the store from 3 to 1 and play the discharge sound.
        Assert.Equal(1, acc.store); Assert.True(n[0] > 0); Assert.True(acc.sfx_discharge.isPlaying);

        // Beside the provider again, the battery's second delivery in a frame keeps it on.
        n[1] = 0; a.WEST = p; a.fix_connections();
        Frames(3);
        // Back beside the provider, the consumer sees no off event and the store stays at 1.
        Assert.Equal(0, n[1]); Assert.Equal(1, acc.store);
        NoErr();
    }

    [Fact]
    public void Interact_near_the_switch_turns_it_and_power_follows_the_new_path()
    {
        var sys = Make("sys", null, true);
        sys.AddComponent<PlayerInputSignalBox>(); sys.AddComponent<InputReceiver>();
        var net = Make("net");
        var p = N(net, R.PROVIDER); var s = N(net); var k = N(net, R.CONSUMER);
        s.WEST = p; s.EAST = k;
        var sw = Sw(s);
        s.gameObject.AddComponent<EnergyNetworkManager>();
        // The Switch that DeactivateOnInputSwitch requires is left unwired here and logs at Start.
        var tip = Make("tip", net.transform, true);
        Host.Set(tip.AddComponent<DeactivateOnInputSwitch>(), "hostSwitch", sw);
        // Authored rotation: an L turned right joins EAST and SOUTH.
        var s2 = N(net); var nb = new[] { N(net), N(net), N(net), N(net) };
        s2.NORTH = nb[0]; s2.SOUTH = nb[1]; s2.EAST = nb[2]; s2.WEST = nb[3];
        var sw2 = Sw(s2, SWITCH_TYPE.SWITCH_L, SWITCH_ROTATION.RIGHT);
        var n = Watch(k);
        net.SetActive(true);
        // Space is not the interact key: nothing turns and the consumer stays off.
        Host.PressKey(KeyCode.Space); Frames(8);
        Assert.Equal(SWITCH_ROTATION.NONE, sw.switch_rotation); Assert.Equal(0, n[0]); Assert.True(tip.activeSelf);
        // The L turned right at start keeps only SOUTH and EAST, and the dropped neighbours lose
        // their links back.
        Assert.True(new[] { s2.NORTH, s2.SOUTH, s2.EAST, s2.WEST, nb[0].SOUTH, nb[3].EAST }.SequenceEqual(new[] { null, nb[1], nb[2], null, null, null }));
        Assert.True(sw2.transform.rotation == Quaternion.AngleAxis(90, Vector3.up));

        var pl = Make("pl", null, true).AddComponent<BoxCollider>(); pl.tag = "PlayerTrigger";
        // A PlayerTrigger collider entering lights the switch's interact light.
        sw.SendMessage("OnTriggerEnter", pl);
        Assert.True(sw.interact_light.enabled);
        // E turns the switch a quarter to RIGHT, 90 degrees about up, and power reaches the
        // consumer.
        Host.PressKey(KeyCode.E); Frames(8);
        Assert.Equal(SWITCH_ROTATION.RIGHT, sw.switch_rotation);
        Assert.True(sw.transform.rotation == Quaternion.AngleAxis(90, Vector3.up));
        Assert.Same(k, s.EAST); Assert.Null(s.NORTH); Assert.True(n[0] > 0);
        // Turning hides the hint and the DeactivateOnInputSwitch object.
        Assert.False(sw.transform.Find("hint").gameObject.activeSelf); Assert.False(tip.activeSelf);

        // A press during a turn is ignored, so the tile lands on the grid.
        Host.PressKey(KeyCode.E); Host.Frame(); Host.PressKey(KeyCode.E); Frames(8);
        // Of the two presses one frame apart, one counts, so the switch turns one more step to
        // AROUND, 180 degrees.
        Assert.Equal(SWITCH_ROTATION.AROUND, sw.switch_rotation);
        Assert.True(sw.transform.rotation == Quaternion.AngleAxis(180, Vector3.up));
        // A destroyed tile hears no more presses.
        int errs = Host.Log.Count(l => l.StartsWith("Exception"));
        Object.Destroy(sw.gameObject); Host.Frame();
        Host.PressKey(KeyCode.E); Frames(8);
        // Pressing after the tile is destroyed adds no Exception lines to the log.
        Assert.Equal(errs, Host.Log.Count(l => l.StartsWith("Exception")));
    }

    [Fact]
    public void Provider_serves_at_most_produce_amount_and_a_full_battery_takes_no_charge()
    {
        var net = Make("net");
        // With produce 2 and three consumers, only the first two linked, NORTH and SOUTH, turn on.
        var p = N(net, R.PROVIDER, 2);
        var ks = new[] { N(net, R.CONSUMER), N(net, R.CONSUMER), N(net, R.CONSUMER) };
        p.NORTH = ks[0]; p.SOUTH = ks[1]; p.EAST = ks[2];
        p.gameObject.AddComponent<EnergyNetworkManager>();
        var q = N(net, R.PROVIDER); var a = N(net, R.ACCUMULATOR); a.WEST = q;
        // This battery is full at 2 of 2 and stays so beside its provider.
        var acc = Bat(a, 2); acc.store = 2;
        a.gameObject.AddComponent<EnergyNetworkManager>();
        var ns = ks.Select(Watch).ToArray();
        net.SetActive(true);
        Frames(3);
        Assert.Equal(new[] { true, true, false }, ns.Select(x => x[0] > 0));
        Assert.Equal(2, acc.store);
        NoErr();
    }

    [Fact]
    public void Distribution_fills_the_projects_receivers_up_to_their_limits()
    {
        storre a = new storre(), b = new storre();
        // Both stores get a capacity of 10, set by field name.
        Host.Set(a, "capacity", new Charge(10)); Host.Set(b, "capacity", new Charge(10));
        var i = new indic(); Host.Set(i, "outputs", new List<IReciever> { b });
        // recieve_up_to returns 2 units for a and 0 for b.
        Assert.Equal(2f, Distribution.recieve_up_to(a, new Charge(5), new Charge(3)).units);
        Assert.Equal(0f, Distribution.recieve_up_to(b, new Charge(2), new Charge(3)).units);
        // With no sender, 4 units spread over a and over i's output b, leaving limits of 5 and 6.
        Distribution.provide(null, new List<IReciever> { a, i }, new Charge(4));
        Assert.Equal(5f, a.get_limit().units); Assert.Equal(6f, b.get_limit().units);
        // The limit 11 is a's 5 plus b's 6 reached through i.
        Assert.Equal(11f, Distribution.get_reciever_limit(new List<IReciever> { a, i, new ddorr() }).units);

        // New receivers and providers take charge unwired; a battery pays what it sends from its store.
        var acc = new accum(); acc.recieve(new Charge(3));
        Host.Set(acc, "output", a); Host.Set(acc, "rate", new Rate { units_per_tick = 2 });
        // Two sends at 2 units a tick from a store of 3 leave the battery at -1 and a at 3.
        acc.provide(); acc.provide();
        Assert.Equal(-1f, acc.get_limit().units); Assert.Equal(3f, a.get_limit().units);
        var door = new ddorr(); door.recieve(new Charge(1)); door.try_open();
        // Unwired receivers and providers are called directly, and the calls are expected to
        // complete without throwing.
        new ccore().provide(); new indic().recieve(new Charge(1));
    }
}
