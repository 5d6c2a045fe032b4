/*
 * Additively loads the scene whose build index is set in nextModuleInteger, using the
 * SceneLoadUnload component on the object named "SceneLoadUnload". Only the first trigger entry
 * loads; later entries do nothing.
 */
using UnityEngine;

public class LoadNextModuleTrigger : MonoBehaviour
{
    private SceneLoadUnload loader;
    [SerializeField] private int nextModuleInteger = default;
    private bool isTriggered;

    private void Awake()
    {
        loader = GameObject.Find("SceneLoadUnload").GetComponent<SceneLoadUnload>();

        if (loader == null) { Debug.LogError("SceneLoader Not Found by LoadTrigger!!!!"); }
        if (loader != null) { Debug.Log("loader = " + loader.name); }
    }

    private void OnTriggerEnter()
    {
        if (!isTriggered)
		{
            loader.LoadSceneAdditive(nextModuleInteger);
            isTriggered = true;
        }
    }
}
