// The start: plays the engine's part for the game's scripts. It builds the main menu scene in code,
// builds level scene 3 and the credits scene (1) when they load, and runs one frame per line of standard input:
//   KeyCode names (Return, Space, Escape, ...) are the keys pressed in that frame,
//   "click NAME" presses the UI button of that name, "loop" sends the loading animation's cycle
//   event, "enter NAME" / "exit NAME" send the player's trigger collider into / out of NAME.
// After each frame it prints one line of what the screen would show.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static GameObject loadingPanel, playerTrigger, door, switchObj;
    static GameObject[] menus;

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    static Button AddButton(string name, GameObject menu, UnityAction onClick)
    {
        var b = Make(name, menu.transform).AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    static void BuildMainMenuScene()
    {
        var root = Make("SceneLoadUnload", null, false);
        root.AddComponent<EventSystem>();
        var loader = root.AddComponent<SceneLoadUnload>();
        var input = Make("Input");
        input.AddComponent<PlayerInputSignalBox>();
        input.AddComponent<InputReceiver>();

        var camera = Make("MenuCamera").AddComponent<Camera>();
        Host.Set(loader, "m_MenuSceneCamera", camera);
        Host.Set(loader, "m_PaintedMenubackground", Make("PaintedBackground", root.transform));
        Host.Set(loader, "m_TransluscentMenubackground", Make("TranslucentBackground", root.transform));

        var main = Make("MainMenu", root.transform, false);
        var mainMenu = main.AddComponent<MainMenu>();
        Host.Set(mainMenu, "sceneLoader", loader);
        Host.Set(mainMenu, "firstButton", AddButton("Play", main, mainMenu.OnPressPlay));
        AddButton("Settings", main, mainMenu.OnPressSettings);
        AddButton("Quit", main, mainMenu.OnPressQuit);

        var settings = Make("SettingsMenu", root.transform, false);
        var slider = Make("Volume", settings.transform).AddComponent<Slider>();
        var settingsMenu = settings.AddComponent<SettingsMenu>();
        Host.Set(settingsMenu, "sceneLoader", loader);
        Host.Set(settingsMenu, "sliderScript", slider);
        slider.onValueChanged.AddListener(v => settingsMenu.UpdateVolume());
        var settingsReturn = AddButton("Return", settings, settingsMenu.OnPressReturn);
        Host.Set(settingsMenu, "returnButtonText", settingsReturn.gameObject.AddComponent<Text>());
        Host.Set(settingsMenu, "firstButton", settingsReturn);
        AddButton("Resolution", settings, settingsMenu.OnPressResolution);

        var resolution = Make("ResolutionMenu", root.transform, false);
        var resolutionMenu = resolution.AddComponent<ResolutionOptions>();
        Host.Set(resolutionMenu, "sceneLoader", loader);
        Host.Set(resolutionMenu, "butt720x480", AddButton("720x480", resolution, resolutionMenu.OnPress720x480));
        Host.Set(resolutionMenu, "butt1024x768", AddButton("1024x768", resolution, resolutionMenu.OnPress1024x768));
        Host.Set(resolutionMenu, "butt1280x1024", AddButton("1280x1024", resolution, resolutionMenu.OnPress1280x1024));
        Host.Set(resolutionMenu, "butt1920x1080", AddButton("1920x1080", resolution, resolutionMenu.OnPress1920x1080));
        AddButton("Return", resolution, resolutionMenu.OnPressReturn);

        var quit = Make("QuitMenu", root.transform, false);
        var quitMenu = quit.AddComponent<QuitMenu>();
        Host.Set(quitMenu, "sceneLoader", loader);
        Host.Set(quitMenu, "firstButton", AddButton("No", quit, quitMenu.OnPressNo));
        AddButton("Yes", quit, quitMenu.OnPressYes);

        var pause = Make("PauseMenu", root.transform, false);
        var pauseMenu = pause.AddComponent<PauseMenu>();
        Host.Set(pauseMenu, "sceneLoader", loader);
        Host.Set(pauseMenu, "firstButton", AddButton("Resume", pause, pauseMenu.OnPressReturn));
        AddButton("Settings", pause, pauseMenu.OnPressSettings);
        AddButton("Quit", pause, pauseMenu.OnPressQuit);

        var loading = Make("LoadingScreen", root.transform, false);
        loadingPanel = Make("LoadingPanel", loading.transform, false);
        Host.Set(loadingPanel.AddComponent<LoadingPanelEventScript>(), "sceneLoader", loader);
        var loadingScreen = loading.AddComponent<LoadingScreen>();
        Host.Set(loadingScreen, "animator", loadingPanel.AddComponent<Animation>());
        Host.Set(loadingScreen, "animationpanel", loadingPanel);

        menus = new[] { main, settings, resolution, quit, pause, loading };
        string[] fields = { "m_MainMenu", "m_SettingsMenu", "m_ResolutionMenu", "m_QuitMenu", "m_PauseMenu", "m_LoadingScreen" };
        for (int i = 0; i < menus.Length; i++) Host.Set(loader, fields[i], menus[i]);
        root.SetActive(true);
    }

    static AudioSource Sound(string name)
    {
        var s = Make(name).AddComponent<AudioSource>();
        s.clip = new AudioClip { name = name };
        s.playOnAwake = false;
        return s;
    }

    /// <summary>Level scene 3: a provider, a conductor turned by its child LINE switch, and a
    /// consumer that opens a door while it gets power.</summary>
    static void BuildLevel()
    {
        var level = Make("Level", null, false);
        Conductor Node(string name, ENERGY_NETWORK_ROLE role, float x)
        {
            var c = Make(name, level.transform).AddComponent<Conductor>();
            c.role = role;
            c.transform.position = new Vector3(x, 0, 0);
            return c;
        }
        var provider = Node("Provider", ENERGY_NETWORK_ROLE.PROVIDER, -1);
        var conductor = Node("Conductor", ENERGY_NETWORK_ROLE.CONDUCTOR, 0);
        var consumer = Node("Consumer", ENERGY_NETWORK_ROLE.CONSUMER, 1);
        conductor.WEST = provider;
        conductor.EAST = consumer;
        provider.gameObject.AddComponent<EnergyNetworkManager>();

        switchObj = Make("Switch", conductor.transform);
        var sw = switchObj.AddComponent<Switch>();
        sw.type = SWITCH_TYPE.LINE;
        sw.interact_light = Make("Light", switchObj.transform).AddComponent<Light>();
        sw.indicators_self = Make("Indicators", switchObj.transform).AddComponent<Indicators>();
        foreach (var side in new[] { "N", "S", "E", "W" }) Make("indicator_" + side, sw.indicators_self.transform);
        Host.Set(sw, "hintObject", Make("Hint", switchObj.transform));

        door = Make("Door", level.transform);
        var d = door.AddComponent<Obstacle_Door>();
        d.obj = Make("DoorPanel", door.transform);
        d.sfx_open = Sound("DoorOpenSound");
        d.sfx_close = Sound("DoorCloseSound");
        d.sfx_closed = Sound("DoorClosedLoop");
        consumer.when_on.AddListener(d.open);
        consumer.when_off.AddListener(d.close);

        playerTrigger = Make("PlayerTrigger", level.transform);
        playerTrigger.tag = "PlayerTrigger";
        playerTrigger.AddComponent<BoxCollider>().isTrigger = true;
        level.SetActive(true);
    }

    static void ReadInput(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < words.Length; i++)
        {
            string w = words[i];
            string arg = i + 1 < words.Length ? words[i + 1] : null;
            if (w == "loop") loadingPanel.SendMessage("LoadingAnimCycleCompleted");
            else if (w == "click" && arg != null) { i++; GameObject.Find(arg)?.GetComponent<Button>()?.onClick.Invoke(); }
            else if ((w == "enter" || w == "exit") && arg != null)
            {
                i++;
                var target = GameObject.Find(arg);
                if (target != null && playerTrigger != null)
                    target.SendMessage(w == "enter" ? "OnTriggerEnter" : "OnTriggerExit", playerTrigger.GetComponent<Collider>());
            }
            else if (Enum.TryParse(w, out KeyCode key)) Host.PressKey(key);
        }
    }

    static string ShowScreen()
    {
        string shown = "";
        foreach (var m in menus) if (m != null && m.activeInHierarchy) shown = "menu " + m.name;
        if (GameObject.Find("Credits") != null) shown = "credits";
        if (door != null)
        {
            var d = door.GetComponent<Obstacle_Door>();
            shown += (shown == "" ? "" : " | ") + "level: switch " + switchObj.GetComponent<Switch>().switch_rotation
                + ", door " + d.state + " at y=" + d.obj.transform.position.y.ToString("0.00");
        }
        return shown == "" ? "(nothing shown)" : shown;
    }

    static void Main()
    {
        Host.Reset();
        Host.BuildScene = index =>
        {
            if (index == 3) BuildLevel();
            if (index == 1) Make("Credits").AddComponent<Credits>();
        };
        BuildMainMenuScene();
        int frame = 0;
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            ReadInput(line);
            Host.Frame();
            Console.WriteLine("[frame " + ++frame + "] " + ShowScreen());
        }
    }
}
