using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    [Fact]
    public void Start_shows_the_main_menu_and_selects_its_first_button()
    {
        var root = Make("SceneLoadUnload");
        root.AddComponent<EventSystem>();
        var loader = root.AddComponent<SceneLoadUnload>();
        Make("PlayerInputSignalBox", null, true).AddComponent<PlayerInputSignalBox>();
        GameObject menu(string n) { var g = Make(n, root.transform, true); Host.Set(loader, "m_" + n, g); return g; }
        var main = menu("MainMenu");
        foreach (var n in new[] { "PauseMenu", "SettingsMenu", "ResolutionMenu", "QuitMenu", "LoadingScreen", "PaintedMenubackground", "TransluscentMenubackground" }) menu(n);
        var play = Make("Play", main.transform, true).AddComponent<Button>();
        Host.Set(main.AddComponent<MainMenu>(), "firstButton", play);
        Host.Set(loader, "m_MenuSceneCamera", Make("MenuCamera", null, true).AddComponent<Camera>());

        root.SetActive(true);
        Host.Frame();

        Assert.True(main.activeSelf);
        Assert.True(root.transform.Find("PaintedMenubackground").gameObject.activeSelf);
        Assert.Equal(CurrentModule.MenuModule, SceneLoadUnload.currentModule);
        Assert.Same(play.gameObject, EventSystem.current.currentSelectedGameObject);
    }
}
