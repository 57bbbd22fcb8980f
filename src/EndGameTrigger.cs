/*
 * The first time a Player-tagged object touches it, this trigger takes away player control, runs
 * the player's forced walk for five seconds and asks the EndMenuScript object to show the end
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGameTrigger : MonoBehaviour
{
    protected bool wait = false;
    public bool triggered = false;
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!triggered)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                PlayerController player = collision.gameObject.GetComponent<PlayerController>();
                
                player.control = false;
                triggered = true;
                StartCoroutine(player.ForceMoveForXSeconds(5.0f));
                GameObject.Find("EndMenuScript").GetComponent<EndMenuScript>().EndGameScreen();
            }
        }
    }
}
