/*
 * Holds a character's HP, attack damage and repair progress, and on Start ties its death and
 * repair events to the Character component on the same object.
 */
using UnityEngine;

public class CharacterData : MonoBehaviour
{
    public float maxHp;
    public float currentHp;
    public float attackDamage;

    public float maxRepair;
    public float currentRepair;

    public bool repaired;

    public delegate void Death();
    public event Death NotifyWhenDead;
    public event Death NotifyWhenRepaired;

    protected virtual void Start()
    {
        currentRepair = 0;
        currentHp = maxHp;
        NotifyWhenDead += GetComponent<Character>().Death;
        NotifyWhenRepaired += GetComponent<Character>().Repair;
    }

    public virtual void ChangeHPValue(float value)
    {
        currentHp += value;
        if (currentHp <= 0)
        {
            // Fires on every change that leaves HP at zero or less; Character avoids repeats by
            // ignoring damage while knocked out.
            NotifyWhenDead();
        }
    }

    public virtual void ResetHP()
    {
        currentHp = maxHp;
    }

    public virtual void ChangeRepairValue(float value)
    {
        currentRepair += value;
        // The repaired flag makes this fire only once, even when later repair pushes the value
        // higher.
        if (currentRepair >= maxRepair && !repaired) {
            NotifyWhenRepaired();
            repaired = true;
        }
    }

    
}
