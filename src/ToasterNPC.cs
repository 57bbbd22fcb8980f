/*
 * Moves an NPC toward the object named Player every frame while the NPC is unstunned and the
 * player is alive. Evil NPCs attack once they are close, and the others only follow. Walking stops
 * separately on each axis inside a threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToasterNPC : Character
{
    protected PlayerController target;

    

    protected override void Update()
    {
        base.Update();
        target = FindPlayerTarget();
        if (currentStun < 0 && !target.dead)
        {
            if (evil)
            {
                // WalkTowardsTarget returns false once the NPC is within range on both axes; the
                // attack then resets stun to attackDelay, which pauses the NPC.
                if (!WalkTowardsTarget(attackRange))
                {
                    anim.SetTrigger("Attack");
                    currentStun = attackDelay;
                }
            }
            else WalkTowardsTarget(6);
            
        }
        else
        {
            if(!blockStunRecovery)
                currentStun -= Time.deltaTime;
        }
    }

    PlayerController FindPlayerTarget()
    {
        return GameObject.Find("Player").GetComponent<PlayerController>();
    }

    protected virtual bool WalkTowardsTarget(float distance)
    {
        Vector2 direction = Vector2.zero;
        if(Mathf.Abs(target.groundPosition.y - transform.position.y) > 0.2) //Don't move is the difference is too small
        {
            if (target.groundPosition.y > transform.position.y) //Move Up
                direction.y = 1;
            else //Move down
                direction.y -= 1;
        }

        // The horizontal stop distance is half the argument: with 6 and the target 2 units away,
        // there is no x move, since 2 is not above 3.
        if (Mathf.Abs(target.groundPosition.x - transform.position.x) > (distance/2)) //Don't move is the difference is too small
        {
            if (target.groundPosition.x > transform.position.x) //Move Right
                direction.x = 1;
            else //Move Left
                direction.x = -1;
        }

        if (direction == Vector2.zero) return false;
        Movement(direction);
        return true;
    }
    
    
}
