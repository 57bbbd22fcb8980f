using UnityEngine;

public class SortingScript : MonoBehaviour
{
    private SpriteRenderer renderer;
    public int offset;
    // Start is called before the first frame update
    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Objects lower on screen get a higher order and draw in front; offset moves this sprite
        // within its row.
        renderer.sortingOrder = Mathf.RoundToInt(transform.position.y * 100)*-1 + offset;
    }
}
