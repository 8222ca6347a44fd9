/*
 * Connects a sibling ColorPicker to master: Start subscribes to color changes, forwards them to
 * SetColorFromPicker, and then sets the picker to initialColor.
 */
using AdvancedColorPicker;
using UnityEngine;

public class TemplateColorPicker : MonoBehaviour
{

	public ColorPickerBringer master;
	public Color initialColor;
    private ColorPicker _colorPicker;
    void Start()
    {
        _colorPicker = GetComponent<ColorPicker>();
        
        
        _colorPicker.OnColorChanged.AddListener(OnColorChanged);
		_colorPicker.CurrentColor=initialColor;
    }

	public void OnColorChanged(Color color)
	{
		master.SetColorFromPicker(color);
	}

}
