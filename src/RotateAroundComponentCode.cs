/*
 * Moves its object every frame while it is on and the main player is on its land. Depending on
 * targetType 0, 1 or 2, it spins the object in place around axis with optional per-axis angle
 * limits, orbits it around another object on the land found by targetId, or orbits it around the
 * player. A separate follower object is kept at the same position and turned by the same yaw
 * change each frame. Events only flip isOn, which Update reads, and the settings are saved to and
 * loaded from a brace-separated string in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class RotateAroundComponentCode : MonoBehaviour, IComponentCode
{
	public bool isOn = true;

	public EventComponent eventToEnable;

	public EventComponent eventToDisable;

	public EventComponent eventToToggle;

	public float rotateSpeed = 100f;

	/// <summary>
	/// Id of the object to orbit when targetType is 1, looked up on the land by
	/// FindObjectInLandByObjectId.
	/// </summary>
	public string targetId = "";

	public int targetType;

	public float desiredRange = 1f;

	/// <summary>
	/// Its direction is the rotation axis in every mode, and in the orbit modes its length is also
	/// the orbit radius, so (0,3,0) orbits about world up at distance 3.
	/// </summary>
	public Vector3 axis;

	public float xAxislimitMin;

	public float xAxislimitMax;

	public float yAxislimitMin;

	public float yAxislimitMax;

	public float zAxislimitMin;

	public float zAxislimitMax;

	private GameObject parentObject;

	private string parentObjectId;

	public GameObject followerobject;

	/// <summary>
	/// Yaw from the previous frame; it starts at 0, so on the first frame the follower turns by the
	/// object's full current y angle.
	/// </summary>
	private float prevYAngle;

	/// <summary>
	/// Signed Euler angles are kept between frames because transform.eulerAngles reports 0 to 360
	/// and the clamp limits may be negative.
	/// </summary>
	private Vector3 spinEuler;

	public string customName { get; set; }

	public string orderName { get; set; }

	public string id { get; set; }

	public ComponentType ComponentType { get; set; }

	public LandCode landCode { get; set; }

	public void Start()
	{
		if (landCode == null)
		{
			for (Transform transform = base.transform.parent; transform != null && landCode == null; transform = transform.parent)
			{
				landCode = transform.GetComponent<LandCode>();
			}
		}
		// Once the land has reached its limit for this type, the component leaves the model's list
		// and destroys itself immediately.
		if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
		{
			BuilderCreatedModel component = GetComponent<BuilderCreatedModel>();
			if (component.attachedComponents.Contains(this))
			{
				component.attachedComponents.Remove(this);
			}
			UnityEngine.Object.DestroyImmediate(this);
		}
	}

	public void ApplyDuplication(IComponentCode icomComponentCode)
	{
		RotateAroundComponentCode rotateAroundComponentCode = icomComponentCode as RotateAroundComponentCode;
		isOn = rotateAroundComponentCode.isOn;
		eventToEnable = HomeBuilder.DuplicateEventFromSource(rotateAroundComponentCode.eventToEnable);
		eventToDisable = HomeBuilder.DuplicateEventFromSource(rotateAroundComponentCode.eventToDisable);
		eventToToggle = HomeBuilder.DuplicateEventFromSource(rotateAroundComponentCode.eventToToggle);
		targetType = rotateAroundComponentCode.targetType;
		axis = rotateAroundComponentCode.axis;
		rotateSpeed = rotateAroundComponentCode.rotateSpeed;
		xAxislimitMin = rotateAroundComponentCode.xAxislimitMin;
		xAxislimitMax = rotateAroundComponentCode.xAxislimitMax;
		yAxislimitMin = rotateAroundComponentCode.yAxislimitMin;
		yAxislimitMax = rotateAroundComponentCode.yAxislimitMax;
		zAxislimitMin = rotateAroundComponentCode.zAxislimitMin;
		zAxislimitMax = rotateAroundComponentCode.zAxislimitMax;
		targetId = rotateAroundComponentCode.targetId;
	}

	public void HandleEvent(EventComponent eventToRise)
	{
		// Only the flag changes, and Update picks it up on the next frame. If one event matches
		// several fields, disable is applied last and wins.
		if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
		{
			isOn = !isOn;
		}
		if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
		{
			isOn = true;
		}
		if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
		{
			isOn = false;
		}
	}

	public void OnPlayerEnterTheLand()
	{
	}

	private void Update()
	{
		if (!isOn)
		{
			return;
		}
		if (ReferenceManager.Instance.mainPlayerEnteredLand != landCode)
		{
			return;
		}
		if (targetType == 0)
		{
			// If something else rotated the object since the last frame, the cached angles are
			// reset from the transform so the spin continues from its real orientation.
			if (base.transform.rotation != Quaternion.Euler(spinEuler))
			{
				spinEuler = base.transform.eulerAngles;
			}
			// For example, axis (0,1,0), speed 100 and a 0.02 s frame add 2 degrees to y.
			Vector3 vector = spinEuler + axis.normalized * rotateSpeed * Time.deltaTime;
			// NormalizeAngle brings each angle into -180..180, so a y of 350 becomes -10 and
			// limits such as -30..30 can clamp it directly.
			vector.x = NormalizeAngle(vector.x);
			vector.y = NormalizeAngle(vector.y);
			vector.z = NormalizeAngle(vector.z);
			// An axis whose min and max are both 0 counts as unlimited rather than locked at 0.
			bool flag = xAxislimitMin == 0f && xAxislimitMax == 0f;
			bool flag2 = yAxislimitMin == 0f && yAxislimitMax == 0f;
			bool flag3 = zAxislimitMin == 0f && zAxislimitMax == 0f;
			if (!flag)
			{
				vector.x = Mathf.Clamp(vector.x, xAxislimitMin, xAxislimitMax);
			}
			if (!flag2)
			{
				vector.y = Mathf.Clamp(vector.y, yAxislimitMin, yAxislimitMax);
			}
			if (!flag3)
			{
				vector.z = Mathf.Clamp(vector.z, zAxislimitMin, zAxislimitMax);
			}
			spinEuler = vector;
			base.transform.eulerAngles = vector;
		}
		else if (targetType == 1)
		{
			if (parentObject == null || parentObjectId != targetId)
			{
				// The target is looked up again every frame while it is not found or targetId has
				// changed; an unknown targetId just makes this branch do nothing.
				parentObjectId = targetId;
				parentObject = landCode.FindObjectInLandByObjectId(targetId);
			}
			if (parentObject != null)
			{
				base.transform.RotateAround(parentObject.transform.position, axis.normalized, rotateSpeed * Time.deltaTime);
				Vector3 vector2 = base.transform.position - parentObject.transform.position;
				// RotateAround keeps the current distance; the offset is then rescaled to
				// axis.magnitude, which puts the object on a sphere of that radius around the
				// target.
				vector2 = vector2.normalized * axis.magnitude;
				base.transform.position = parentObject.transform.position + vector2;
			}
		}
		else if (targetType == 2)
		{
			// Same orbit as targetType 1, but around the player's movement transform, so the orbit
			// centre moves with the player.
			base.transform.RotateAround(ReferenceManager.Instance.playerMovments.transform.position, axis.normalized, rotateSpeed * Time.deltaTime);
			Vector3 vector3 = base.transform.position - ReferenceManager.Instance.playerMovments.transform.position;
			vector3 = vector3.normalized * axis.magnitude;
			base.transform.position = ReferenceManager.Instance.playerMovments.transform.position + vector3;
		}
		if (followerobject == null)
		{
			// Created on first use under the second child of ReferenceManager's transform, and
			// destroyed in OnDestroy.
			followerobject = new GameObject("Follower Object");
			followerobject.transform.parent = ReferenceManager.Instance.transform.GetChild(1);
		}
		followerobject.transform.position = base.transform.position;
		// The yaw difference still works across the wrap: going from 350 to 10 gives -340, which
		// is the same turn as +20. Only y is passed on; pitch and roll are not followed.
		float num = base.transform.eulerAngles.y - prevYAngle;
		followerobject.transform.eulerAngles += new Vector3(0f, num, 0f);
		prevYAngle = base.transform.eulerAngles.y;
	}

	private float NormalizeAngle(float angle)
	{
		// Brings an angle into -180..180 in whole turns; for example, 540 becomes 180 and -200
		// becomes 160.
		while (angle > 180f)
		{
			angle -= 360f;
		}
		while (angle < -180f)
		{
			angle += 360f;
		}
		return angle;
	}

	public void OnDestroy()
	{
		if ((bool)followerobject)
		{
			UnityEngine.Object.Destroy(followerobject);
		}
	}

	public List<EventComponent> MyEvents()
	{
		return new List<EventComponent> { eventToEnable, eventToDisable, eventToToggle };
	}

	public string ReturnValuesStringToSaveData()
	{
		string text = "";
		text = text + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, base.gameObject) + "{";
		text = text + isOn + "{";
		text = text + HomeBuilder.EventToString(eventToEnable) + "{";
		text = text + HomeBuilder.EventToString(eventToDisable) + "{";
		text = text + HomeBuilder.EventToString(eventToToggle) + "{";
		Vector3 vector = HomeBuilder.RoundVector(axis, 3);
		string text2 = vector.x.ToString(CultureInfo.InvariantCulture);
		string text3 = vector.y.ToString(CultureInfo.InvariantCulture);
		string text4 = vector.z.ToString(CultureInfo.InvariantCulture);
		// The axis is rounded to three decimals and written as (x,y,z). Its commas are not the '{'
		// separator, so it stays one field, which ConvertStringToVector3 reads back as data[5].
		text = text + "(" + text2 + "," + text3 + "," + text4 + "){";
		text = text + rotateSpeed.ToString(CultureInfo.InvariantCulture) + "{";
		text = text + targetId + "{";
		text = text + targetType + "{";
		text = text + xAxislimitMin.ToString(CultureInfo.InvariantCulture) + "{";
		text = text + xAxislimitMax.ToString(CultureInfo.InvariantCulture) + "{";
		text = text + yAxislimitMin.ToString(CultureInfo.InvariantCulture) + "{";
		text = text + yAxislimitMax.ToString(CultureInfo.InvariantCulture) + "{";
		text = text + zAxislimitMin.ToString(CultureInfo.InvariantCulture) + "{";
		return text + zAxislimitMax.ToString(CultureInfo.InvariantCulture) + "{";
	}

	public void LoadValuesFromStringData(string[] data)
	{
		isOn = bool.Parse(data[1]);
		eventToEnable = HomeBuilder.StringToEvent(data[2]);
		eventToDisable = HomeBuilder.StringToEvent(data[3]);
		eventToToggle = HomeBuilder.StringToEvent(data[4]);
		axis = HomeBuilder.ConvertStringToVector3(data[5]);
		rotateSpeed = float.Parse(data[6], CultureInfo.InvariantCulture);
		targetId = data[7];
		targetType = int.Parse(data[8]);
		// The limits have their own try block. If data has fewer than 15 entries or a limit fails
		// to parse, the limits parsed so far are kept and the rest keep their current values,
		// while the earlier fields are already loaded.
		try
		{
			xAxislimitMin = float.Parse(data[9], CultureInfo.InvariantCulture);
			xAxislimitMax = float.Parse(data[10], CultureInfo.InvariantCulture);
			yAxislimitMin = float.Parse(data[11], CultureInfo.InvariantCulture);
			yAxislimitMax = float.Parse(data[12], CultureInfo.InvariantCulture);
			zAxislimitMin = float.Parse(data[13], CultureInfo.InvariantCulture);
			zAxislimitMax = float.Parse(data[14], CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
		}
	}

	public void SetInitialValuesForObject()
	{
	}

	public void LoadObjectBackToInitialValues()
	{
	}
}
