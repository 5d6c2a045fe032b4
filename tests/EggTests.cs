/*
 * Checks the egg puzzle pieces by driving their trigger callbacks with SendMessage on tagged box
 * colliders and watching children, active flags and velocities. Col builds an active collider
 * carrying the tag it is named after, and Kids lists a node's direct children. Disabler builds an
 * AutoNodeDisabler with two children and a box collider. The cases cover the spawner's timing and
 * fill limit, the start egg's sequence, conveyor pushes, effector forwarding and player counting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EggTests : World
{
    static Collider Col(string tag)
    {
        var c = Make(tag, null, true).AddComponent<BoxCollider>();
        c.tag = tag;
        return c;
    }

    /// <summary>
    /// Lists direct children only, in sibling order.
    /// </summary>
    static GameObject[] Kids(GameObject go) => Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).ToArray();

    static GameObject Disabler()
    {
        var go = Make("Nodes");
        go.AddComponent<AutoNodeDisabler>();
        go.AddComponent<BoxCollider>();
        Make("A", go.transform, true); Make("B", go.transform, true);
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void Spawner_fills_its_slots_with_pushed_eggs_and_a_despawned_egg_frees_one()
    {
        // Each template egg has an AlienEgg and a Rigidbody; copies are expected as (Clone)
        // children.
        Rigidbody egg(string n) { var g = Make(n, null, true); g.AddComponent<AlienEgg>(); return g.AddComponent<Rigidbody>(); }
        var go = Make("Spawner");
        // A 90 degree turn about up points the spawner's forward along world +x.
        go.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        var sp = go.AddComponent<EggSpawner>();
        sp.spawn_obj = egg("Egg"); sp.alt_obj = egg("Alt"); sp.max_spawned = 6;
        go.SetActive(true);
        // No egg appears in the first nineteen frames, and one appears within two more.
        Frames(19);
        Assert.Equal(0, go.transform.childCount);
        Frames(2);
        Assert.Equal(1, go.transform.childCount);
        var first = Kids(go)[0].GetComponent<Rigidbody>();
        // Spawned eggs get a size between 0.3 and 1.5.
        Assert.InRange(first.transform.localScale.x, 0.3f, 1.5f);
        Host.Frame();
        // One frame later the first egg moves at 0.02 along x and not along z, so the push follows
        // the spawner's turned forward.
        Assert.Equal(0.02f, first.velocity.x, 5);
        Assert.Equal(0f, first.velocity.z, 5);

        // After 400 short frames the spawner holds six eggs, which is max_spawned, and has used
        // both templates.
        Frames(400, 0.05f);
        Assert.Equal(6, go.transform.childCount);
        Assert.Equal(new[] { "Alt(Clone)", "Egg(Clone)" }, Kids(go).Select(k => k.name).Distinct().OrderBy(n => n));
        // An untagged collider leaves the egg in place; one tagged EggDespawner destroys it.
        first.SendMessage("OnTriggerEnter", Col("Untagged"));
        Host.Frame();
        Assert.True(first != null);
        first.SendMessage("OnTriggerEnter", Col("EggDespawner"));
        Host.Frame();
        Assert.True(first == null);
        // The destroyed egg frees a slot, and the spawner fills it again within 100 frames.
        Assert.Equal(5, go.transform.childCount);
        Frames(100, 0.05f);
        Assert.Equal(6, go.transform.childCount);
    }

    [Fact]
    public void StartEgg_opens_when_the_player_leaves_and_goes_when_its_food_is_eaten()
    {
        var go = Make("Egg");
        var mr = go.AddComponent<MeshRenderer>();
        var e = go.AddComponent<StartEgg>();
        GameObject part(string n) => Make(n, go.transform, true);
        e.hint_move = part("Move"); e.hint_eatme = part("Eat"); e.self_opened = part("Open"); e.self_food = part("Food");
        var pc = Col("Player");
        e.player = pc.gameObject;
        // The player stands 5 units along +x from the egg.
        pc.transform.position = new Vector3(5, 0, 0);
        go.SetActive(true);
        Host.Frame();
        // At start only the move hint is shown.
        Assert.Equal(new[] { true, false, false, false }, new[] { e.hint_move, e.hint_eatme, e.self_opened, e.self_food }.Select(g => g.activeSelf));

        // When the player leaves, the egg opens: the move hint hides, the eat hint, open shell and
        // food show, and the mesh is hidden.
        go.SendMessage("OnTriggerExit", pc);
        Host.Frame();
        Assert.Equal(new[] { false, true, true, true }, new[] { e.hint_move, e.hint_eatme, e.self_opened, e.self_food }.Select(g => g.activeSelf));
        Assert.False(mr.enabled);
        // The eat hint turns to face the player along +x.
        Assert.True(e.hint_eatme.transform.forward.x > 0.99f);

        // Re-entering hides the eat hint but keeps the egg.
        go.SendMessage("OnTriggerEnter", pc);
        Host.Frame();
        Assert.False(e.hint_eatme.activeSelf);
        Assert.True(go != null);
        // Once its food is destroyed, the egg itself is gone within two frames.
        Object.Destroy(e.self_food);
        Frames(2);
        Assert.True(go == null);
    }

    [Fact]
    public void Conveyor_pushes_puzzle_eggs_inside_along_its_right_while_running()
    {
        var belts = Make("Belts");
        var b = belts.AddComponent<ConveyorBelts>();
        var c = Make("Conveyor", belts.transform, true);
        // Turned -90 degrees about up, the conveyor's right points along world +z.
        c.transform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
        c.AddComponent<ConveyorTransport>();
        // This transport sits under another child rather than directly under the belts.
        var deep = Make("Deep", Make("Other", belts.transform, true).transform, true).AddComponent<ConveyorTransport>();
        belts.SetActive(true);
        Rigidbody body(string tag) { var x = Col(tag); return x.gameObject.AddComponent<Rigidbody>(); }
        var egg = body("PuzzleEgg"); var gone = body("PuzzleEgg"); var other = body("Untagged");
        // Three bodies enter the conveyor: an egg, an egg destroyed before the frame, and an
        // untagged body.
        foreach (var x in new[] { egg, gone, other }) c.SendMessage("OnTriggerEnter", x.GetComponent<Collider>());
        Object.Destroy(gone.gameObject);
        Host.Frame();
        // Only the puzzle egg is pushed, by 0.0004 along the conveyor's right, and the destroyed
        // one raises no error.
        Assert.True(egg.velocity == new Vector3(0, 0, 0.0004f));
        Assert.True(other.velocity == Vector3.zero);
        // While deactivated the egg gets no further push, but the nested transport still reports
        // running.
        b.deactivate();
        Host.Frame();
        Assert.Equal(0.0004f, egg.velocity.z, 6);
        Assert.True(deep.running);
        // Activating again adds another 0.0004, and after the exit message the velocity stays
        // where it was.
        b.activate();
        Host.Frame();
        Assert.Equal(0.0008f, egg.velocity.z, 6);
        c.SendMessage("OnTriggerExit", egg.GetComponent<Collider>());
        Host.Frame();
        Assert.Equal(0.0008f, egg.velocity.z, 6);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Trigger_forwards_enter_and_exit_of_the_effectors_tag()
    {
        var go = Make("Trigger");
        var t = go.AddComponent<Trigger>();
        var on = Make("Door", null, true).AddComponent<Effector>();
        var egg = Make("Gate", null, true).AddComponent<Effector>();
        egg.trigger_on_tag = "PuzzleEgg";
        int n = 0;
        // The counts are 1 for on, 10 for off and 100 for the egg effector, so the total shows
        // which fired.
        on.when_on.AddListener(() => n += 1);
        on.when_off.AddListener(() => n += 10);
        egg.when_on.AddListener(() => n += 100);
        // A null entry sits between the two effectors in the list.
        t.effectors.AddRange(new[] { on, null, egg });
        go.SetActive(true);
        Host.Frame();
        // A Player collider reaches only the effector whose tag is Player; the PuzzleEgg effector
        // is not called.
        go.SendMessage("OnTriggerEnter", Col("Player"));
        Assert.Equal(1, n);
        go.SendMessage("OnTriggerExit", Col("Player"));
        Assert.Equal(11, n);
        // An untagged collider reaches neither.
        go.SendMessage("OnTriggerEnter", Col("Untagged"));
        Assert.Equal(11, n);
    }

    [Fact]
    public void AutoNodeDisabler_shows_its_children_only_while_a_player_is_inside()
    {
        var go = Disabler();
        // There are two box colliders, one more than the helper added, and both are triggers.
        Assert.All(go.GetComponents<BoxCollider>(), c => Assert.True(c.isTrigger));
        Assert.Equal(2, go.GetComponents<BoxCollider>().Length);
        // Children start hidden, and only a Player collider shows them.
        Assert.All(Kids(go), k => Assert.False(k.activeSelf));
        go.SendMessage("OnTriggerEnter", Col("Untagged"));
        Assert.All(Kids(go), k => Assert.False(k.activeSelf));
        var p = Col("Player");
        go.SendMessage("OnTriggerEnter", p);
        Assert.All(Kids(go), k => Assert.True(k.activeSelf));
        // An untagged collider leaving does not hide them; the player leaving does.
        go.SendMessage("OnTriggerExit", Col("Untagged"));
        Assert.All(Kids(go), k => Assert.True(k.activeSelf));
        go.SendMessage("OnTriggerExit", p);
        Assert.All(Kids(go), k => Assert.False(k.activeSelf));
    }

    [Fact]
    public void AutoNodeDisabler_counts_two_overlapping_player_colliders()
    {
        var go = Disabler();
        Collider a = Col("Player"), b = Col("Player");
        // With two player colliders inside, children stay shown until both have left.
        go.SendMessage("OnTriggerEnter", a);
        go.SendMessage("OnTriggerEnter", b);
        go.SendMessage("OnTriggerExit", a);
        Assert.All(Kids(go), k => Assert.True(k.activeSelf));
        go.SendMessage("OnTriggerExit", b);
        Assert.All(Kids(go), k => Assert.False(k.activeSelf));
    }
}
