/*
 * Extends character data with a repair rate and a special meter, and reports HP and special as
 * fractions through events that Start connects to the slider handlers on the objects named HP and
 * Special.
 */
using UnityEngine;

public class PlayerData : CharacterData
{
    public float repairRate;
    public float maxSpecial;
    public float currentSpecial;

    public float specialRegenRate;
    public event UpdateSlider UpdateHP;
    public event UpdateSlider UpdateSpecial;
   
    protected override void Start()
    {
        base.Start();
        currentSpecial = 0;
        UpdateHP += GameObject.Find("HP").GetComponent<SliderHandler>().UpdateValue;
        UpdateSpecial += GameObject.Find("Special").GetComponent<SliderHandler>().UpdateValue;
    }

    public override void ChangeHPValue(float value)
    {
        base.ChangeHPValue(value);
        UpdateHP?.Invoke(currentHp / maxHp);
    }

    public void ChangeSpecialValue(float value)
    {
        // The value is not clamped; for example, 40 plus 10 with a max of 100 sends 0.5.
        currentSpecial += value;
        UpdateSpecial?.Invoke(currentSpecial / maxSpecial);
    }

    public delegate void UpdateSlider(float value);
}
