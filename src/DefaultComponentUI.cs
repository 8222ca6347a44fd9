/*
 * Drives the settings panel of a DefaultComponentCode. It shows the selected object's local
 * position, rotation and scale together with the component's space, pivot mode, custom pivot, tag
 * and layer, and writes edits back to the transform, the component and the RLD selection gizmo.
 * Opening the panel fills the fields while configOpenChecked is cleared, so OnComponentValueChange
 * ignores calls made during filling. Transform fields apply their values first and then run
 * OnComponentValueChange. The static bounds helper is shared with DefaultComponentCode.
 */
using System;
using System.Resources;
using RLD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Events;
using Mirror;
using Piglet;
using StarterAssets;
using TMPro;
using UnityEngine.Networking;
using System.Globalization;

[System.Serializable]
public class DefaultComponentUI : MonoBehaviour,IComponentCodeUI
{

	[field: SerializeField]
	public TMP_InputField nameFiled { get; set; }
	public TMP_InputField xPositionField, yPositionField, zPositionField;
	public TMP_InputField xRotationField, yRotationField, zRotationField;
	public TMP_InputField xScaleField, yScaleField, zScaleField;
	/// <summary>
	/// Index 0 is local space and 1 is global, matching spaceValue.
	/// </summary>
	public TMP_Dropdown spaceDropDown;
	/// <summary>
	/// Index 0 is the object center, 1 the mesh pivot and 2 the custom point, matching
	/// handlePositionValue.
	/// </summary>
	public TMP_Dropdown handlePositionDropDown;
	/// <summary>
	/// Holds the custom pivot fields and is shown only when the pivot dropdown is at 2.
	/// </summary>
	public GameObject customPivotObject;
	public TMP_InputField xCustomPivotField, yCustomPivotField, zCustomPivotField;
	public TMP_InputField tagField;
	public TMP_InputField layerField;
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

