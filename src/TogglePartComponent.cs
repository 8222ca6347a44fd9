/*
 * Two-state toggle that shows onObject or offObject to match isOn. SetOn, SetOff and SetOnOrOff
 * change only the state and the visuals. SwitchToggle, the flip meant for user input, also
 * notifies the nearest IComponentCodeUI among its parents and can ask PropertiesCode to reset
 * layouts.
 */
using UnityEngine;

public class TogglePartComponent : MonoBehaviour
{
    public bool isOn;
    public GameObject onObject;
    public GameObject offObject;

    public bool resetLayouOnChange = false;

    public void SetValue()
    {
        if (isOn)
        {
            SetOn();
        }
        else
        {
            SetOff();
        }
    }
    public void SetOn()
    {
        isOn = true;
        onObject.SetActive(true);
        offObject.SetActive(false);
    }
    public void SetOff()
    {
        isOn = false;
        onObject.SetActive(false);
        offObject.SetActive(true);
    }
    public void SwitchToggle()
    {
        isOn = !isOn;

        if (isOn)
        {
            SetOn();
        }
        else
        {
            SetOff();
        }

        // The lookup starts at this object and walks up the parents, so the toggle reports to
        // whichever panel contains it. It does nothing if there is none.
        IComponentCodeUI relatedComponent = gameObject.GetComponentInParent<IComponentCodeUI>();
        if (relatedComponent != null)
        {
            relatedComponent.OnComponentValueChange();
        }

        if (resetLayouOnChange)
        {
            PropertiesCode.Instance.ResetLayouts();
        }
    }

    public void SetOnOrOff(bool _Set)
    {
        if (_Set)
        {
            SetOn();
        }
        else
        {
            SetOff();
        }
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change, so the shown object matches
    /// isOn without entering play mode.
    /// </summary>
    private void OnValidate()
    {
        SetValue();
    }
}
