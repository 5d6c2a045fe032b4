using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Quit confirmation. No goes back to the menu for the current module, and Yes loads the credits
/// scene.
/// </summary>
public class QuitMenu : BaseMenu
{
    #region Serialized Fields
    [SerializeField] private SceneLoadUnload sceneLoader = default;
    #endregion

    public void OnPressNo()
	{
        switch (SceneLoadUnload.currentModule)
        {
            case CurrentModule.MenuModule:
                {
                    sceneLoader.MenuSwitcher(Menus.Main);
                }
                break;
            case CurrentModule.GameModule:
                {
                    sceneLoader.MenuSwitcher(Menus.Pause);
                }
                break;
            default:
                Debug.LogError("CurrentModule Error OnPressNo @ Quit");
                break;
        }

    }
    public void OnPressYes()
	{
        // A single-mode load replaces every open scene, including the loader itself unless it is
        // kept alive elsewhere. A pause left the time scale at 0; the credits run at normal speed.
        Time.timeScale = 1;
        sceneLoader.ChooseSceneToLoad(Scenes.Credits, SceneLoadUnload.currentModule);
    }
}
