/*
 * Holds a builder-created model's default settings (gizmo space, pivot mode, custom pivot offset,
 * tag and layer) and turns them into RLD gizmo settings and a world pivot position. On Start it
 * removes itself from the model when the land's limit for its component type is reached.
 * DefaultComponentUI edits these fields and supplies the bounds helper used for the center pivot.
 * ReturnValuesStringToSaveData and LoadValuesFromStringData write and read the same ordered parts.
 */
using System;
using System.Collections.Generic;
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

public class DefaultComponentCode : MonoBehaviour, IComponentCode
{

	public string customName { get; set; }
	public string orderName { get; set; }
	public string id { get; set; }
	public ComponentType ComponentType { get; set; }
	public LandCode landCode { get; set; }
	/// <summary>
	/// Gizmo space: 0 selects local space, and any other value selects global.
	/// </summary>
	public int spaceValue;
	/// <summary>
	/// Pivot mode: 0 is the object center, 1 the mesh pivot and 2 the custom point; other values
	/// fall back to the center in OnSelectedInHomeBuilder.
	/// </summary>
	public int handlePositionValue;
	/// <summary>
	/// An offset from transform.position, not an absolute point; the world pivot is the position
	/// plus this vector.
	/// </summary>
	public Vector3 worldCustomPoint;
	public string tag;
	public string layer;

