/*
 * Holds a button, name text and pack and category indices, and swaps its image between the on and
 * off sprites.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModelTypeSampleUi : MonoBehaviour
{
    public Button selectBtn;
    public TMP_Text nameText;
    public int packNumber, categoryNumber;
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
