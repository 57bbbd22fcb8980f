/*
 * Drives a brawler character: it moves the sprite while tracking a separate ground position for
 * jumps, keeps that ground position inside the map borders, and runs the hurt, knockback, stun,
 * knock-out and repair cycle. TakeDamage lowers HP through the CharacterData component on the same
 * object and starts a pushback, which Update plays out through Movement. When CharacterData
 * reports zero HP it calls Death, and enough repair gathered while knocked out leads to Repair,
 * which turns the character good. LateUpdate runs after movement to set draw order, facing, stun
 * animation and the shadow's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    public bool evil = true;
    /// <summary>
    /// True between Death and recovery; it blocks further damage and is the only state in which
    /// BeRepaired counts.
    /// </summary>
    public bool deadStunned;
    private SpriteRenderer renderer;


    protected CharacterData characterData;
    protected Animator anim;
    public GameObject shadowSprite;
    public GameObject heartParticles;
    public GameObject starParticles;


    #region Attack Related Vars
    public GameObject attackPoint;
    public float topMapBorderY;
    public float virtualY;
    public float attackDistance;
    public float attackRange;
    public float attackDelay;
    public float bottomMapBorderY = -5.0f;
    #endregion

    protected bool defaultSpriteFlip;
    /// <summary>
    /// Horizontal facing, kept at -1 or 1 by Movement; a zero input leaves the last facing in
    /// place.
    /// </summary>
    protected int faceDir = -1;
    public float maxNegativeX = -9.0f;
    /// <summary>
    /// Static, so every character shares one right border; a larger value leaves the right edge
    /// effectively open.
    /// </summary>
    public static float maxPositiveX = 10000.0f;


    #region PushBack vars
    const float pushbackForce = 1.5f;
    const float pushbackFalloff = 0.6f;
    public float currentPushback = 0;
    #endregion

    #region Stunned vars
    const float stunTime = 0.5f;
    public float currentStun = 0;
    public bool blockStunRecovery = false;
    #endregion


    public LayerMask enemyMask;
    /// <summary>
    /// Where the character stands on the floor; it differs from transform.position only while
    /// jumping, and the shadow and map borders use it.
    /// </summary>
    public Vector2 groundPosition { get; protected set;}
    public Vector2 movementSpeed;
    public PlayerState state;
    public delegate void EventHandler();
    public event EventHandler OnRepair;

    public enum PlayerState
    {
        normal,jumping,attacking,jumpattacking
    }

    protected virtual void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        characterData = GetComponent<CharacterData>();
        anim = GetComponent<Animator>();
        attackPoint = transform.GetChild(0).gameObject;
        defaultSpriteFlip = renderer.flipX;

        // currentStun starts at 0, which passes this test, so a character begins in the stunned
        // animation with star particles showing.
        if (currentStun >= 0)
        {
            anim.SetTrigger("StunnedTrigger");
            starParticles.SetActive(true);
        }
    }

    protected virtual void Update()
    {
        // Recovery from a knock-out: once the stun has run out, the stun flag is cleared and HP
        // returns to full.
        if (deadStunned && currentStun <= 0)
        {
            deadStunned = false;
            anim.SetBool("Stunned", false);
            characterData.ResetHP();
        }

        if (characterData.currentRepair > 0)
        {
            // Counts repair down by the frame time and stops at zero instead of going negative.
            characterData.currentRepair = characterData.currentRepair - Time.deltaTime < 0 ? 0 : characterData.currentRepair - Time.deltaTime;
        }
   
        if (Mathf.Abs(currentPushback) > 3 )
        {
            currentPushback = 0;
            return;
        } else if (Mathf.Abs(currentPushback) > 0)
        {
            Movement(new Vector2(currentPushback, 0));
            // Example: TakeDamage with faceDir -1 and multiplier 1.2 gives 1.8; Movement truncates
            // 1.8 to 1, so faceDir becomes 1 and 0.6 per second is taken off. After about one
            // second the value drops below 1.2 and is cleared.
            currentPushback -= faceDir * pushbackFalloff * Time.deltaTime;
            if (Mathf.Abs(currentPushback) < 1.2f)
            {
                currentPushback = 0;
            }
        }
    }

    private void LateUpdate()
    {
        // Lower characters draw in front: y = 1.23 gives order -123, which is above y = 2.0 at
        // -200.
        renderer.sortingOrder = Mathf.RoundToInt(transform.position.y * 100) * -1;
        if (faceDir == 1) {
            // Facing right mirrors the whole object, including its child attack point.
            transform.localScale = new Vector3(-1, 1, 1);
        } else {
            transform.localScale = new Vector3(1, 1, 1);
        }

        // A negative currentStun means not stunned; Repair sets -100 to stay out of the stunned
        // animation.
        if (currentStun >= 0)
        {
            anim.SetBool("Stunned", true);
        } else
        {
            anim.SetBool("Stunned", false);
            starParticles.SetActive(false);
        }
        shadowSprite.transform.SetPositionAndRotation(groundPosition, Quaternion.identity);
    }

    protected virtual void Movement(Vector2 direction)
    {
        anim.SetFloat("Move", direction.magnitude);
        // The cast truncates, so an x input of 0.5 counts as 0 and keeps the previous facing.
        faceDir = ((int)direction.x == 0) ? faceDir : (int)direction.x;
        transform.SetPositionAndRotation((Vector2)transform.position + (direction * movementSpeed) * Time.deltaTime, Quaternion.identity);

        // While jumping, only horizontal and depth input move the ground point, so the sprite can
        // rise above it; otherwise the ground point follows the sprite.
        if (state == PlayerState.jumping)
        {
            groundPosition += (direction * movementSpeed) * Time.deltaTime;
        } else
        {
            groundPosition = transform.position;
        }

        // Example: with a border at -5 and ground y at -5.2, the difference is 0.2, the ground
        // point is set to -5 and the sprite is raised 0.2, so a jump keeps its height.
        if (groundPosition.y < bottomMapBorderY)
        {
            float differenceY = bottomMapBorderY - groundPosition.y;
            groundPosition = new Vector2(groundPosition.x, bottomMapBorderY);
            transform.SetPositionAndRotation(new Vector3(transform.position.x, transform.position.y + differenceY, transform.position.z + differenceY), Quaternion.identity);
        }

        if (groundPosition.y > topMapBorderY)
        {
            float differenceY = topMapBorderY - groundPosition.y;
            groundPosition = new Vector2(groundPosition.x, topMapBorderY);
            transform.SetPositionAndRotation(new Vector3(transform.position.x, transform.position.y + differenceY, transform.position.z + differenceY), Quaternion.identity);
        }

        // The side borders use the same shift-back as the vertical ones, but only along x.
        if (groundPosition.x < maxNegativeX)
        {
            float differenceX = maxNegativeX - groundPosition.x;
            groundPosition = new Vector2(maxNegativeX, groundPosition.y);
            transform.SetPositionAndRotation(new Vector3(transform.position.x + differenceX, transform.position.y, transform.position.z), Quaternion.identity);
        }

        if (groundPosition.x > maxPositiveX)
        {
            float differenceX = maxPositiveX - groundPosition.x;
            groundPosition = new Vector2(maxPositiveX, groundPosition.y);
            transform.SetPositionAndRotation(new Vector3(transform.position.x + differenceX, transform.position.y, transform.position.z), Quaternion.identity);
        }
    }

    public void TakeDamage(float damage)
    {
        // Damage is ignored while knocked out, so HP cannot fall further and Death is not
        // triggered again.
        if (!deadStunned) {
            currentStun = stunTime;
            anim.SetTrigger("Damaged");
            characterData.ChangeHPValue(-1.0f * damage);
            float multiplier = Random.Range(1.0f, 1.4f);
            // The push points against the current facing and is 1.5 to 2.1 units per second in
            // size.
            currentPushback = pushbackForce * multiplier * faceDir  * -1.0f;
        }
       
    }


    public void BeRepaired(float value)
    {
        // Repair is accepted only while knocked out; the null-conditional skips it when no
        // CharacterData component was found.
        if (deadStunned)
        {
            characterData?.ChangeRepairValue(value);
        }
    }

	public void Hitbox()
    {
        // Hits every collider on the enemy layers within attackDistance of the attack point.
        Collider2D[] cs = Physics2D.OverlapCircleAll(attackPoint.transform.position, attackDistance, enemyMask);
        foreach (Collider2D c  in cs)
        {
            Character other = c.GetComponent<Character>();
            // A target counts as hit only while its virtualY is below half of attackDistance.
            if (other.virtualY < attackDistance/2)
            {
                other.TakeDamage(characterData.attackDamage);
            }
            
        }
    }

    public virtual void Death()
    {
        deadStunned = true;
        // Five seconds of stun keep the knocked-out state long enough for repair to build up.
        currentStun = 5.0f;
        anim.SetTrigger("StunnedTrigger");
        anim.SetBool("Dead", true);
        Debug.Log("You died");
    }

    public void Repair()
    {
        Debug.Log("Repaired!");
        // Moves the object to layer 11 and stops it being evil, so it drops out of the targets
        // that count as enemies.
        gameObject.layer = 11;
        AudioManager.Instance.Play(2);
        deadStunned = false;
        evil = false;
        currentStun = -100;
        movementSpeed.x = 3.0f;
        blockStunRecovery = true;
        anim.SetBool("Good", true);
        anim.SetTrigger("Happy");
        heartParticles.SetActive(true);
        // Subscribers learn of the repair after all of the state above has been set.
        OnRepair?.Invoke();
    }

    void OnDrawGizmosSelected()
    {
       Gizmos.DrawWireSphere(attackPoint.transform.position, attackDistance);
    }

    IEnumerator Smol(float seconds, float scale)
    {
        float timeLeft = seconds;
        Vector3 startScale = this.transform.localScale;
        while (timeLeft > 0.0f)
        {
            float value = Mathf.Lerp(scale, startScale.x, timeLeft / seconds);
            transform.localScale = new Vector3(value,value,value);
            timeLeft -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = new Vector3(scale, scale, scale);
    }


    public void PlayToasterSound()
    {
        AudioManager.Instance.Play(15);
    }

    public void PlayVacuumSound()
    {
        AudioManager.Instance.Play(13);
    }


    public void PlayWrenchSound()
    {
        // The integer form of Random.Range leaves out its upper bound, so this picks one of
        // indices 4 to 8.
        int index = Random.Range(4, 9);
        AudioManager.Instance.Play(index);
    }

    public void PlayTornadoSound()
    {
        AudioManager.Instance.Play(16);
    }
}
