/*
 * Serializable struct holding one flag: whether hotkeys may include mouse buttons.
 */
using UnityEngine;

namespace RLD
{
//-------------------------

[System.Serializable]
public struct HotkeysStaticData
{
[SerializeField] public bool CanHaveMouseButtons;
}

//-------------------------
} // end namespace
