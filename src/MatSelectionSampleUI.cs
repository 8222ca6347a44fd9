/*
 * References to a select button and a picture; no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatSelectionSampleUI : MonoBehaviour
{
    public Button selectBtn;
    public Image matPic;
}
