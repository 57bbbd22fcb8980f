using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    // Start is called before the first frame update
    public Transform target;
    public Vector2 offset;
    void Start()
    {
        // A zero offset means the start-time gap to the target is kept.
        if (offset == Vector2.zero)
        {
            offset = new Vector2(transform.position.x - target.position.x, transform.position.y - target.position.y);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Z comes from the target alone, since the offset is 2D.
        transform.SetPositionAndRotation(target.position + (Vector3)offset, Quaternion.identity);
    }
}
