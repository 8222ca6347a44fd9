using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Model or material pack button; at most one badge (purchasable, new or updated) is switched on
/// by the builder. The purchasable badge also carries the pack name as its object name.
/// </summary>
public class PackSelectionSampleUi : MonoBehaviour
{
    public TMP_Text nameText;
    public Button selectBtn;
    public GameObject purchasablePackObject;
    public GameObject newPackObject;
    public GameObject updatedPackObject;
}
