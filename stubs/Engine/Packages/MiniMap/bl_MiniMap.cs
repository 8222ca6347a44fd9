// Stand-in for Lovatto's UMiniMap bl_MiniMap (global namespace; not available here): keeps whether the minimap shows and whether it is enlarged; nothing is drawn.
using System;
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    [NonSerialized] public bool isActive = true;
    [NonSerialized] public bool isFullScreen;

    public void SetActive(bool active) => SetActive(active, true);

    // The second argument says whether the change is animated; without rendering it changes nothing.
    public void SetActive(bool active, bool animate) => isActive = active;

    public void ToggleSize() => isFullScreen = !isFullScreen;
}
