/*
 * When isDropDown is set, each value change of the TMP_Dropdown on this object makes
 * PropertiesCode reset its layouts.
 */
using UnityEngine;
using TMPro;
public class LayouBuilderReseter : MonoBehaviour
{
    public bool isDropDown;
    void Start()
    {
        if (isDropDown)
        {
            var drop = GetComponent<TMP_Dropdown>();
            drop.onValueChanged.AddListener(Call);
        }
    }

    void Call(int value)
    {
        PropertiesCode.Instance.ResetLayouts();
    }
}
