using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SampleConversationPartComponent : MonoBehaviour
{
    public TMP_InputField describtionFiled;
    public TMP_InputField eventToActivateField;
    public string graphData;
    public Image trashCan;
    /// <summary>
    /// @WARNING @NOTE insure its ser to null at all times unless needed
    /// </summary>
    public DialogGraphConfig relatedDialogGraphConfig;
    public GameObject currentGraphOpened;
    [Space]
    public int deleteCounter;

    public void SetTrashRedColor(Color col)
    {
        // deleteCounter counts consecutive red tints and drops to zero on any other colour.
        if (col == Color.red) deleteCounter += 1;
        else deleteCounter = 0;

        trashCan.color = col;
    }
}
