/*
 * Runs an opening tutorial step. The move hint shows until the player first leaves the egg's
 * trigger, which swaps the egg for its opened version and reveals the food and an eat-me hint.
 * Entering again hides that hint and marks eating as started. Once self_food is destroyed, the egg
 * destroys itself.
 */
using UnityEngine;

public class StartEgg : MonoBehaviour
{
    public GameObject player;
    public GameObject hint_move;
    public GameObject hint_eatme;
    public GameObject self_opened;
    public GameObject self_food;
    bool status_move_done = false;
    bool status_eat_started = false;
    bool status_eat_done = false;

    void show_go(GameObject go,bool do_show)
    {
        if (go != null)
            go.SetActive(do_show);
    }

    void hide_hint_move(bool do_show = false)
    {
        show_go(hint_move, do_show);
    }
    void show_hint_eatme(bool do_show = true)
    {
        show_go(hint_eatme, do_show);
    }

    void update_eatme_rotation()
    {
        if (status_move_done)
        {
            // Turns the eat-me hint toward the player every frame after the move step, so both
            // hint_eatme and player must be assigned.
            hint_eatme.transform.LookAt(player.transform, Vector3.up);
        }
    }

    void Start()
    {
        hide_hint_move(true);
        show_hint_eatme(false);

        show_go(self_food, false);
        show_go(self_opened, false);
    }

    void Update()
    {
        update_eatme_rotation();
        if (status_eat_started)
        {
            // Unity reports a destroyed object as null, so this branch runs once the food object
            // has been destroyed.
            if (self_food == null)
                Destroy(gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // After eating starts, leaving the trigger again no longer shows the food or the hint.
            if (! status_eat_started)
            {
                hide_hint_move(false);
                status_move_done = true;

                show_go(self_opened, true);
                gameObject.GetComponent<MeshRenderer>().enabled = false;

                show_hint_eatme(true);
                show_go(self_food, true);
            }

        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (status_move_done)
            {
                show_hint_eatme(false);
                status_eat_started = true; 
            }
        }
    }

}
