/*
 * At start on mobile platforms, replaces the attached TMP_Text's text with mobileText.
 */
using UnityEngine;
using TMPro;
public class MobileTextChanger : MonoBehaviour
{
    public string mobileText;
    private void Start()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            GetComponent<TMP_Text>().text = mobileText;
        }
    }
}
