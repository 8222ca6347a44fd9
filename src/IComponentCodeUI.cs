/*
 * UI counterpart of IComponentCode: holds a name field, the related code component, an open flag
 * with its config object and arrow, and commands to toggle, delete, duplicate and initialize the
 * component.
 */
using TMPro;
using UnityEngine;

public interface IComponentCodeUI
{
    TMP_InputField nameFiled { get; set; }
    ComponentType ComponentType { get; set; }
    IComponentCode relatedCodeComponent { get; set; }
    bool IsOpen { get; set; }
    GameObject configPartObject { get; set; }
    ComponentArrow arrowController { get; set; }

    void ToggleOpeningConfigPart();

    void DeleteThisComponent();
    void DuplicateThisComponent();

    void OnComponentValueChange();

    void OnComponentConfigPartOpen();
    void SetInitialValues();
   
}
