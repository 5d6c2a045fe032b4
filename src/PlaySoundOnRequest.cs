/*
 * Plays UI sounds through the AudioSource on the same object: the hover and press clips once each,
 * and a looping volume example that runs until OnStopChangeVolume. All three share one source, so
 * each request replaces whatever clip was playing.
 */
using UnityEngine;

public class PlaySoundOnRequest : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField] private AudioClip m_ButtonHoverSound = default;
    [SerializeField] private AudioClip m_ButtonDownSound = default;
    [SerializeField] private AudioClip m_GeneralVolumeExample = default;
    #endregion

    #region Private NonSerialized Fields
    private AudioSource m_Player = default;
    #endregion

    #region Public Methods
    public void OnButtonHover()
	{
        m_Player.clip = m_ButtonHoverSound;
        m_Player.loop = false;
        m_Player.Play();
		
	}
    public void OnButtonPress()
	{
        m_Player.clip = m_ButtonDownSound;
        m_Player.loop = false;
        m_Player.Play();

    }

    public void OnChangeVolume()
	{
        m_Player.clip = m_GeneralVolumeExample;
        // Loops so the sample keeps sounding while the volume is being changed; OnStopChangeVolume
        // must be called to end it.
        m_Player.loop = true;
        m_Player.Play();
	}
    public void OnStopChangeVolume()
	{
        m_Player.loop = false;
        m_Player.Stop();
	}
    #endregion

    #region Main Methods
    private void Awake()
    {
        // Only the hover and press clips are checked here.
        if (!m_ButtonHoverSound) { Debug.LogError("No UI Button Hover Sound Found!"); }
        if (!m_ButtonDownSound) { Debug.LogError("No UI Button Down Sound Found!"); }

        m_Player = gameObject.GetComponent<AudioSource>();

        if (!m_Player) { Debug.LogError("No UI AudioSource Component Found!"); }


    }
    #endregion
}