	public void Start()
    {
		if(landCode==null)
        {
			landCode = LandCode.GetLandForComponents(this.gameObject);
		}
		// When the land's limit for this ComponentType is reached, the component unlinks itself
		// from the model's attachedComponents and is destroyed at once, so the model no longer
		// lists it.
		if(landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType,GetComponent<BuilderCreatedModel>()))
        {
			var model = this.GetComponent<BuilderCreatedModel>();
			if(model.attachedComponents.Contains(this))
            {
				model.attachedComponents.Remove(this);
			}
			DestroyImmediate(this);
		}
	}

	public void ApplyDuplication(IComponentCode icomComponentCode)
    {

    }

	public void OnPlayerEnterTheLand()
	{

	}
	public void OnDestroy()
	{

	}
	public void HandleEvent(EventComponent eventToRise)
	{

	}
	/// <summary>
	/// Returns a new empty list on every call, because this component declares no events.
	/// </summary>
	public List<EventComponent> MyEvents()
	{
		return new List<EventComponent>();
	}
	

	public void OnSelectedInHomeBuilder()
	{
		if(spaceValue==0)
        {
			Builder.Instance.rtObjectSelectionGizmos.SetTransformSpace(RLD.GizmoSpace.Local);
		}
		else if(spaceValue==1)
        {
			Builder.Instance.rtObjectSelectionGizmos.SetTransformSpace(RLD.GizmoSpace.Global);
		}
		else
        {
			Builder.Instance.rtObjectSelectionGizmos.SetTransformSpace(RLD.GizmoSpace.Global);
		}
		if (handlePositionValue == 0)
		{
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.ObjectCenterPivot);
			
		}
		else if (handlePositionValue == 1)
		{
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.ObjectMeshPivot);
			
		}
		else if (handlePositionValue == 2)
		{
			// The custom world pivot is set first and then selected as the pivot mode. Example:
			// position (1,2,3) with worldCustomPoint (0,1,0) gives a pivot of (1,3,3).
			Builder.Instance.rtObjectSelectionGizmos.SetCustomWorldPivot(this.transform.position + worldCustomPoint);
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.CustomWorldPivot);
			
		}
		else
        {
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.ObjectCenterPivot);
		}
	}

	/// <summary>
	/// Returns the world-space pivot for the current mode. onlyCenterPos forces the bounds-center
	/// mode whatever handlePositionValue holds, and a value outside 0 to 2 returns
	/// transform.position.
	/// </summary>
	public Vector3 ReturnCurrentPivotPosition(bool onlyCenterPos = false,bool ignoreScale=false)
	{
		Vector3 pivotPoint = this.transform.position;
		if (handlePositionValue == 0||onlyCenterPos)
		{
			Vector3 previousLocalScale = this.transform.localScale;
			Vector3 previousLocalRotation = this.transform.localEulerAngles;
			// Unless ignoreScale is true, scale and local rotation are reset to identity while the
			// bounds are measured, so the center comes from the unscaled, unrotated model; both
			// are restored right after.
			if (!ignoreScale)
			{
				this.transform.localScale = Vector3.one;
				this.transform.localEulerAngles = Vector3.zero;
			}

			var aabb = DefaultComponentUI.GetTargetObjectGroupWorldAABB(this.gameObject);
			this.transform.localScale = previousLocalScale;
			this.transform.localEulerAngles = previousLocalRotation;
			pivotPoint = aabb.Center;
		}
		else if (handlePositionValue == 1)
		{
			pivotPoint = this.transform.position;

		}
		else if (handlePositionValue == 2)
		{
			Vector3 p = this.transform.position;
			float x = worldCustomPoint.x;
			float y = worldCustomPoint.y;
			float z = worldCustomPoint.z;
			Vector3 _relativeCustomPosition = new Vector3(x, y, z);
			// Example: position (4,0,2) and worldCustomPoint (0,1.5,0) give a pivot of (4,1.5,2).
			pivotPoint = p + _relativeCustomPosition;

		}
		return pivotPoint;
	}

	public void UpdateGizmoUiOnUsingCustomWorldPoint()
	{
		if (handlePositionValue == 2)
		{
			Vector3 p = this.transform.position;
			Vector3 _relativeCustomPosition = this.worldCustomPoint;
			Vector3 _currentCustomPivot = p + _relativeCustomPosition;

			Builder.Instance.rtObjectSelectionGizmos.SetCustomWorldPivot(_currentCustomPivot);
			Builder.Instance.rtObjectSelectionGizmos.SetTransformPivot(RLD.GizmoObjectTransformPivot.CustomWorldPivot);
		}
	}

	public string ReturnValuesStringToSaveData()
	{
		// Each part is followed by HomeBuilder.partSepratingChar, so the string ends with a
		// separator. The order is type information, spaceValue, handlePositionValue, custom point,
		// tag and layer, and LoadValuesFromStringData reads them back by the same indexes.
		string str = ""; ;

		//component type
		str = str + HomeBuilder.ReturnStringTypeOfComponentInformationData(this,this.gameObject) + HomeBuilder.partSepratingChar;
		//space value
		str = str + spaceValue.ToString() + HomeBuilder.partSepratingChar;
		str = str + handlePositionValue.ToString() + HomeBuilder.partSepratingChar;
		Vector3 roundPos = HomeBuilder.RoundVector(worldCustomPoint, 6);

		// Invariant culture keeps a period as the decimal separator on any locale; rounded
		// components 0.5, 1 and -2 are written as (0.5,1,-2).
		string roundX = roundPos.x.ToString(CultureInfo.InvariantCulture);
		string roundY = roundPos.y.ToString(CultureInfo.InvariantCulture);
		string roundZ = roundPos.z.ToString(CultureInfo.InvariantCulture);
		str = str  + "(" + roundX + "," + roundY + "," + roundZ + ")" + HomeBuilder.partSepratingChar;
		str = str + tag + HomeBuilder.partSepratingChar;
		str = str + layer + HomeBuilder.partSepratingChar;
		return str;
	}

	/// <summary>
	/// data[0] holds the type part and is not read here. Indexes 1 to 3 are required, and int.Parse
	/// throws on non-numeric text. Tag and layer are read only when the array is long enough;
	/// otherwise they keep their current values.
	/// </summary>
	public void LoadValuesFromStringData(string[] data)
	{
		spaceValue = int.Parse(data[1]);
		handlePositionValue = int.Parse(data[2]);
		worldCustomPoint = HomeBuilder.ConvertStringToVector3(data[3]);
		if (data.Length > 4)
		{
			tag = data[4];
		}
		if (data.Length > 5)
		{
			layer = data[5];
		}
	}

	public void SetInitialValuesForObject()
	{

	}

	public void LoadObjectBackToInitialValues()
	{

	}

}
