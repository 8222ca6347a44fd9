/*
 * Opens a fresh copy of the shared color picker template for one color swatch. The picker is
 * linked back to this object through master, so a picked color updates the swatch and notifies the
 * nearest IColorPicker above it.
 */
using UnityEngine;
using UnityEngine.UI;
public class ColorPickerBringer : MonoBehaviour
{
    public IColorPicker iColorPicker;
    public Image colorShowCase;
    GameObject colorpickerObject;
    private void Awake()
    {
        // GetComponentInParent also searches this object itself before its ancestors.
        iColorPicker= GetComponentInParent<IColorPicker>();
    }
    public void BringColorPicker()
    {
        // At most one picker is kept per swatch, so an open one is destroyed before a new copy is
        // made.
        if(colorpickerObject != null)
        {

            Destroy(colorpickerObject);
        }
        colorpickerObject = Instantiate(ReferenceManager.Instance.colorPickerTemplateUI, ReferenceManager.Instance.colorPickerTemplateUI.transform.parent);
        colorpickerObject.gameObject.SetActive(true);
        iColorPicker.activeColorPicker = colorpickerObject;
        // The picker script is expected on the copy's second child (index 1).
        TemplateColorPicker templateColorPicker = colorpickerObject.transform.GetChild(1).GetComponent<TemplateColorPicker>();
        templateColorPicker.initialColor = colorShowCase.color;
        templateColorPicker.master = this;
    }

    public void SetColorFromPicker(Color color)
    {
        AssignColor(color);
        // The swatch is set before the owner is notified, so the owner reads the new color.
        iColorPicker.OnComponentValueChange();
    }
    public void AssignColor(Color color)
    {
        colorShowCase.color = color;
    }
    public Color ReturnColor()
    {
        return colorShowCase.color;
    }
}
