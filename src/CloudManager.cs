/*
 * Fades the attached sprite in or out to follow the public cloud flag, one ChangeAlpha coroutine
 * at a time. The smoking and vanish flags mark which fade is running so Update does not restart it
 * every frame, and any running fade is stopped before a new one starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudManager : MonoBehaviour
{
    private SpriteRenderer renderer;
    public bool cloud;
    public bool vanish;
    public bool smoking;
    public Coroutine coroutine;

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Fading in always restarts from alpha 0, even after a partial fade-out.
        if (cloud == true && renderer.color.a < 1 && smoking == false)
        {
            vanish = false;
            smoking = true;

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = StartCoroutine(ChangeAlpha(0f, 1f));
        }
        else if (cloud == false && renderer.color.a != 0 && vanish == false)
        {
            vanish = true;
            smoking = false;

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            // Fading out starts from the current alpha, so an interrupted fade-in fades smoothly.
            coroutine = StartCoroutine(ChangeAlpha(renderer.color.a, 0f));
        }

    }

    private IEnumerator ChangeAlpha(float start, float end)
    {
        int sign = 0;

        // 시작이 끝보다 작으면 증가
        if (start < end)
        {
            sign = 1;
        }
        
        // 시작이 끝보다 크면 감소
        else
        {
            sign = -1;
        }

        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, start);

        // Multiplying by sign lets one loop serve both directions; at 0.05 per frame, 0 to 1 takes
        // about 20 frames.
        while (sign * renderer.color.a < sign * end)
        {
            renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a + sign * 0.05f);

            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact target, since the last step can overshoot.
        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, end);

        if (sign == 1)
        {
            smoking = false;
        }
        else
        {
            vanish = false;
        }
    }
}
