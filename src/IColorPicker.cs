/*
 * Contract exposing the active color picker object and a callback for value changes.
 */
using UnityEngine;

public interface IColorPicker
{
    GameObject activeColorPicker { get;  set; }
    void OnComponentValueChange();
   
}
