/*
 * Resolution submenu where four buttons each switch to a fixed full-screen size, and on selection
 * the button matching the current screen width gets focus. The sizes are built in Awake, which
 * runs before the OnEnable and Start that BaseMenu uses to call the selection override.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResolutionOptions : BaseMenu
{
    #region Serialized Fields
    [SerializeField] private SceneLoadUnload sceneLoader = default;
    [SerializeField] private Button butt720x480 = default;
    private Resolution res720x480;
    [SerializeField] private Button butt1024x768 = default;
    private Resolution res1024x768;
    [SerializeField] private Button butt1280x1024 = default;
    private Resolution res1280x1024;
    [SerializeField] private Button butt1920x1080 = default;
    private Resolution res1920x1080;

    #endregion

    #region Main Methods
    private void Awake()
    {
        InitialiseresolutionVariables();
    }
    #endregion

    public void OnPressReturn()
    {
        sceneLoader.MenuSwitcher(Menus.Settings);
    }

    public void OnPress720x480()
	{
        SetResolution(res720x480);
	}
    public void OnPress1024x768()
    {
        SetResolution(res1024x768);
    }
    public void OnPress1280x1024()
    {
        SetResolution(res1280x1024);
    }
    public void OnPress1920x1080()
    {
        SetResolution(res1920x1080);
    }

    private void SetResolution(Resolution newRes)
	{
        // The last argument requests full screen. The switch takes effect after the current frame,
        // so the log below can still show the previous resolution.
        Screen.SetResolution(newRes.width, newRes.height, true);
        Debug.Log("Current Resolution = " + Screen.currentResolution);
    }

    /// <summary>
    /// Fills the four Resolution structs; refreshRate is set to 60, but SetResolution passes only
    /// width, height and full screen.
    /// </summary>
    private void InitialiseresolutionVariables()
	{
        res720x480.width = 720;
        res720x480.height = 480;
        res720x480.refreshRate = 60;

        res1024x768.width = 1024;
        res1024x768.height = 768;
        res1024x768.refreshRate = 60;

        res1280x1024.width = 1280;
        res1280x1024.height = 1024;
        res1280x1024.refreshRate = 60;

        res1920x1080.width = 1920;
        res1920x1080.height = 1080;
        res1920x1080.refreshRate = 60;
    }

    /// <summary>
    /// Replaces BaseMenu's firstButton choice without calling the base. Matching is on width alone,
    /// e.g. a 1280-wide screen selects the 1280x1024 button whatever its height; any width other
    /// than the four logs an error and selects nothing.
    /// </summary>
    protected override void OnSelectButton()
    {
        switch (Screen.width)
        {
            case 720:
                {
                    butt720x480.Select();
                    break;
                }
            case 1024:
                {
                    butt1024x768.Select();
                    break;
                }
            case 1280:
                {
                    butt1280x1024.Select();
                    break;
                }
            case 1920:
                {
                    butt1920x1080.Select();
                    break;
                }
            default:
                {
                    Debug.LogError("Set current resolution button to Select Failed!");
                    break;
                }
        }
    }
}
