/*
 * Flips the assigned toggle when this object's collider is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPickerDemo2 : MonoBehaviour
{

	public Toggle toggle;

	void OnMouseUpAsButton(){
		if(toggle != null)
			toggle.isOn = !toggle.isOn;
	}
}
