using UnityEngine;

/// <summary>
/// Moves the background by a fraction of the camera's x; with parallaxEffect 0.5 and camera at x
/// 10, it sits at startPos + 5.
/// </summary>
public class Parallax : MonoBehaviour
{
    private float length;
    private float startPos;
    public GameObject camera;
    public float parallaxEffect;
    
    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    // Update is called once per frame
    void Update()
    {
        float dist = camera.transform.position.x * parallaxEffect;

        transform.position = new Vector3(startPos + dist, transform.position.y);
    }    
}
