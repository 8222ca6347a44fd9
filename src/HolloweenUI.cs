/*
 * Shows a panel for three seconds with either child 0, showing progress markers, or child 1,
 * showing the skull count read from PlayerPrefs. Both entry points activate the object, then start
 * DisableDelay to deactivate it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HolloweenUI : MonoBehaviour
{
    public GameObject[] doneObjects;
    public TMP_Text skullText;
    public void ActiveUI(int num)
    {
        gameObject.SetActive(true);
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(false);
        // Enables the first num markers. Example: num 3 enables doneObjects[0] to [2], and i = 0
        // does nothing, so num must not exceed doneObjects.Length.
        for (int i = 0; i <= num; i++)
        {
            if (i > 0)
            {
                doneObjects[i-1].SetActive(true);
            }
        }
        StartCoroutine(DisableDelay());
    }

    public void ShowSkullText()
    {
        gameObject.SetActive(true);
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        skullText.text = "Skulls Found : "+PlayerPrefs.GetInt("TotalSkullHolloweend")+" / 10";
        StartCoroutine(DisableDelay());
    }
    
    private IEnumerator DisableDelay()
    {
        yield return new WaitForSeconds(3);
        gameObject.SetActive(false);
    }
}
