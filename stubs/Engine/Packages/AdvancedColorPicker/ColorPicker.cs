// Stand-in for the Advanced Color Picker package's ColorPicker and PopupWindow (not available here): the picked colour with its change event, and popups opened from a prefab.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace AdvancedColorPicker
{
    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPicker : MonoBehaviour
    {
        [SerializeField] Color currentColor = Color.white;

        public ColorChangedEvent OnColorChanged = new ColorChangedEvent();

        // Setting a different colour (as picking one in the UI does) raises OnColorChanged.
        public Color CurrentColor
        {
            get => currentColor;
            set
            {
                if (currentColor == value) return;
                currentColor = value;
                OnColorChanged.Invoke(value);
            }
        }
    }

    public class PopupWindow : MonoBehaviour
    {
        [NonSerialized] public RectTransform opener;

        // Spawns the popup from its prefab inside the container; opener is the control that opened it.
        public static T Open<T>(RectTransform container, RectTransform opener, T prefab) where T : PopupWindow
        {
            T window = Instantiate(prefab, container, false);
            window.opener = opener;
            window.gameObject.SetActive(true);
            return window;
        }
    }
}
