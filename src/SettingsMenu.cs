/*
 * Settings menu: Return goes back to the main menu in the menu module and to the pause menu
 * otherwise. Resolution opens that submenu, and the slider drives the global AudioListener volume.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsMenu : BaseMenu
{
    #region Serialized Fields
    [SerializeField] private SceneLoadUnload sceneLoader = default;
    [SerializeField] private Text returnButtonText = default;
    [SerializeField] private Slider sliderScript = default;
    #endregion

    public void OnPressReturn()
	{
		if (SceneLoadUnload.currentModule == CurrentModule.MenuModule)
		{
            sceneLoader.MenuSwitcher(Menus.Main);

        }
		else
		{
            sceneLoader.MenuSwitcher(Menus.Pause);
        }
    }
    public void OnPressResolution()
	{
        sceneLoader.MenuSwitcher(Menus.Resolution);
	}

    public void UpdateVolume()
    {
        AudioListener.volume = sliderScript.value;
    }

    private void Awake()
    {
        // Starts the slider at the current global volume so it shows the volume in effect.
        sliderScript.value = AudioListener.volume;
    }
}
