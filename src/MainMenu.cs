/*
 * Main menu buttons, each handing a menu switch to SceneLoadUnload, with Play opening the loading
 * screen. The first button selection is inherited from BaseMenu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenu : BaseMenu
{
    #region Serialized Fields
    [SerializeField] private SceneLoadUnload sceneLoader = default;
    #endregion

    public void OnPressPlay()
    {
        sceneLoader.MenuSwitcher(Menus.Loading);
    }
    public void OnPressSettings()
    {
        sceneLoader.MenuSwitcher(Menus.Settings);
    }
    public void OnPressQuit()
    {
        sceneLoader.MenuSwitcher(Menus.Quit);
    }

}
