/*
 * Writes its stored link into the linked input field when Assign is called.
 */
using TMPro;
using UnityEngine;

public class SampleReadyPlayerMeNpcMeshLink : MonoBehaviour
{
    public string myLink;
    public TMP_InputField field;

    public void Assign()
    {
        field.text = myLink;
    }
}
