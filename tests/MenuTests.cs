/*
 * Tests the menu flow by building the menu scene by hand and driving it with button clicks, key
 * presses and host frames. Scene wires every object while the loader root is inactive and
 * registers each menu's buttons in B through Menu<T>; it then activates the root and runs one
 * frame. Each click first plays the press sound and then calls the menu's OnPress method named
 * after the button. Play takes a test from the main menu into the game module, which the pause,
 * quit and win tests need first. The World base resets the host before each test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// Keys are "Menu/Button", for example "PauseMenu/Return"; Menu&lt;T&gt; fills the map and
    /// Press, Scene and the assertions look buttons up by these keys.
    /// </summary>
    readonly Dictionary<string, Button> B = new Dictionary<string, Button>();
    SceneLoadUnload L; GameObject R, Panel; Camera Cam; Slider S; Animation An; PlaySoundOnRequest Snd;
    AudioClip Hover = new AudioClip(), Down = new AudioClip(), Sample = new AudioClip();

    /// <summary>
    /// Transform.Find with a plain name searches only the direct children of R, which is where
    /// Menu&lt;T&gt; and Scene put the menus, backgrounds and loading screen.
    /// </summary>
    GameObject G(string n) => R.transform.Find(n).gameObject;
    /// <summary>
    /// Listeners run in the order Menu&lt;T&gt; added them: the press sound, then the menu's
    /// OnPress method.
    /// </summary>
    void Press(string b) => B[b].onClick.Invoke();
    /// <summary>
    /// The frame is needed because the key is only read during an update.
    /// </summary>
    void Escape() { Host.PressKey(KeyCode.Escape); Host.Frame(); }

    // The menu scene as the engine loads it: built inactive, wired, then activated.
    void Scene()
    {
        // R is built inactive and stays so until the end of Scene, so no component on it wakes
        // before its private fields are set.
        R = Make("SceneLoadUnload");
        R.AddComponent<EventSystem>();
        L = R.AddComponent<SceneLoadUnload>();
        R.AddComponent<AudioSource>();
        Snd = R.AddComponent<PlaySoundOnRequest>();
        Host.Set(Snd, "m_ButtonHoverSound", Hover); Host.Set(Snd, "m_ButtonDownSound", Down); Host.Set(Snd, "m_GeneralVolumeExample", Sample);
        var inp = Make("Input"); inp.AddComponent<PlayerInputSignalBox>(); inp.AddComponent<InputReceiver>();
        // Each background becomes an active child of R and is stored in the loader field "m_" plus
        // its name, for example m_PaintedMenubackground.
        foreach (var n in new[] { "PaintedMenubackground", "TransluscentMenubackground" }) Host.Set(L, "m_" + n, Make(n, R.transform, true));
        Menu<MainMenu>("MainMenu", "Play", "Settings", "Quit");
        Menu<PauseMenu>("PauseMenu", "Return", "Settings", "Quit");
        var set = Menu<SettingsMenu>("SettingsMenu", "Return", "Resolution");
        S = Make("Volume", G("SettingsMenu").transform, true).AddComponent<Slider>();
        // Every change of the slider value calls UpdateVolume; the settings test sets 0.7 and
        // expects AudioListener.volume to follow.
        S.onValueChanged.AddListener(v => set.UpdateVolume());
        Host.Set(set, "sliderScript", S);
        var res = Menu<ResolutionOptions>("ResolutionMenu", "Return", "720x480", "1024x768", "1280x1024", "1920x1080");
        // Of all the keys, only the four resolution buttons contain "/1" or "/7". For
        // "ResolutionMenu/1920x1080" the split gives "1920x1080", so the field set is
        // butt1920x1080.
        foreach (var k in B.Keys.Where(k => k.Contains("/1") || k.Contains("/7"))) Host.Set(res, "butt" + k.Split('/')[1], B[k]);
        Menu<QuitMenu>("QuitMenu", "No", "Yes");
        var ls = Make("LoadingScreen", R.transform, true); Host.Set(L, "m_LoadingScreen", ls);
        // Panel is built inactive under the active loading screen, and the Play test expects it to
        // be shown once Play is pressed.
        Panel = Make("Panel", ls.transform);
        An = Panel.AddComponent<Animation>();
        // The panel script gets the loader so that LoadingAnimCycleCompleted messages sent to
        // Panel reach it.
        Host.Set(Panel.AddComponent<LoadingPanelEventScript>(), "sceneLoader", L);
        var scr = ls.AddComponent<LoadingScreen>(); Host.Set(scr, "animator", An); Host.Set(scr, "animationpanel", Panel);
        // The camera is created outside R; the tests expect it to be hidden in the game and shown
        // again in the menu.
        Cam = Make("MenuCamera", null, true).AddComponent<Camera>();
        Host.Set(L, "m_MenuSceneCamera", Cam);
        inp.SetActive(true);
        // Activating R last wakes the loader, menus and sound player with all their fields already
        // set; the following frame runs their Start.
        R.SetActive(true);
        Host.Frame();
    }

    /// <summary>
    /// Builds menu n as an active child of R and stores it in the loader field "m_" plus n. bs must
    /// hold at least one name, because bs[0] becomes the menu's first button.
    /// </summary>
    T Menu<T>(string n, params string[] bs) where T : BaseMenu
    {
        var g = Make(n, R.transform, true); Host.Set(L, "m_" + n, g);
        var m = g.AddComponent<T>(); Host.Set(m, "sceneLoader", L);
        foreach (var b in bs)
        {
            // The chained assignment both records the button in B and keeps it in x for wiring.
            var x = B[n + "/" + b] = Make(b, g.transform, true).AddComponent<Button>();
            x.onClick.AddListener(Snd.OnButtonPress);
            // The OnPress method is looked up by name only when the button is clicked; "720x480"
            // gives OnPress720x480. If T has no such method, GetMethod returns null and the click
            // throws.
            x.onClick.AddListener(() => typeof(T).GetMethod("OnPress" + b).Invoke(m, null));
        }
        Host.Set(m, "firstButton", B[n + "/" + bs[0]]);
        return m;
    }

    /// <summary>
    /// Three cycle messages are sent with no frame in between, then one frame, so the game module
    /// is loaded by the time Play returns.
    /// </summary>
    void Play()
    {
        Press("MainMenu/Play");
        for (int i = 0; i < 3; i++) Panel.SendMessage("LoadingAnimCycleCompleted");
        Host.Frame();
    }

    [Fact]
    public void Start_shows_the_main_menu_and_selects_its_first_button()
    {
        Scene();
        Assert.True(G("MainMenu").activeSelf);
        Assert.False(G("PauseMenu").activeSelf);
        Assert.True(G("PaintedMenubackground").activeSelf);
        Assert.Equal(CurrentModule.MenuModule, SceneLoadUnload.currentModule);
        // The selection is already set after the single frame Scene runs.
        Assert.Same(B["MainMenu/Play"].gameObject, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void Play_runs_the_loading_screen_into_the_levels()
    {
        Scene();
        Press("MainMenu/Play");
        Assert.True(G("LoadingScreen").activeSelf && Panel.activeSelf && !G("MainMenu").activeSelf);
        Assert.True(An.IsPlaying("anim_LoadingScreenText"));
        Panel.SendMessage("LoadingAnimCycleCompleted"); Panel.SendMessage("LoadingAnimCycleCompleted");
        Host.Frame();
        // After two cycles only scene 0 is loaded; the third cycle hides the panel, and the next
        // frame loads scenes 3 to 6.
        Assert.Equal(new[] { 0 }, Host.LoadedScenes);
        Panel.SendMessage("LoadingAnimCycleCompleted");
        Assert.False(Panel.activeSelf);
        Host.Frame();
        Assert.Equal(new[] { 0, 3, 4, 5, 6 }, Host.LoadedScenes);
        // One "Scene Loaded!" entry for each of the four level scenes.
        Assert.Equal(4, Host.Log.Count(l => l == "Scene Loaded!"));
        Assert.Equal(CurrentModule.GameModule, SceneLoadUnload.currentModule);
        Assert.False(Cam.gameObject.activeSelf);
        Assert.False(G("LoadingScreen").activeSelf || G("PaintedMenubackground").activeSelf);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Escape_pauses_and_resumes_only_in_the_game()
    {
        Scene();
        // In the menu module Escape opens nothing and leaves the time scale at 1.
        Escape();
        Assert.False(G("PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Play();
        Escape();
        Assert.True(G("PauseMenu").activeSelf && G("TransluscentMenubackground").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The pause menu's first button is selected only after a frame.
        Host.Frame();
        Assert.Same(B["PauseMenu/Return"].gameObject, EventSystem.current.currentSelectedGameObject);
        Press("PauseMenu/Return");
        Assert.False(G("PauseMenu").activeSelf || G("TransluscentMenubackground").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Two presses pause and then resume, leaving the game unpaused.
        Escape();
        Escape();
        Assert.False(G("PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // A second loader that awakes destroys itself and leaves the game as it was.
        Make("dup", null, true).AddComponent<SceneLoadUnload>();
        // Escape still pauses, so the loader from Scene keeps handling input after the duplicate
        // destroys itself.
        Escape();
        Assert.True(G("PauseMenu").activeSelf);
    }

    [Fact]
    public void Settings_set_volume_and_resolution()
    {
        // Set before Scene so the slider reads 0.4 when the settings menu opens.
        AudioListener.volume = 0.4f;
        Scene();
        Press("MainMenu/Settings");
        Assert.True(G("SettingsMenu").activeSelf);
        Assert.Equal(0.4f, S.value);
        S.value = 0.7f;
        Assert.Equal(0.7f, AudioListener.volume);
        Press("SettingsMenu/Resolution");
        Host.Frame();
        // The selected button is the one that matches the current screen size, here 1920x1080.
        Assert.Same(B["ResolutionMenu/1920x1080"].gameObject, EventSystem.current.currentSelectedGameObject);
        Press("ResolutionMenu/1280x1024");
        Assert.Equal((1280, 1024), (Screen.width, Screen.height));
        Press("ResolutionMenu/Return");
        Assert.True(G("SettingsMenu").activeSelf);
        Press("SettingsMenu/Resolution");
        Assert.Same(B["ResolutionMenu/1280x1024"].gameObject, EventSystem.current.currentSelectedGameObject);
        // At 1600x900 no button matches, so nothing is selected and an error is logged.
        Screen.SetResolution(1600, 900, true);
        Press("ResolutionMenu/Return"); Press("SettingsMenu/Resolution");
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Assert.Contains("Error: Set current resolution button to Select Failed!", Host.Log);
        Press("ResolutionMenu/Return"); Press("SettingsMenu/Return");
        Assert.True(G("MainMenu").activeSelf);
        Play();
        Escape();
        // Return from settings goes back to the menu that opened them, here the pause menu.
        Press("PauseMenu/Settings"); Press("SettingsMenu/Return");
        Assert.True(G("PauseMenu").activeSelf);
    }

    [Fact]
    public void Quit_confirms_then_credits_quit_after_four_seconds_even_paused()
    {
        Scene();
        // Loading scene 1 creates a Credits object, as that scene would.
        Host.BuildScene = i => { if (i == 1) Make("Credits", null, true).AddComponent<Credits>(); };
        Press("MainMenu/Quit");
        Press("QuitMenu/No");
        Assert.True(G("MainMenu").activeSelf);
        Play();
        Escape();
        Press("PauseMenu/Quit");
        // No goes back to the pause menu, the menu Quit was opened from.
        Press("QuitMenu/No");
        Assert.True(G("PauseMenu").activeSelf);
        Press("PauseMenu/Quit");
        Press("QuitMenu/Yes");
        Host.Frame();
        Assert.Equal(new[] { 1 }, Host.LoadedScenes);
        // The destroyed loader gets no call for the credits scene.
        Assert.Equal(4, Host.Log.Count(l => l == "Scene Loaded!"));
        // The time scale is back to 1 even though the quit was confirmed from the paused game, so
        // the credit timer advances.
        Assert.Equal(1f, Time.timeScale);
        // Four one-second frames do not quit yet; the quit comes on the next frame.
        Frames(4, 1f);
        Assert.False(Host.QuitRequested);
        Host.Frame();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Win_fades_out_and_returns_to_the_main_menu()
    {
        Scene();
        Play();
        var f = Make("Win");
        var img = Make("Image", f.transform, true).AddComponent<Image>();
        var w = f.AddComponent<WinStateFader>(); w.sec_to_fade = 1f;
        f.SetActive(true);
        // The fade image stays hidden until the win is triggered.
        Host.Frame();
        Assert.False(img.gameObject.activeSelf);
        w.TriggerWinState();
        // Half a second into a one-second fade the alpha is 0.5.
        Host.Frame(0.5f);
        Assert.True(img.gameObject.activeSelf);
        Assert.Equal(0.5f, img.color.a, 3);
        // Two more half-second frames finish the fade and unload the levels, leaving only scene 0.
        Frames(2, 0.5f);
        Assert.Equal(new[] { 0 }, Host.LoadedScenes);
        Assert.True(Cam.gameObject.activeSelf && G("MainMenu").activeSelf && G("PaintedMenubackground").activeSelf);
        Assert.Equal(CurrentModule.MenuModule, SceneLoadUnload.currentModule);
    }

    [Fact]
    public void Module_trigger_loads_its_scene_once()
    {
        Scene();
        var t = Make("Trigger");
        Host.Set(t.AddComponent<LoadNextModuleTrigger>(), "nextModuleInteger", 5);
        t.SetActive(true);
        var c = Make("Craft", null, true).AddComponent<BoxCollider>();
        t.SendMessage("OnTriggerEnter", c);
        Host.Frame();
        // A second entry by the same collider loads nothing more, so scene 5 appears only once.
        t.SendMessage("OnTriggerEnter", c);
        Host.Frame();
        Assert.Equal(new[] { 0, 5 }, Host.LoadedScenes);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void Ui_sounds_play_once_and_the_sample_loops_until_stopped()
    {
        Scene();
        var a = R.GetComponent<AudioSource>();
        Snd.OnButtonHover();
        Assert.True(a.isPlaying && a.clip == Hover && !a.loop);
        // The click's first listener plays the press sound.
        Press("MainMenu/Settings");
        Assert.True(a.isPlaying && a.clip == Down && !a.loop);
        Snd.OnChangeVolume();
        // The volume sample is the only sound set to loop; stopping it also clears the loop flag.
        Assert.True(a.isPlaying && a.clip == Sample && a.loop);
        Snd.OnStopChangeVolume();
        Assert.False(a.isPlaying || a.loop);
    }
}
