/*
 * On every enable shows the animation panel and plays the "anim_LoadingScreenText" clip; without
 * an assigned Animation the panel still shows and an error is logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField] private Animation animator = default;
    [SerializeField] private GameObject animationpanel = default;

    #endregion

    private void OnEnable()
    {

        animationpanel.SetActive(true);
        if (!animator)
        {
            Debug.LogError("Loading Screen Can't Find Animator!");
            return;
        }
        animator.Play("anim_LoadingScreenText");
        

    }


}
