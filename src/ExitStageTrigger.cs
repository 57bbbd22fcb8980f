/*
 * When a Player-tagged object first touches it, this trigger takes away player control, runs the
 * player's forced walk for five seconds and then loads the next scene in build order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitStageTrigger : MonoBehaviour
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
                Wait();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Set by WaitReal after its delay; the load is asked for on every frame from then until
        // the scene changes.
        if (wait)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }
    

    void Wait()
    {
        StartCoroutine(WaitReal(5.0f));
    }
    

    IEnumerator WaitReal(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        wait = true;
    }
}
