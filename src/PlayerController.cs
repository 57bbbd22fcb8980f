/*
 * Drives the player from keyboard input each frame: movement, a hand-simulated jump, repairing
 * nearby stunned characters, a short attack and an ultimate paid for with the special meter.
 * Update reads input only while the player is unstunned, controllable and alive, yet still runs
 * every action method, so a jump in progress keeps falling and the repair cloud switches off. The
 * inherited stun counter doubles as an action lockout: Attack and Ultimate set it, which blocks
 * input until it drops below zero. LateUpdate then sets draw order, facing and shadow from the
 * frame's final position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : Character
{
    protected PlayerData data;
    private SpriteRenderer renderer;
    public bool control = true;
    public float jumpForce;
    private float currentJumpForce;
    public float gravity;
    public bool dead = false;
    public LayerMask repairMask;
    public Transform ultPoint;
    public float ultRange;
    public CloudManager cloud;
    public bool isRepairing = true;

    protected override void Awake()
    {
        base.Awake();
        data = GetComponent<PlayerData>();
        renderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        Vector2 movDir = Vector2.zero;
        bool jumped = false;
        bool repair = false;
        bool attack = false;
        bool ultimate = false;
        
        // Input is read only when all three conditions hold; otherwise every input stays false and
        // the stun timer counts down instead.
        if (currentStun < 0 && control && !dead)
        {
            movDir = new Vector2(Input.GetAxisRaw("KeyboardHorizontal"), Input.GetAxisRaw("KeyboardVertical"));
            jumped = Input.GetKeyDown(KeyCode.J);
            repair = Input.GetKey(KeyCode.K);

            attack = Input.GetKey(KeyCode.L);

            ultimate = Input.GetKey(KeyCode.I);
        }
        else currentStun -= Time.deltaTime;

        Movement(movDir);
        Repair(repair);
        Jump(jumped);
        Attack(attack, faceDir);
        Ultimate(ultimate);

        // Adds regen rate times frame time until the meter is full; at or above max it passes 0,
        // which still refreshes the slider.
        data.ChangeSpecialValue(data.currentSpecial >= data.maxSpecial
            ? 0 : data.specialRegenRate * Time.deltaTime);
    }

    private void Jump(bool jumped)
    {
        // While airborne, the upward speed loses gravity times frame time every frame, so the
        // height rises and then falls like a parabola.
        if (state == PlayerState.jumping)
        {
            currentJumpForce -= gravity * Time.deltaTime;
            transform.SetPositionAndRotation(new Vector3(transform.position.x,
                transform.position.y + currentJumpForce * Time.deltaTime, transform.position.z), Quaternion.identity);
        }
        else if (jumped)
        {
            anim.SetTrigger("Jump");
            anim.SetBool("Ground", false);
            currentJumpForce = jumpForce;
            transform.SetPositionAndRotation(new Vector3(transform.position.x,
                transform.position.y + currentJumpForce * Time.deltaTime, transform.position.z), Quaternion.identity);
            state = PlayerState.jumping;
        }
        // Height above the ground builds up here for LateUpdate's sorting; after landing the force
        // is zero, so nothing is added.
        virtualY += currentJumpForce * Time.deltaTime;
        anim.SetFloat("JumpVelocity", currentJumpForce);
        // Landing is detected once y reaches the ground y, which resets the state, the speed and
        // the height.
        if (transform.position.y <= groundPosition.y)
        {
            state = PlayerState.normal;
            anim.SetBool("Ground", true);
            currentJumpForce = 0;
            virtualY = 0;
        }
    }

    private void LateUpdate()
    {
        // Height is subtracted so a jump does not change draw order. Example: y 2.5 and virtualY
        // 0.5 give round(250 - 50) = 200, so the order is -200; lower objects get a higher order
        // and draw in front.
        renderer.sortingOrder = Mathf.RoundToInt(transform.position.y * 100 - virtualY * 100) * -1;
        if (faceDir == 1) transform.localScale = new Vector3(-1, 1, 1);
        else transform.localScale = new Vector3(1, 1, 1);
        if (currentStun >= 0) anim.SetBool("Stunned", true);
        else
        {
            anim.SetBool("Stunned", false);
            starParticles.SetActive(false);
        }

        shadowSprite.transform.SetPositionAndRotation(groundPosition, Quaternion.identity);
    }

    public override void Death()
    {
        base.Death();
        dead = true;
        GameObject.Find("EndMenuScript").GetComponent<EndMenuScript>().DeadScreen();
    }

    public void Repair(bool repair)
    {
        if (repair)
        {
            // The cloud is cleared first and set again only if an overlapping character with
            // positive stun was actually repaired this frame.
            cloud.cloud = false;
            Collider2D[] toasters = Physics2D.OverlapCircleAll(transform.position, 1, repairMask.value);
            foreach (Collider2D toaster in toasters)
            {
                Character character = toaster.GetComponent<Character>();
                if (character != null)
                {
                    if (character.currentStun > 0)
                    {
                        character.BeRepaired(data.repairRate * Time.deltaTime);
                        cloud.cloud = repair;
                    }
                }
            }
        }
        else cloud.cloud = repair;
    }

    public IEnumerator ForceMoveForXSeconds(float seconds)
    {
        float time = 0;
        while (time < seconds)
        {
            Movement(Vector2.right);
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void Attack(bool attack, int direction)
    {
        if(attack)
        {
            anim.SetTrigger("Attack");
            currentStun = 0.5f;
        }
    }
    
    public void Ultimate(bool attack)
    {
        if(attack && data.currentSpecial >= data.maxSpecial)
        {
            // Needs a full meter and empties it by subtracting the whole current value.
            data.ChangeSpecialValue(-data.currentSpecial);
            anim.SetTrigger("Ultimate");
            currentStun = 1;
        }
    }

    public void HitboxUltimate()
    {
        Collider2D[] toasters = Physics2D.OverlapCircleAll(ultPoint.position, ultRange, enemyMask.value);
        foreach (Collider2D toaster in toasters)
        {
            Character character = toaster.GetComponent<Character>();
            // Only targets whose height is below half the ultimate range take the doubled damage.
            if ((character.virtualY) < ultRange / 2)
            {
                character.TakeDamage(data.attackDamage * 2);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(ultPoint.position, ultRange);
    }
}
