/*
 * Mirrors a saved auto-save flag in an on/off image pair and passes it on to HomeBuilder.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoSaveOptionCode : MonoBehaviour
{
    public GameObject onImage;
    public GameObject offImage;
    public bool isOn;
    public void ToggleIsOn()
    {
        isOn = !isOn;
        if(isOn)
            SetOn();
        else
            SetOff();
    }

    void SetOn()
    {
        PlayerPrefs.SetInt("AutoSaveInLands",1);
        onImage.SetActive(true);
        offImage.SetActive(false);
        HomeBuilder.Instance.SetAutoSaveEnable(true);
    }

    void SetOff()
    {
        PlayerPrefs.SetInt("AutoSaveInLands",0);
        onImage.SetActive(false);
        offImage.SetActive(true);
        HomeBuilder.Instance.SetAutoSaveEnable(false);
    }

    public void OnEnable()
    {
        // A missing key reads as 0, so auto-save starts off. Each enable also rewrites the stored
        // value and notifies HomeBuilder again.
        isOn = PlayerPrefs.GetInt("AutoSaveInLands") == 1;
            
        if(isOn)
            SetOn();
        else
            SetOff();
    }
}
