/*
 * Pause menu buttons: Return resumes through SceneLoadUnload.Unpause, which restores the time
 * scale. Settings and Quit switch menus, and Settings also hides this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseMenu : BaseMenu
{
    #region Serialized Fields
    [SerializeField] private SceneLoadUnload sceneLoader = default; 
    #endregion

    public void OnPressReturn()
	{
        sceneLoader.Unpause();
    }
    public void OnPressSettings()
	{
        sceneLoader.MenuSwitcher(Menus.Settings);
        transform.gameObject.SetActive(false);
    }
    public void OnPressQuit()
	{
        sceneLoader.MenuSwitcher(Menus.Quit);
    }
	protected override void OnSelectButton()
	{
		base.OnSelectButton();
	}
}
