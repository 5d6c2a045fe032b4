/*
 * Owns the menu UI and scene loading. One instance, held in the static SceneLoader, shows one menu
 * at a time with a background chosen by the static currentModule, and loads or unloads scenes by
 * build index. The menu scripts call MenuSwitcher and ChooseSceneToLoad on it and read
 * currentModule to decide where Return and No lead. The pause signal toggles the pause menu and
 * time scale only while currentModule is GameModule. Loads subscribe OnSceneLoaded, which hides
 * the menu camera and, once build index 4 arrives, all menus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class SceneLoadUnload : MonoBehaviour
{
	#region Public NonSerialized Properties
	/// <summary>
	/// The first instance to run Awake; others destroy their GameObject.
	/// </summary>
	public static SceneLoadUnload SceneLoader;
	#endregion

	#region Private NonSerialized Fields
	private int m_CurrentSceneCount;
    private EventSystem m_EventSystem;
    #endregion
    #region Serialized Fields 
    [SerializeField] private GameObject m_PaintedMenubackground;
    [SerializeField] private GameObject m_TransluscentMenubackground;
    [SerializeField] private GameObject m_MainMenu;
    [SerializeField] private GameObject m_PauseMenu;
    [SerializeField] private GameObject m_SettingsMenu;
    [SerializeField] private GameObject m_ResolutionMenu;
    [SerializeField] private GameObject m_QuitMenu;
    [SerializeField] private GameObject m_LoadingScreen;
    #endregion
    #region Private Fields
    /// <summary>
    /// Tracks the pause toggle; reset to false when the game scenes load.
    /// </summary>
    private bool m_IsPaused;
    #endregion

    #region Public Fields
    public static CurrentModule currentModule;
    [SerializeField] private Camera m_MenuSceneCamera;
    #endregion

    private void OnPressPause()
	{
        Debug.Log("Pause Signal Received");
        Debug.Log("CurrentModule :" + currentModule);

        if (currentModule == CurrentModule.GameModule)
        {
            if (m_IsPaused)
            {
                Unpause();
            }
            else if (!m_IsPaused)
            {
                Pause();
            }
        }
	}

	/// <summary>
	/// The menu is switched before time stops; MenuSwitcher keeps the translucent background
	/// because currentModule is GameModule here.
	/// </summary>
	private void Pause()
    {
        Debug.Log("Pause Function Called");
        m_IsPaused = true;
        m_TransluscentMenubackground.SetActive(true);
        MenuSwitcher(Menus.Pause);
        // A zero time scale freezes Time.deltaTime, which pauses the switch animations.
        Time.timeScale = 0;
        
    }
    /// <summary>
    /// Public so the pause menu's Return button can resume; NoMenus hides every menu and both
    /// backgrounds.
    /// </summary>
    public void Unpause()
    {
        Debug.Log("UnPause Function Called");
        m_IsPaused = false;
        m_TransluscentMenubackground.SetActive(false);
        MenuSwitcher(Menus.NoMenus);
        Time.timeScale = 1;
        
    }
    public void MenuSwitcher(Menus menuIndex)
    {

        // Clearing the selection first lets the newly enabled menu's BaseMenu.OnEnable select its
        // own first button.
        EventSystem.current.SetSelectedGameObject(null);

        m_PauseMenu.SetActive(false);
        m_SettingsMenu.SetActive(false);
        m_ResolutionMenu.SetActive(false);
        m_QuitMenu.SetActive(false);
        m_MainMenu.SetActive(false);
        m_LoadingScreen.SetActive(false);
        // Everything starts hidden with the cursor off; the case below re-enables the one menu
        // and, for interactive menus, the cursor.
        Cursor.visible = false;

        // Uses currentModule as it stands on entry; the Main case below sets MenuModule only after
        // the background is chosen.
        switch (currentModule)
        {
            case CurrentModule.MenuModule:
            {
                m_PaintedMenubackground.SetActive(true);
                m_TransluscentMenubackground.SetActive(false);
            }
            break;
            case CurrentModule.GameModule:
                {
                    m_TransluscentMenubackground.SetActive(true);
                    m_PaintedMenubackground.SetActive(false);
                }
                break;
            default:
                {
                    Debug.LogError("Menu Background Error!!!");
                }
                break;
        }

        switch (menuIndex)
        {
            case Menus.Main:
                {
                    Cursor.visible = true;
                    m_MainMenu.SetActive(true);
                    currentModule = CurrentModule.MenuModule;
                    break;
                }
            case Menus.Settings:
                {
                    Cursor.visible = true;
                    m_SettingsMenu.SetActive(true);
                    break;
                }
            case Menus.Resolution:
                {
                    Cursor.visible = true;
                    m_ResolutionMenu.SetActive(true);
                    break;
                }
            case Menus.Quit:
                {
                    Cursor.visible = true;
                    m_QuitMenu.SetActive(true);
                    break;
                }
            case Menus.Pause:
                {
                    Debug.Log("Pause Screen Switch Called");

                    Cursor.visible = true;
                    m_PauseMenu.SetActive(true);
                    break;
                }
            case Menus.Loading:
                {
                    Cursor.visible = false;
                    m_LoadingScreen.SetActive(true);
                    break;
                }
            // Also hides both backgrounds, leaving only the game view; the menu deactivations
            // repeat the reset above.
            case Menus.NoMenus:
                {
                    Cursor.visible = false;
                    m_PauseMenu.SetActive(false);
                    m_SettingsMenu.SetActive(false);
                    m_ResolutionMenu.SetActive(false);
                    m_QuitMenu.SetActive(false);
                    m_MainMenu.SetActive(false);
                    m_LoadingScreen.SetActive(false);

                    m_PaintedMenubackground.SetActive(false);
                    m_TransluscentMenubackground.SetActive(false);

                    break;
                }
            default:
                {
                    Debug.LogError("Failed to switch to a Menu!!!");
                    break;
                }
        }
    }
    /// <summary>
    /// Picks the scene work for a Scenes value. Build indices 3 to 6 are the game set:
    /// FirstGameScene loads all four additively beside this scene, and MainMenu unloads them
    /// asynchronously and turns the menu camera back on. Credits and CockUpScreen use single-mode
    /// loads of build indices 1 and 2.
    /// </summary>
    public void ChooseSceneToLoad(Scenes sceneIndex, CurrentModule module)
    {
        switch (sceneIndex)
        {
            case Scenes.MainMenu:
                {
                    UnloadScene(3);
                    UnloadScene(4);
                    UnloadScene(5);
                    UnloadScene(6);
                    m_MenuSceneCamera.gameObject.SetActive(true);
                    currentModule = CurrentModule.MenuModule;
                    break;
                }
            case Scenes.CockUpScreen:
                {
                    LoadScene(2);
                    currentModule = CurrentModule.MenuModule;
                    break;
                }
            case Scenes.Credits:
                {
                    LoadScene(1);
                    break;
                }
            case Scenes.FirstGameScene:
                {
                    Debug.Log("Load Game Switch Called");
                    // Cleared so the first pause signal of the new game pauses rather than
                    // unpauses.
                    m_IsPaused = false;
                    LoadSceneAdditive(3);
                    LoadSceneAdditive(4);
                    LoadSceneAdditive(5);
                    LoadSceneAdditive(6);
                    // Set after the loads are requested; the scenes arrive in a later frame, so
                    // this already holds when OnSceneLoaded runs.
                    currentModule = CurrentModule.GameModule;

                    break;
                }
            default:
                Debug.LogError("No Scene Found TO Load");
                break;
        }
    }

    /// <summary>
    /// Subscribing after the load call still catches it, since SceneManager.LoadScene finishes in
    /// the following frame.
    /// </summary>
    private void LoadScene(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
        // Removed first, so one handler stays however many loads subscribe; OnDestroy drops it.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    public void LoadSceneAdditive(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex, LoadSceneMode.Additive);
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    /// <summary>
    /// Starts an asynchronous unload and does not wait for it.
    /// </summary>
    public void UnloadScene(int sceneIndex)
    {
        
        SceneManager.UnloadSceneAsync(sceneIndex);
    }
    /// <summary>
    /// Runs for each scene loaded after a subscription, whatever its mode. Any load turns the menu
    /// camera off; only build index 4 also clears the menus and backgrounds.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Scene Loaded!");
        m_MenuSceneCamera.gameObject.SetActive(false);

        if(scene.buildIndex == 4)
		{
            MenuSwitcher(Menus.NoMenus);
		}
    }
    #region Main Methods
    void Awake()
    {
        // The duplicate stops here; Destroy takes effect at the end of the frame.
        if (SceneLoader == null)
        {
            SceneLoader = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // Only the surviving instance subscribes, so a duplicate never adds a second pause
        // handler.
        PlayerInputSignalBox.StartListening("onPressPause", OnPressPause);

        m_EventSystem = GetComponent<EventSystem>();
        // Startup begins in the menu module with the main menu shown.
        currentModule = CurrentModule.MenuModule;
        MenuSwitcher(Menus.Main);
    }
	#endregion
}
