using UnityEngine;

public class HatSprite : MonoBehaviour
{
    // Start is called before the first frame update
    public Animator anim;
    protected bool defaultSpriteFlip;
    protected SpriteRenderer renderer;
    /// <summary>
    /// Last non-zero horizontal direction, truncated to an integer.
    /// </summary>
    private int faceDir;

    /// <summary>
    /// Fetches the renderer and animator in Start, so SetFloat and Flip depend on Start having run.
    /// </summary>
    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
        defaultSpriteFlip = renderer.flipX;
        anim = GetComponent<Animator>();
    }

    

    public void SetFloat(string name, float value)
    {
        anim.SetFloat(name, value);
    }



    void LateUpdate()
    {
       
    }

    public void Flip(Vector2 direction)
    {
        faceDir = ((int)direction.x == 0) ? faceDir : (int)direction.x;
        if (faceDir == 1)
        {
            // Flips relative to the sprite's initial flipX, so art drawn facing either way works.
            renderer.flipX = !defaultSpriteFlip;
        }
        else
        {
            renderer.flipX = defaultSpriteFlip;
        }
    }
}
