/*
 * HUD that shows a prompt and passes the typed text to its LetterInputComponentCode. Confirming
 * sends the input first, then, like ForceClose, reports the quit and destroys the HUD.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class LetterInputHud : MonoBehaviour
{
    public TMP_Text descriptionText;
    public TMP_InputField inputFiled;
    public LetterInputComponentCode letterInputComponentCode;

    public void Confirm()
    {
        string inputedString = inputFiled.text;
        letterInputComponentCode.ConfirmInput(inputedString);
        ForceClose();
    }

    public void ForceClose()
    {
        letterInputComponentCode.OnQuitHud();
        Destroy(this.gameObject);
    }

  
}
