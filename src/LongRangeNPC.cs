/*
 * A ranged enemy that walks into line with its target and spawns a projectile along its facing.
 */
using UnityEngine;

public class LongRangeNPC : ToasterNPC
{
    [SerializeField]
    public GameObject projectile;

    protected override bool WalkTowardsTarget(float distance)
    {
        Vector2 direction = Vector2.zero;
        // Moves up or down until it is within 0.01 of the target's ground height.
        if (Mathf.Abs(target.groundPosition.y - transform.position.y) > 0.01)
        {
            if (target.groundPosition.y > transform.position.y)
            {
                direction.y = 1;
            }
            else
            {
                direction.y -= 1;
            }
        }

        // Example: with a distance of 4, a target 1.5 units to the side is inside 2, so no
        // horizontal step is taken.
        if (Mathf.Abs(target.groundPosition.x - transform.position.x) > distance/2)
        {
            if (target.groundPosition.x > transform.position.x)
            {
                direction.x = 1;
            }
            else
            {
                direction.x = -1;
            }
        }

        // False means no move was needed, which tells the caller the NPC is in range.
        if (direction == Vector2.zero)
        {
            return false;
        } else
        {
            Movement(direction);
            return true;
        }
    }

    public void SpawnProjectile()
    {
        // Spawned without a parent, so the projectile moves on its own after this enemy moves.
        GameObject go = Instantiate(projectile, transform.position, Quaternion.identity, null);
        Projectile projectileScript = go.GetComponent<Projectile>();
        projectileScript.direction = new Vector2(faceDir, 0);
        if (faceDir < 0)
        {
            // Turns the projectile to face left when the enemy faces left.
            projectileScript.transform.Rotate(new Vector3(0, 0, 1), 180);
        }
    }
}
