/*
 * Selects a menu's starting button so keyboard or gamepad navigation has a focus. It does this
 * once in Start, then again on every later enable, and subclasses can override which button is
 * chosen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseMenu : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField] private Button firstButton;
    #endregion
    #region Private NonSerialized Fields
    private bool _firstStart;
    #endregion
    #region Main Methods
    private void OnEnable()
    {
        // Skipped on the first enable, which runs before Start; Start makes that first selection.
        if (_firstStart)
        {
            OnSelectButton();
        }
    }
    private void Start()
    {
        OnSelectButton();
        _firstStart = true;
    }
    #endregion
    #region ClassSpecific methods
    protected virtual void OnSelectButton()
    {
        if (!firstButton)
        {
            Debug.LogError("Settings hasn't found FirstButton");
            return;
        }
        Debug.Log("Settings has found FirstButton");
        EventSystem.current.SetSelectedGameObject(firstButton.gameObject, null);
        firstButton.Select();
    }
    #endregion
}
