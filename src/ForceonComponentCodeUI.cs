/*
 * Edits a ForceonComponentCode through inspector widgets. When the config part opens, the widgets
 * are filled from the component with configOpenChecked cleared, so change callbacks raised during
 * filling return early. Later widget edits go through OnComponentValueChange, which writes every
 * value back and then shows the event fields that match the chosen type and a warning when the
 * object has no rigidbody. Adding a rigidbody closes and reopens the panel over two frames to
 * refresh it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TMPro;


public class ForceonComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public GameObject warningObject;
    public TMP_Dropdown type;
    public TMP_Dropdown space;

    public TMP_InputField amount;

    public GameObject DirectionObject;
    public TMP_InputField dX;
    public TMP_InputField dY;
    public TMP_InputField dZ;
    public TMP_InputField pulseForceEvent;
    public TMP_InputField constantOnEvent;
    public TMP_InputField constantOffEvent;
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    /// <summary>
    /// Gate for the write-back handlers: false while the widgets are being filled or d is being
    /// parsed, true otherwise.
    /// </summary>
    private bool configOpenChecked;
    public GameObject selectObject;
    public TMP_InputField objectSearchField;
    public GameObject foundObjectByName;
    
    
    public void CheckRigidbody()
    {
        var buildingModelCode = (relatedCodeComponent as ForceonComponentCode)
            .transform.GetComponent<BuilderCreatedModel>();
        // The warning shows exactly when the object's BuilderCreatedModel reports no RigidBody
        // component.
        warningObject.SetActive(!buildingModelCode.ComponentExist(ComponentType.RigidBody));
    }

    public void AddRigidbody()
    {
        PropertiesCode.Instance.AttachComponentDirectlyToObject(ComponentType.RigidBody);
        warningObject.SetActive(false);
        // Closes and reopens the panel on the next frames so its contents are rebuilt with the new
        // component.
        StartCoroutine(DoubleToggleIE());
    }

    public void ChangeValuesFromInputField()
    {
        if (!configOpenChecked)
        {
            return;
        }

        var code = relatedCodeComponent as ForceonComponentCode;

        // Cleared while d is parsed and restored before OnComponentValueChange, which returns
        // early while it is false. An unparsable axis leaves d unchanged.
        configOpenChecked = false;


        try
        {
            var dx = float.Parse(dX.text, CultureInfo.InvariantCulture);
            var dy = float.Parse(dY.text, CultureInfo.InvariantCulture);
            var dz = float.Parse(dZ.text, CultureInfo.InvariantCulture);
            code.d = new Vector3(dx, dy, dz);
        }
        catch (Exception)
        {
        }

        configOpenChecked = true;

        OnComponentValueChange();
    }

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }

        var code = relatedCodeComponent as ForceonComponentCode;

        try
        {
            // This comparison must run before code.space is overwritten below. Layouts are reset
            // only when the mode really changes. Modes 3 and 4 hide the direction inputs, and mode
            // 4 shows the target selector.
            if (code.space != space.value)
            {
                DirectionObject.SetActive(space.value != 3 && space.value != 4);
                selectObject.SetActive(space.value == 4);
                PropertiesCode.Instance.ResetLayouts();
            }

            code.type = type.value;
            code.space = space.value;
            // The first parse that fails jumps to the log, so values assigned before it are kept
            // and later ones are not. For example, a bad amount leaves the new type and space set
            // but d and the events unchanged.
            code.amount = float.Parse(amount.text, CultureInfo.InvariantCulture);
            var dx = float.Parse(dX.text, CultureInfo.InvariantCulture);
            var dy = float.Parse(dY.text, CultureInfo.InvariantCulture);
            var dz = float.Parse(dZ.text, CultureInfo.InvariantCulture);
            code.d = new Vector3(dx, dy, dz);

            code.pulseForceEvent = HomeBuilder.InputFieldToEvent(pulseForceEvent);
            code.constantOnEvent = HomeBuilder.InputFieldToEvent(constantOnEvent);
            code.constantOffEvent = HomeBuilder.InputFieldToEvent(constantOffEvent);

            // The target is resolved by name only in mode 4 with a non-empty search. A name that
            // matches nothing clears targetId, and the component stores the model id rather than
            // the name.
            if (space.value == 4 && !String.IsNullOrEmpty(objectSearchField.text))
            {
                var found =
                    HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectName(objectSearchField.text);
                foundObjectByName = found;
                if (found != null)
                {
                    var id = found.GetComponent<BuilderCreatedModel>().modelId;
                    code.targetId = id;
                }
                else
                {
                    code.targetId = "";
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        // Runs even after a failed parse, so visibility and the rigidbody warning always match the
        // dropdowns.
        SetObjects();
    }

    public void DoubleToggle()
    {
        StartCoroutine(DoubleToggleIE());
    }

    public IEnumerator DoubleToggleIE()
    {
        yield return null;
        ToggleOpeningConfigPart();
        yield return null;
        ToggleOpeningConfigPart();
    }

    private void SetObjects()
    {
        // Type 0 shows only the pulse field and type 1 only the on/off fields. Other values leave
        // visibility as it was.
        if (type.value == 0)
        {
            pulseForceEvent.transform.parent.gameObject.SetActive(true);
            constantOnEvent.transform.parent.gameObject.SetActive(false);
            constantOffEvent.transform.parent.gameObject.SetActive(false);
        }
        else if (type.value == 1)
        {
            pulseForceEvent.transform.parent.gameObject.SetActive(false);
            constantOnEvent.transform.parent.gameObject.SetActive(true);
            constantOffEvent.transform.parent.gameObject.SetActive(true);
        }


        CheckRigidbody();
    }

    public void OnComponentConfigPartOpen()
    {
        // Fills the widgets without writing back. Setting dropdown or text values here can fire
        // the change handlers, and this flag makes them return early.
        configOpenChecked = false;

        var code = relatedCodeComponent as ForceonComponentCode;

        type.value = code.type;
        space.value = code.space;

        amount.text = code.amount.ToString(CultureInfo.InvariantCulture);

        DirectionObject.SetActive(code.space != 3 && code.space != 4);
        selectObject.SetActive(code.space == 4);
        dX.text = code.d.x.ToString(CultureInfo.InvariantCulture);
        dY.text = code.d.y.ToString(CultureInfo.InvariantCulture);
        dZ.text = code.d.z.ToString(CultureInfo.InvariantCulture);

        var target = HomeBuilder.Instance.currentBuildingLand.FindObjectInLandByObjectId(code.targetId);
        foundObjectByName = target;
        if (target == null)
        {
            // A stored id that no longer resolves in the current land is cleared on the component
            // itself.
            code.targetId = "";
        }
        else
        {
            var name = target.GetComponent<BuilderCreatedModel>().modelName;
            if (String.IsNullOrEmpty(name))
            {
                // Falls back to the lowercased object name with "(clone)" removed, so
                // "Crate(Clone)" becomes "crate", and saves that back as the model name.
                name = target.GetComponent<BuilderCreatedModel>().gameObject.name.ToLower()
                    .Replace("(clone)", "");
                target.GetComponent<BuilderCreatedModel>().modelName = name;
            }

            objectSearchField.text = name;
        }

        // A null event leaves the field's previous text in place.
        if (code.pulseForceEvent != null)
        {
            pulseForceEvent.text = code.pulseForceEvent.id;
        }

        if (code.constantOnEvent != null)
        {
            constantOnEvent.text = code.constantOnEvent.id;
        }

        if (code.constantOffEvent != null)
        {
            constantOffEvent.text = code.constantOffEvent.id;
        }

        configOpenChecked = true;
    }


    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }

        // Runs on both opening and closing, so visibility and the warning are refreshed either
        // way.
        SetObjects();
    }

    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }


    void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Without a custom name the label reads as the component type, '#', and the order
            // name.
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo()
    {
    }

    
}
