/*
 * Holds a button, a label and an image, and swaps the image between the on and off sprites.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatCategorySampleUi : MonoBehaviour
{
    public Button selectBtn;
    public TMP_Text _text;
    public Image image;
    public Sprite onSprite, offSprite;

    public void TurnImageOn()
    {
        image.sprite = onSprite;
    }

    public void TurnImageOff()
    {
        image.sprite = offSprite;
    }
}
