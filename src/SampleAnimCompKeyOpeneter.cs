/*
 * Header row for one transform animation key. Toggling it opens or closes that key's detail panel
 * through transformComponentCodeUI and swaps the arrow icons. ForceClose resets only the flag and
 * the arrows.
 */
using UnityEngine;
using TMPro;

public class SampleAnimCompKeyOpeneter : MonoBehaviour
{
    public TransformComponentCodeUI transformComponentCodeUI;

    public TMP_Text nameText;

    public int myKeyNumber;

    public bool isOpenEdit;
    public GameObject openArrowObject, closeArrowObject;

    public void DeleteKey()
    {
        
    }

    public void ToggleOpenKeyEdit()
    {
        isOpenEdit = !isOpenEdit;
        openArrowObject.SetActive(isOpenEdit);
        closeArrowObject.SetActive(!isOpenEdit);

        if(isOpenEdit)
        {
            transformComponentCodeUI.CreateTransformComponentDetailsShower(myKeyNumber);
        }
        else
        {
            transformComponentCodeUI.DestroyCurrentTransformComponentDetailsShower();
        }

        PropertiesCode.Instance.ResetLayouts();
    }

    public void ForceClose()
    {
        isOpenEdit = false;
        openArrowObject.SetActive(false);
        closeArrowObject.SetActive(true);
    }

    /// <summary>
    /// using this to support sorting
    /// </summary>
    public void SetMyText(int number)
    {
        // The zero-based key index is shown one-based and padded to two digits below 10, so 0
        // gives "Key 01" and 9 gives "Key 10".
        number += 1;

        string numberS = number.ToString();

        if (number < 10 && number > 0) numberS = "0" + numberS;

        nameText.text = "Key " + numberS;
    }
}
