/*
 * Holds a preview image, a vertex text, a button and pack, category and type indices for one
 * entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModelSelectionSampleUI : MonoBehaviour
{
    public Image preview;
    public TMP_Text vertexShowText;
    public int packNumber, categoryNumber, typeNumber;
    public Button selectBtn;
}
