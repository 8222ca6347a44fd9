/*
 * Opens a color picker popup for this object's Image, starts it at the image's current color, and
 * copies every chosen color back to the image.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedColorPicker;

[RequireComponent(typeof(Image))]
public class DefaultColorPickerDemo : MonoBehaviour {

    public RectTransform container;
    public PopupWindow windowPrefab;

    private Image image;
    private PopupWindow instance;

    void Awake() {
        image = GetComponent<Image>();
    }

    public void Open() {
        // A destroyed popup also compares equal to null, so a closed window is replaced by a new
        // one and its listener is added again.
        if (instance == null) {
            instance = PopupWindow.Open<PopupWindow>(container, transform as RectTransform, windowPrefab);
            ColorPicker picker = instance.GetComponentInChildren<ColorPicker>();
            picker.CurrentColor = GetComponent<Image>().color;
            picker.OnColorChanged.AddListener(OnColorChanged);
        }
        // Brings the popup to the front among its siblings each time Open is called.
        instance.transform.SetAsLastSibling();
    }

    void OnColorChanged(Color color) {
        image.color = color;
    }
}
