/*
 * Toggle that shows or hides other lands through HomeBuilder and stores the choice in PlayerPrefs
 * as 1 or 0. OnEnable reapplies the stored value, resyncing the images and lands each time it is
 * enabled. With no stored key GetInt returns 0, so lands start hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OtherLandsVisibility : MonoBehaviour
{
    public GameObject onImage;
    public GameObject offImage;
    public bool isOn;


    public void ToggleIsOn()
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
    }

    private void SetOn()
    {
        PlayerPrefs.SetInt("OtherLandsVisibility", 1);
        onImage.SetActive(true);
        offImage.SetActive(false);

        HomeBuilder.Instance.SetActivationOnOtherLands(true);
    }

    private void SetOff()
    {
        PlayerPrefs.SetInt("OtherLandsVisibility", 0);
        onImage.SetActive(false);
        offImage.SetActive(true);



        HomeBuilder.Instance.SetActivationOnOtherLands(false);
    }

    public void OnEnable()
    {
        isOn = PlayerPrefs.GetInt("OtherLandsVisibility") == 1;

        if (isOn)
        {
            SetOn();
        }
        else
        {
            SetOff();
        }
    }
}
