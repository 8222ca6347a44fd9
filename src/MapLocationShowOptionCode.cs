/*
 * Fills the parent TMP_InputField with the text of this option's first child label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapLocationShowOptionCode : MonoBehaviour {


    public void SetTextOnInputFiled() {
        GetComponentInParent<TMP_InputField>().text=transform.GetChild(0).GetComponent<TMP_Text>().text;
    }
}
