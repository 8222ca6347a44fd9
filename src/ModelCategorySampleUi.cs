/*
 * Holds a name text, a button and an image, and swaps the image between the on and off sprites.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModelCategorySampleUi : MonoBehaviour
{
    public TMP_Text nameText;
    public Button selectBtn;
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
