/*
 * Shows the death or end screen, hides the game UI, reveals a button, and fades the chosen screen
 * in through a coroutine. The object survives scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndMenuScript : MonoBehaviour
{

    public GameObject HideUI;
    public GameObject ShowButton;
    public GameObject deadScreen;
    public GameObject endScreen;
    /// <summary>
    /// Set while a fade runs, so a second request shows its screen at once without starting another
    /// fade.
    /// </summary>
    private bool change = false;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void DeadScreen()
    {
        HideUI.SetActive(false);
        ShowButton.SetActive(true);
        deadScreen.SetActive(true);
        SpriteRenderer renderer = deadScreen.GetComponent<SpriteRenderer>();
        if (!change)
        {
            StartCoroutine(ChangeAlpha(0.0f, 1.0f, renderer));
        }
    }

    public void EndGameScreen()
    {
        HideUI.SetActive(false);
        ShowButton.SetActive(true);
        endScreen.SetActive(true);
        SpriteRenderer renderer = endScreen.GetComponent<SpriteRenderer>();
        if (!change)
        {
            StartCoroutine(ChangeAlpha(0.0f, 1.0f, renderer));
        }
    }

    IEnumerator ChangeAlpha(float start, float end, SpriteRenderer renderer)
    {
        change = true;
        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, start);
        // Adds 0.05 of alpha each frame until it goes past end, so a fade from 0 to 1 takes about
        // 21 frames; the line after the loop sets alpha exactly to end.
        while(renderer.color.a <= end)
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a + 0.05f);
            yield return new WaitForEndOfFrame();
        }
        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, end);
        change = false;
       

    }

    
}
