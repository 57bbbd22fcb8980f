/*
 * When the Character on this object is repaired, swaps the speech bubble to a second sprite and,
 * five seconds later, destroys the bubble object and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialToster : MonoBehaviour
{
    public SpriteRenderer renderer;
    
    public Sprite secondBubble;

    private bool flag;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Character>().OnRepair += ChangeBubbleText;
    }

    public void ChangeBubbleText()
    {
        renderer.sprite = secondBubble;
        Wait();
    }

    void Update()
    {
        // The coroutine only sets the flag; the destruction happens here on the next frame.
        if (flag)
        {
            Destroy(renderer.gameObject);
            Destroy(this);
        }
    }

    void Wait()
    {
        StartCoroutine(WaitReal(5));
    }

    IEnumerator WaitReal(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        flag = true;
    }
}
