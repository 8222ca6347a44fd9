/*
 * Binds the settings panel of one rigidbody component to its RigidbodyComponentCode. Opening the
 * panel through ToggleOpeningConfigPart copies the component's values into the input fields and
 * toggles, and later edits are parsed back into the component by OnComponentValueChange. The
 * configOpenChecked flag keeps the second direction from running while the first is in progress.
 * Delete and duplicate requests are passed on to PropertiesCode for the selected object.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

public class RigidbodyComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
	public TogglePartComponent enableToggle;

	public TMP_InputField eventToEnableFiled;

	public TMP_InputField eventToDisableFiled;

	public TMP_InputField eventToToggleFiled;

	public TMP_InputField mass;

	public TMP_InputField drag;

	public TMP_InputField angularDrag;

	public TogglePartComponent useGravity;

	public TMP_InputField bounce;

	public TMP_InputField friction;

	public TogglePartComponent freezXpos;

	public TogglePartComponent freezYpos;

	public TogglePartComponent freezZpos;

	public TogglePartComponent freezXrot;

	public TogglePartComponent freezYrot;

	public TogglePartComponent freezZrot;

	/// <summary>
	/// False while the panel is being filled and true afterwards; OnComponentValueChange does
	/// nothing while it is false.
	/// </summary>
	private bool configOpenChecked;

	[field: SerializeField]
	public TMP_InputField nameFiled { get; set; }

	[field: SerializeField]
	public IComponentCode relatedCodeComponent { get; set; }

	[field: SerializeField]
	public ComponentType ComponentType { get; set; }

	[field: SerializeField]
	public bool IsOpen { get; set; }

	[field: SerializeField]
	public GameObject configPartObject { get; set; }

	[field: SerializeField]
	public ComponentArrow arrowController { get; set; }

	public void OnComponentValueChange()
	{
		// Returning here keeps field updates made inside OnComponentConfigPartOpen from writing
		// half-filled values back into the component.
		if (!configOpenChecked)
		{
			return;
		}
		RigidbodyComponentCode rigidbodyComponentCode = relatedCodeComponent as RigidbodyComponentCode;
		// The assignments run in order, so if a float field holds text that float.Parse rejects,
		// such as an empty field or a lone "-", the fields before it keep their new values and the
		// rest keep their old ones. The exception is only logged. The Rigidbody itself is not
		// touched here; the new values reach it the next time SetOn runs.
		try
		{
			rigidbodyComponentCode.isOn = enableToggle.isOn;
			rigidbodyComponentCode.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableFiled, "");
			rigidbodyComponentCode.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableFiled, "");
			rigidbodyComponentCode.eventToToggle = HomeBuilder.InputFieldToEvent(eventToToggleFiled, "");
			rigidbodyComponentCode.mass = float.Parse(mass.text, CultureInfo.InvariantCulture);
			rigidbodyComponentCode.drag = float.Parse(drag.text, CultureInfo.InvariantCulture);
			rigidbodyComponentCode.angularDrag = float.Parse(angularDrag.text, CultureInfo.InvariantCulture);
			rigidbodyComponentCode.useGravity = useGravity.isOn;
			rigidbodyComponentCode.bounce = float.Parse(bounce.text, CultureInfo.InvariantCulture);
			rigidbodyComponentCode.friction = float.Parse(friction.text, CultureInfo.InvariantCulture);
			rigidbodyComponentCode.freezXposition = freezXpos.isOn;
			rigidbodyComponentCode.freezYposition = freezYpos.isOn;
			rigidbodyComponentCode.freezZposition = freezZpos.isOn;
			rigidbodyComponentCode.freezXrotation = freezXrot.isOn;
			rigidbodyComponentCode.freezYrotation = freezYrot.isOn;
			rigidbodyComponentCode.freezZrotation = freezZrot.isOn;
		}
		catch (Exception arg)
		{
			Debug.Log(arg);
		}
	}

	public void OnComponentConfigPartOpen()
	{
		configOpenChecked = false;
		RigidbodyComponentCode rigidbodyComponentCode = relatedCodeComponent as RigidbodyComponentCode;
		// A field is only written when the component has that event, so a null event leaves
		// whatever text the field already held.
		if (rigidbodyComponentCode.eventToEnable != null)
		{
			eventToEnableFiled.text = rigidbodyComponentCode.eventToEnable.id;
		}
		if (rigidbodyComponentCode.eventToDisable != null)
		{
			eventToDisableFiled.text = rigidbodyComponentCode.eventToDisable.id;
		}
		if (rigidbodyComponentCode.eventToToggle != null)
		{
			eventToToggleFiled.text = rigidbodyComponentCode.eventToToggle.id;
		}
		enableToggle.SetOnOrOff(rigidbodyComponentCode.isOn);
		mass.text = rigidbodyComponentCode.mass.ToString(CultureInfo.InvariantCulture);
		drag.text = rigidbodyComponentCode.drag.ToString(CultureInfo.InvariantCulture);
		angularDrag.text = rigidbodyComponentCode.angularDrag.ToString(CultureInfo.InvariantCulture);
		useGravity.SetOnOrOff(rigidbodyComponentCode.useGravity);
		bounce.text = rigidbodyComponentCode.bounce.ToString(CultureInfo.InvariantCulture);
		friction.text = rigidbodyComponentCode.friction.ToString(CultureInfo.InvariantCulture);
		freezXpos.SetOnOrOff(rigidbodyComponentCode.freezXposition);
		freezYpos.SetOnOrOff(rigidbodyComponentCode.freezYposition);
		freezZpos.SetOnOrOff(rigidbodyComponentCode.freezZposition);
		freezXrot.SetOnOrOff(rigidbodyComponentCode.freezXrotation);
		freezYrot.SetOnOrOff(rigidbodyComponentCode.freezYrotation);
		freezZrot.SetOnOrOff(rigidbodyComponentCode.freezZrotation);
		// Set last, once every field and toggle holds the component's values.
		configOpenChecked = true;
	}

	public void ToggleOpeningConfigPart()
	{
		IsOpen = !IsOpen;
		configPartObject.SetActive(IsOpen);
		arrowController.SetOnOffArrowObject(IsOpen);
		// Values are reloaded only on opening; closing just hides the panel and flips the arrow.
		if (IsOpen)
		{
			OnComponentConfigPartOpen();
		}
	}

	public void DeleteThisComponent()
	{
		// Removes the component from the selected object, then has PropertiesCode reassign the
		// attached component UI objects.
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

	private void UpdateFieldName()
	{
		if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
		{
			nameFiled.text = relatedCodeComponent.customName;
			return;
		}
		// With no custom name the label is the component type followed by '#' and orderName; for
		// example, an orderName of "2" gives the type name followed by "#2".
		nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
	}

	public void OnOpenDo()
	{
	}
}
