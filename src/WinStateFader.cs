/*
 * Once TriggerWinState is called, fades the first child's Image from transparent to opaque over
 * sec_to_fade seconds, then asks the SceneLoadUnload object to load the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinStateFader : MonoBehaviour
{
    Image img;
    bool is_fading_out = false;

    float sec_fading = 0.0f;
    public float sec_to_fade = 10.0f;

    public void TriggerWinState()
    {
        is_fading_out = true;
    }

    void Start()
    {
        img = transform.GetChild(0).GetComponent<Image>();
        img.gameObject.SetActive(false);
    }

    void Update()
    {
        if(is_fading_out)
        {
            img.gameObject.SetActive(true);

            sec_fading += Time.deltaTime;

            // Alpha is elapsed time over duration, so 5 s into a 10 s fade gives 0.5.
            float new_a = sec_fading / sec_to_fade;

            Color new_col = img.color;
            new_col.a = new_a;
            img.color = new_col;

            // Past full opacity the main menu loads once; clearing the flag stops a repeat.
            if(new_a > 1.0f)
            {
                // The loader is looked up by object name when the fade completes, so an object
                // with exactly that name must exist then.
                SceneLoadUnload ls = GameObject.Find("SceneLoadUnload").GetComponent<SceneLoadUnload>();

                ls.ChooseSceneToLoad(Scenes.MainMenu, CurrentModule.GameModule);
                ls.MenuSwitcher(Menus.Main);
                is_fading_out = false;
            }

        }
    }
}
