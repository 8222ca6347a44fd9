/*
 * On mobile, lifts and enlarges a canvas while one of its input fields is being edited and
 * restores it afterwards. Start records the canvas's original position and scale and attaches the
 * select and end-edit handlers to each field.
 */
using UnityEngine;
using TMPro;

public class CanvasAdjust : MonoBehaviour
{
    public RectTransform canvasRectTransform;
    public TMP_InputField[] inputField;
    public int inputPos_HightAmount;

    private Vector2 originalPosition;
    private Vector2 originalScale;

    void Start()
    {

            originalPosition = canvasRectTransform.anchoredPosition;
            originalScale = canvasRectTransform.localScale;
        
        
        for (int i = 0; i < inputField.Length; i++)
        {
            inputField[i].onEndEdit.AddListener(OnInputFieldUnfocused);
            inputField[i].onSelect.AddListener(OnInputFieldFocused);
        }
    }

    public void OnInputFieldFocused(string text)
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            // The lift depends on belowerInput: 500 units when it is set, otherwise 350. An
            // original y of 100 becomes 600 or 450, and a scale of 1 becomes 1.2.
            if (Login_Register_UIhandler.Inctance.belowerInput)
            {
                inputPos_HightAmount = 500;
            }
            else
            {
                inputPos_HightAmount = 350;
            }

            // Change the position and size of the canvas when the input field is focused
            canvasRectTransform.anchoredPosition = new Vector2(originalPosition.x, originalPosition.y + inputPos_HightAmount);
            canvasRectTransform.localScale = new Vector2(originalScale.x +0.2f , originalScale.y+0.2f);
        }
    }

    public void OnInputFieldUnfocused(string text)
    {
        // Returns early when GameConfig.Get() yields null, leaving the canvas as it is.
        if (GameConfig.Get() == null)
        {
            return;
        }
        
        if (GameConfig.Get().IsMobilePlatform())
        {
            // Restore the original position and size of the canvas when the input field is unfocused
            canvasRectTransform.anchoredPosition = originalPosition;
            canvasRectTransform.localScale = originalScale;
        }
    }
}
