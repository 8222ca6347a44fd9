/*
 * Row for one rig animation played on an event. It has event fields, loop and reset toggles, and
 * category and animation dropdowns filled from NpcRigAnimationComponentCodeUI.
 */
using TMPro;
using UnityEngine;

public class SampleRigAnimationPartComponent : MonoBehaviour
{
    public RigOnEventAnimation relatedNpcRigAnim;
    public TMP_InputField eventToStartPlayingFiled;
    public TMP_InputField eventOnFinishedPlayingFiled;
    public TMP_Dropdown animToPlayCategory;
    public TMP_Dropdown animToPlaySelect;
    public TogglePartComponent isLoopPlayingToggle;
    public TogglePartComponent resetToDefaultOnEndToggle;

    private void Start()
    {
        // Each category change rebuilds both option lists, so the animation list matches the
        // chosen category.
        animToPlayCategory.onValueChanged.AddListener(UpdateAnimationLists);
    }

    /// <summary>
    /// Rebuilds both dropdowns from the category index; the category's first animation is selected.
    /// </summary>
    public void UpdateAnimationLists(int val)
    {
        animToPlaySelect.options.Clear();
        animToPlayCategory.options.Clear();
        // The category list is refilled as well, and its value is set back to val after the
        // refill.
        animToPlayCategory.AddOptions(NpcRigAnimationComponentCodeUI.GetAllCategoryOptionsData());
        animToPlaySelect.AddOptions(NpcRigAnimationComponentCodeUI.GetOptionsDataForDpByCategory(val));
        animToPlayCategory.value = val;
        animToPlaySelect.value = 0;
    }
}
