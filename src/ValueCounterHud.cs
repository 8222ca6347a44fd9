/*
 * Shows the value counter's formatted progress text on screen through one TextMeshPro field.
 */
using TMPro;
using UnityEngine;

public class ValueCounterHud : MonoBehaviour
{
    public TMP_Text hudText;

    public void SetTextOnHud(string text)
    {
        hudText.text = text;
    }
}
