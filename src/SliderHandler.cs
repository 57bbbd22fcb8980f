/*
 * Copies each value received through UpdateValue onto the Slider of the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderHandler : MonoBehaviour
{
    private Slider slider;
    
    void Start()
    {
        slider = GetComponent<Slider>();
    }

    public void UpdateValue(float value)
    {
        slider.value = value;
    }
}
