/*
 * Counts completed cycles of the loading animation. On the third, it resets the count, hides this
 * panel and starts the game scenes through SceneLoadUnload.
 */
using UnityEngine;

public class LoadingPanelEventScript : MonoBehaviour
{
	[SerializeField] private SceneLoadUnload sceneLoader = default;
    [SerializeField] private int currentNumOfLoops = default;
    private int MaxNumOfLoops = 3;

    private void LoadingAnimCycleCompleted()
	{
        Debug.Log("Anim Cycles completed");
        currentNumOfLoops++;

		// Starting from a count of 0, the first and second calls only count; the third loads.
		if (currentNumOfLoops >= MaxNumOfLoops)
		{
            LoadScene();
		}
	}
	private void LoadScene()
	{
        currentNumOfLoops = 0;
        gameObject.SetActive(false);
        sceneLoader.ChooseSceneToLoad(Scenes.FirstGameScene, SceneLoadUnload.currentModule);
	}
}
