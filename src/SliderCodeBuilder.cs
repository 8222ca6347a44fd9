/*
 * Clamps a UI slider's value to min and max on every physics step, where -1 means no bound on that
 * side.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SliderCodeBuilder : MonoBehaviour
{
    public Slider slider;
    public float min = -1;
    public float max = -1;
    private void FixedUpdate()
    {
        float val = slider.value;
        // With min 2 and max -1, a value of 0 becomes 2 and a value of 9 stays 9.
        if (min != -1)
        {
            if (val < min)
            {
                val = min;
            }
        }
        if (max != -1)
        {
            if (val > max)
            {
                val = max;
            }
        }
        slider.value = val;
    }
}