	/// <summary>
	/// Stays false until the panel has been filled. While it is false, OnComponentValueChange
	/// returns at once, so filling the fields cannot write partial values back to the component.
	/// </summary>
	bool configOpenChecked = false; 
	public void OnComponentValueChange()
	{
		if(configOpenChecked==false)
        {
			return;
        }
		var currentSelectedObject = PropertiesCode.Instance.SelectedObejct().transform;
		// The selected model is first kept within the bounds of the land being built on.
		HomeBuilder.Instance.LimitModelBasedOnLandBound(HomeBuilder.Instance.currentBuildingLand, currentSelectedObject);
		DefaultComponentCode componentCode = relatedCodeComponent as DefaultComponentCode;
		// A space index other than 0 or 1 leaves the gizmo space unchanged.
		if (spaceDropDown.value == 0)
		{
			Builder.Instance.rtObjectSelectionGizmos.SetTransformSpace(RLD.GizmoSpace.Local);
		}
		else if (spaceDropDown.value == 1)
		{
			Builder.Instance.rtObjectSelectionGizmos.SetTransformSpace(RLD.GizmoSpace.Global);
		}
		if (componentCode != null)
		{
			componentCode.spaceValue = spaceDropDown.value;
			componentCode.tag = tagField.text;
			componentCode.layer = layerField.text;
		}
		customPivotObject.SetActive(handlePositionDropDown.value == 2);
		if (handlePositionDropDown.value == 0)
		{
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.ObjectCenterPivot);
		}
		else if (handlePositionDropDown.value == 1)
		{
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.ObjectMeshPivot);
		}
		else if (handlePositionDropDown.value == 2)
		{
			// The fields hold an offset from the selected object's position: the component stores
			// the offset and the gizmo gets the world point. Example: position (2,0,1) with fields
			// 0, 1.5 and 0 gives an offset of (0,1.5,0) and a pivot of (2,1.5,1). float.Parse
			// throws on text that is not a number, which ends the method before the later updates.
			Vector3 p = currentSelectedObject.position;
			float x = float.Parse(xCustomPivotField.text, CultureInfo.InvariantCulture);
			float y = float.Parse(yCustomPivotField.text, CultureInfo.InvariantCulture);
			float z = float.Parse(zCustomPivotField.text, CultureInfo.InvariantCulture);
			Vector3 _relativeCustomPosition = new Vector3(x, y, z);
			Vector3 _currentCustomPivot = p + _relativeCustomPosition;

			if (componentCode != null)
			{
				componentCode.worldCustomPoint = _relativeCustomPosition;
			}
			Builder.Instance.rtObjectSelectionGizmos.SetCustomWorldPivot(_currentCustomPivot);
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.CustomWorldPivot);
		}
		// The pivot mode is stored after the pivot block for every index, including indexes
		// outside 0 to 2.
		if (componentCode != null)
		{
			componentCode.handlePositionValue = handlePositionDropDown.value;
		}
		// After the settings change, the gizmo group is refreshed, triggers update their
		// colliders, and the builder records the initial values of the selected models.
		Builder.Instance.rTObjectSelectionGizmos.OnTargetObjectGroupUpdated();
		UpdateOtherComponentsOrder();
		Builder.Instance.SetInitialValuesOnSelectedModels();
	}
	/// <summary>
	/// Calls UpdateColliderObject on every attached trigger. Entries that are not a
	/// TriggerComponentCodeUI, or whose code component is not a TriggerComponentCode, are skipped.
	/// </summary>
	void UpdateOtherComponentsOrder()
    {
		var attachedComponents = PropertiesCode.Instance.ReturnAttachedComponentsByType(ComponentType.Trigger);
		for(int i=0;i<attachedComponents.Count;i++)
        {
			var trigComponent = attachedComponents[i] as TriggerComponentCodeUI;
			if(trigComponent!=null&&trigComponent.relatedCodeComponent!=null)
			{
				var trigRelated= trigComponent.relatedCodeComponent as TriggerComponentCode;
				if(trigRelated)
                {
					trigRelated.UpdateColliderObject();
				}
			}
		}
    }
	/// <summary>
	/// Fills the panel from the component, so relatedCodeComponent must be a DefaultComponentCode.
	/// The flag is cleared first and set only at the end, so value-change callbacks raised by the
	/// assignments below are ignored.
	/// </summary>
	public void OnComponentConfigPartOpen()
	{
		configOpenChecked = false;
		DefaultComponentCode componentCode= relatedCodeComponent as DefaultComponentCode;
		ShowObjectTransformDetailsOnInputFiled();
		tagField.text = componentCode.tag;
		layerField.text = componentCode.layer;
		spaceDropDown.value = componentCode.spaceValue;
		handlePositionDropDown.value = componentCode.handlePositionValue;
		customPivotObject.SetActive(handlePositionDropDown.value == 2);
		xCustomPivotField.text = componentCode.worldCustomPoint.x.ToString(CultureInfo.InvariantCulture);
		yCustomPivotField.text = componentCode.worldCustomPoint.y.ToString(CultureInfo.InvariantCulture);
		zCustomPivotField.text = componentCode.worldCustomPoint.z.ToString(CultureInfo.InvariantCulture);
		configOpenChecked = true;
	}
	public void ToggleOpeningConfigPart()
	{
		IsOpen = !IsOpen;
		// Opening refills the panel from the component before it is shown; closing only hides it.
		if(IsOpen==true)
        {
			configOpenChecked = false;
			OnComponentConfigPartOpen();
		}
		configPartObject.SetActive(IsOpen);
		arrowController.SetOnOffArrowObject(IsOpen);
	}

	public void DeleteThisComponent()
    {
		// Removes the component from the selected model, then has PropertiesCode reassign the
		// attached component UI objects to match.
		PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
		PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
	}
	public void DuplicateThisComponent()
	{
		// Only records the type and the component; PropertiesCode applies the duplicate later.
		PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType,this.relatedCodeComponent);
	}

	public void SetInitialValues()
	{
		UpdateFieldName();
	}
	void UpdateFieldName()
	{
		// Shows the custom name, or the component type's name when none is set.
		if(string.IsNullOrEmpty(relatedCodeComponent.customName)==false)
        {
			nameFiled.text =relatedCodeComponent.customName;
		}
		else
        {
			nameFiled.text = (relatedCodeComponent.ComponentType.ToString());
		}
		
	}
	/// <summary>
	/// The fields show local values, matching what the input handlers write back to localPosition
	/// and localScale.
	/// </summary>
	public void ShowObjectTransformDetailsOnInputFiled()
    {
		Vector3 pos = PropertiesCode.Instance.SelectedObejct().transform.localPosition;
		Vector3 rot = PropertiesCode.Instance.SelectedObejct().transform.localEulerAngles;
		Vector3 scale = PropertiesCode.Instance.SelectedObejct().transform.localScale;

		xPositionField.text = pos.x.ToString(CultureInfo.InvariantCulture);
		yPositionField.text = pos.y.ToString(CultureInfo.InvariantCulture);
		zPositionField.text = pos.z.ToString(CultureInfo.InvariantCulture);

		xRotationField.text = rot.x.ToString(CultureInfo.InvariantCulture);
		yRotationField.text = rot.y.ToString(CultureInfo.InvariantCulture);
		zRotationField.text = rot.z.ToString(CultureInfo.InvariantCulture);

		xScaleField.text = scale.x.ToString(CultureInfo.InvariantCulture);
		yScaleField.text = scale.y.ToString(CultureInfo.InvariantCulture);
		zScaleField.text = scale.z.ToString(CultureInfo.InvariantCulture);
	}


	/// <summary>
	/// All three fields must parse with invariant culture, which accepts whitespace, a leading
	/// sign, a decimal point and an exponent. If any field fails, the position is left unchanged,
	/// but OnComponentValueChange still runs.
	/// </summary>
	public void PositionChangeFromInputField()
    {
		float x,y, z;
		if(float.TryParse(xPositionField.text, (System.Globalization.NumberStyles)(System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign), CultureInfo.InvariantCulture, out x)
			&& float.TryParse(yPositionField.text, (System.Globalization.NumberStyles)(System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign), CultureInfo.InvariantCulture, out y)
			&& float.TryParse(zPositionField.text, (System.Globalization.NumberStyles)(System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign), CultureInfo.InvariantCulture, out z))
		{
			PropertiesCode.Instance.SelectedObejct().transform.localPosition= new Vector3(x,y,z);
		}
		OnComponentValueChange();
	}
	/// <summary>
	/// Uses float.Parse, so a non-numeric field throws and nothing is rotated. Quaternion.Euler
	/// turns the three angles into one quaternion, which is passed to RotateObjects.
	/// </summary>
	public void RotateChangeFromInputField()
    {

		float x, y, z;
		x = float.Parse(xRotationField.text, CultureInfo.InvariantCulture);
		y = float.Parse(yRotationField.text, CultureInfo.InvariantCulture);
		z = float.Parse(zRotationField.text, CultureInfo.InvariantCulture);
		var q = Quaternion.Euler(new Vector3(x, y, z));
		RotateObjects(q);
		OnComponentValueChange();

	}
	/// <summary>
	/// Parses the same way as PositionChangeFromInputField: a field that fails leaves localScale
	/// unchanged, and then OnComponentValueChange runs.
	/// </summary>
	public void ScaleChangeFromInputField()
    {
		float x, y, z;
		if (float.TryParse(xScaleField.text, (System.Globalization.NumberStyles)(System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign), CultureInfo.InvariantCulture, out x)
			&& float.TryParse(yScaleField.text, (System.Globalization.NumberStyles)(System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign), CultureInfo.InvariantCulture, out y)
			&& float.TryParse(zScaleField.text, (System.Globalization.NumberStyles)(System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign), CultureInfo.InvariantCulture, out z))
		{
			PropertiesCode.Instance.SelectedObejct().transform.localScale = new Vector3(x, y, z);
		}
		OnComponentValueChange();
	}

	/// <summary>
	/// Rotates an object around a pivot point based on the handle position
	/// of the object .
	/// </summary>
	/// <param name="rotation">Rotation x value will be applieded around X axis, rotation y value will be applieded around Y axis please /// refer to code its easy to understand.</param>
	public void RotateObjects(Quaternion rotation)
	{
		// The pivot follows the pivot dropdown: 0 uses the center of the object's world bounds, 1
		// the transform's own position, and 2 the position plus the stored custom offset. Any
		// other index leaves the object as it is.
		Transform transform = PropertiesCode.Instance.SelectedObejct().transform;
		if (handlePositionDropDown.value == 0)
		{
			//we calculate all of the object bounds in to consideration
			RotateObject(transform, rotation, GetTargetObjectGroupWorldAABB(PropertiesCode.Instance.SelectedObejct().gameObject).Center);
		}
		else if (handlePositionDropDown.value == 1)
		{
			RotateObject(transform, rotation, transform.position);
		}
		else if (handlePositionDropDown.value == 2)
		{
			// relatedCodeComponent must be a DefaultComponentCode here.
			DefaultComponentCode componentCode = relatedCodeComponent as DefaultComponentCode;

			RotateObject(transform, rotation, transform.position + componentCode.worldCustomPoint);
		}
	}

	/// <summary>
	/// Rotates a transform about a specific pivot point.
	/// </summary>
	/// 
	/// <param name="_transform">The Transform to use.</param>
	/// <param name="rotation">The Quaternion of rotation to be applied.</param>
	/// <param name="rotationPivot">The position of the pivot point to rotate around, in the local space of the transform's parent.</param>
	/// 
	/// <seealso cref="Transform.SetRotationWithPivot"/>
	public void RotateObject(Transform _transform, Quaternion rotation, Vector3 rotationPivot)
	{
		_transform.SetRotationWithPivot(rotation, rotationPivot);
	}

	/// <summary>
	/// groupWorldAABB starts invalid, so the else branch runs and the result is the single box that
	/// ObjectBounds.CalcWorldAABB computes for _gameObject with the query config below.
	/// </summary>
	public static AABB GetTargetObjectGroupWorldAABB(GameObject _gameObject)
	{
		ObjectBounds.QueryConfig queryConfig = GetObjectBoundsQConfig();
		AABB groupWorldAABB = AABB.GetInvalid();
		AABB aabb = ObjectBounds.CalcWorldAABB(_gameObject, queryConfig);
		if (groupWorldAABB.IsValid)
		{
			groupWorldAABB.Encapsulate(aabb);
		}
		else
		{
			groupWorldAABB = aabb;
		}
		return groupWorldAABB;
	}
	private static ObjectBounds.QueryConfig GetObjectBoundsQConfig()
	{
		// Starts from ObjectBounds.DefaultQConfig, gives objects with no volume a size from
		// Vector3Ex.FromValue(0.000001f), and includes every type in
		// GameObjectTypeHelper.AllCombined.
		ObjectBounds.QueryConfig qConfig = ObjectBounds.DefaultQConfig;
		qConfig.NoVolumeSize = Vector3Ex.FromValue(0.000001f);
		qConfig.ObjectTypes = GameObjectTypeHelper.AllCombined;
		return qConfig;
	}
}
