/*
 * Checks small visual and audio components and two post-processing helpers by building them in the
 * host world and reading back rotations, texture offsets, material slots, audio settings and
 * created children. Each case builds its objects, activates them, runs one or more frames and
 * asserts. NoException scans the host log for lines beginning with Exception, so a component can
 * fail only through its log and still be caught.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class EffectTests : World
{
    /// <summary>
    /// Shaderless materials, compared only by name or identity.
    /// </summary>
    static Material Mat(string n) => new Material((Shader)null) { name = n };
    static void NoException() => Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));

    [Fact]
    public void RotateLight_and_GrinderTurn_turn_by_deg_per_sec()
    {
        var l = Make("Light"); l.AddComponent<RotateLight>().deg_per_sec = 30;
        var g = Make("Grinder"); g.AddComponent<GrinderTurn>().deg_per_sec = 60;
        l.SetActive(true); g.SetActive(true);
        // The expected angles equal deg_per_sec, one second's turn over these ten frames; the
        // light turns about up and the grinder about left.
        Frames(10, 0.1f);
        Assert.True(l.transform.localRotation == Quaternion.AngleAxis(30, Vector3.up));
        Assert.True(g.transform.localRotation == Quaternion.AngleAxis(60, Vector3.left));
        NoException();
    }

    [Fact]
    public void HullWindowTextureShifter_moves_offset_drifts_speeds_in_bounds_and_emits_per_window()
    {
        var shared = Mat("Hull");
        // Both windows share one material, so their texture offset moves together.
        HullWindowTextureShifter Win(bool small)
        {
            var g = Make("Window");
            g.AddComponent<MeshRenderer>().sharedMaterial = shared;
            var h = g.AddComponent<HullWindowTextureShifter>(); h.small = small;
            g.SetActive(true); return h;
        }
        HullWindowTextureShifter a = Win(false), b = Win(true);
        Host.Frame();
        // After one frame the shared offset has grown on both x and y.
        Assert.True(shared.mainTextureOffset.x > 0 && shared.mainTextureOffset.y > 0);
        // The small window starts with an x speed between 0.003 and 0.013.
        Assert.InRange(b.speedX, 0.003f, 0.013f);
        var ra = a.GetComponent<Renderer>();
        float x = ra.sharedMaterial.mainTextureOffset.x;
        // Both speeds are forced to 5 for one frame to check movement and clamping.
        a.speedX = b.speedX = 5;
        Host.Frame();
        // One frame at speed 5 moves the offset by 0.1, after which the speeds are clamped to 2
        // for the large window and 0.2 for the small one.
        Assert.Equal(x + 0.1f, ra.sharedMaterial.mainTextureOffset.x, 4);
        Assert.Equal(2f, a.speedX); Assert.Equal(0.2f, b.speedX, 5);
        // Renderer.material gives each window its own material copy, so the emission colors can
        // differ per window.
        Color ca = ra.material.GetColor("_EmissionColor"), cb = b.GetComponent<Renderer>().material.GetColor("_EmissionColor");
        Assert.True(ca.g > 0 && cb.g > 0 && ca.g != cb.g);
        // The shared material's emission stays at its default.
        Assert.Equal(default(Color), shared.GetColor("_EmissionColor"));
        NoException();
    }

    [Fact]
    public void MaterialSwitcher_puts_its_materials_into_its_slot()
    {
        var g = Make("Lamp"); var r = g.AddComponent<MeshRenderer>();
        Material body = Mat("Body"), on = Mat("On"), off = Mat("Off");
        r.sharedMaterials = new[] { body, on };
        // Slot 1 is chosen so the first material must stay untouched.
        var s = g.AddComponent<MaterialSwitcher>(); s.mat_active = on; s.mat_inactive = off; s.material_slot = 1;
        g.SetActive(true); Host.Frame();
        // On start the inactive material goes into slot 1.
        Assert.Same(off, r.sharedMaterials[1]); Assert.Same(body, r.sharedMaterials[0]);
        s.activate(); Assert.Same(on, r.sharedMaterials[1]);
        s.deactivate(); Assert.Same(off, r.sharedMaterials[1]);
        NoException();
    }

    [Fact]
    public void AudioAmbience_sets_pitch_and_SfxPlayer_places_a_copy_of_its_sound()
    {
        var a = Make("Ambience"); var src = a.AddComponent<AudioSource>(); a.AddComponent<AudioAmbience>();
        // The sound lives under an Assets object and has a clip for the copy to carry.
        var boom = Make("Boom", Make("Assets").transform, true).AddComponent<AudioSource>(); boom.clip = new AudioClip();
        var p = Make("Sfx"); p.transform.position = new Vector3(1, 2, 3); p.AddComponent<SfxPlayer>().sfx = boom;
        a.SetActive(true); p.SetActive(true); Host.Frame();
        // The ambience pitch is drawn between 0.3 and 0.7.
        Assert.InRange(src.pitch, 0.3f, 0.7f);
        // SfxPlayer's first child is the copy, with the same clip, at the player's position.
        var c = p.transform.GetChild(0).GetComponent<AudioSource>();
        Assert.Same(boom.clip, c.clip);
        Assert.True(c.transform.position == p.transform.position);
        NoException();
    }

    [Fact]
    public void ExampleWheelController_spins_with_arrow_keys_and_sets_motion_amount()
    {
        var w = Make("Wheel"); w.AddComponent<Rigidbody>();
        // With acceleration 500 the wheel reaches the motion cap within a few frames.
        var c = w.AddComponent<ExampleWheelController>(); c.acceleration = 500;
        var r = Make("Blur").AddComponent<MeshRenderer>(); r.sharedMaterial = Mat("Motion"); c.motionVectorRenderer = r;
        w.SetActive(true);
        Host.HoldKey(KeyCode.UpArrow, true); Frames(3);
        // Three frames of up arrow give 0.2, and three more reach the cap of 0.25.
        Assert.Equal(0.2f, r.material.GetFloat("_MotionAmount"), 4);
        Frames(3);
        Assert.Equal(0.25f, r.material.GetFloat("_MotionAmount"), 4);
        // Holding down instead drives the amount to -0.25, the same cap the other way.
        Host.HoldKey(KeyCode.UpArrow, false); Host.HoldKey(KeyCode.DownArrow, true); Frames(10);
        Assert.Equal(-0.25f, r.material.GetFloat("_MotionAmount"), 4);
        NoException();
    }

    [Fact]
    public void MaterialFactory_caches_per_shader_throws_for_unknown_and_disposes()
    {
        // Registers a shader under this name so the factory can find it.
        var sh = Host.AddShader("Hidden/Post FX/Bloom");
        var f = new MaterialFactory();
        var m = f.Get("Hidden/Post FX/Bloom");
        // A second Get with the same name returns the cached material.
        Assert.Same(m, f.Get("Hidden/Post FX/Bloom"));
        Assert.Same(sh, m.shader);
        // The material is named after the shader's last part and set to DontSave.
        Assert.Equal("PostFX - Bloom", m.name); Assert.Equal(HideFlags.DontSave, m.hideFlags);
        // An unknown shader name throws ArgumentException.
        Assert.Throws<ArgumentException>(() => f.Get("Hidden/Nope"));
        // Dispose destroys the cached materials; after a frame the old one compares equal to null,
        // and Get builds a new one.
        f.Dispose(); Host.Frame();
        Assert.True(m == null);
        Assert.NotSame(m, f.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void PrefabInstance_bakes_its_prefab_and_nested_ones_once()
    {
        var assets = Make("Assets");
        var inner = Make("Inner", assets.transform, true); Make("Mesh", inner.transform, true);
        var outer = Make("Outer", assets.transform, true); outer.transform.localScale = Vector3.one * 2;
        // The outer prefab carries scale 2 and a 30 degree pitch, which the baked copy must keep.
        var rot = outer.transform.localRotation = Quaternion.Euler(30, 0, 0);
        Make("Slot", outer.transform, true).AddComponent<PrefabInstance>().prefab = inner;
        var s = Make("Spot"); s.transform.position = new Vector3(1, 2, 3); s.transform.rotation = Quaternion.Euler(0, 90, 0);
        var pi = s.AddComponent<PrefabInstance>(); pi.prefab = outer;
        s.SetActive(true); Host.Frame();
        // Baking places one copy of the outer prefab under the spot, at the spot's position and
        // with the prefab's local scale and rotation.
        PrefabInstance.BakeInstance(pi);
        Assert.Equal(1, s.transform.childCount);
        var o = s.transform.GetChild(0);
        Assert.True(o.position == s.transform.position && o.localScale == Vector3.one * 2 && o.localRotation == rot);
        // The nested PrefabInstance is baked too, giving one Inner copy with its Mesh child.
        Assert.Equal(1, o.Find("Slot").childCount);
        Assert.NotNull(o.Find("Slot/Inner(Clone)/Mesh"));
        // Once baked, the instance turns itself off.
        Assert.False(pi.enabled);
        NoException();
    }
}
