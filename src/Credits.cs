/*
 * Closes the application on the Return key, a left click, or after four seconds of unscaled time,
 * whichever comes first; unscaled time keeps counting while the time scale is 0.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    #region Private NonSerialized Fields
    float currentTimePassed = 0;
    float durationOfCredits = 4f;
    #endregion



    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0) || currentTimePassed >= durationOfCredits)
		{
            FinalQuit();
        }
        currentTimePassed += Time.unscaledDeltaTime;


    }

    private void FinalQuit()
    {
        Application.Quit();
    }
}
