using UnityEngine;

/// <summary>
/// Moves a fixed amount each frame in its direction and, on touching a Player-tagged object, deals
/// 10 damage, sets a one-second stun and destroys itself.
/// </summary>
public class Projectile : MonoBehaviour
{
    public Vector2 direction;
    public float speed;

    // Update is called once per frame

    void Update()
    {
        transform.SetPositionAndRotation(transform.position + (Vector3)direction * speed, Quaternion.identity);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Character c = collision.gameObject.GetComponent<Character>();
            c.TakeDamage(10.0f);
            // Set after TakeDamage, so it replaces that method's shorter stun.
            c.currentStun = 1.0f;
            Destroy(gameObject);
        }
    }

}
