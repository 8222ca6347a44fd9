/*
 * Turns a builder-placed object into a physics body while the component is on: SetOn creates or
 * reuses a Rigidbody and pushes the stored mass, drag, gravity, freeze flags and a fresh physics
 * material onto it and its colliders, and SetOff destroys that Rigidbody. Start, HandleEvent and
 * ApplyDuplication choose which of the two runs, based on isOn and on matched enable, disable or
 * toggle events. The settings round-trip through a brace-separated string that
 * ReturnValuesStringToSaveData writes and LoadValuesFromStringData reads back in the same field
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class RigidbodyComponentCode : MonoBehaviour, IComponentCode
{
	public bool isOn = true;

	public EventComponent eventToEnable;

	public EventComponent eventToDisable;

	public EventComponent eventToToggle;

	public float mass = 1f;

	public float drag;

	public float angularDrag = 0.05f;

	public bool useGravity = true;

	/// <summary>
	/// SetOn clamps this to at most 1 before giving it to the physics material; values below 0 are
	/// passed on unchanged.
	/// </summary>
	public float bounce;

	public float friction = 0.6f;

	public bool freezXposition;

	public bool freezYposition;

	public bool freezZposition;

	public bool freezXrotation;

	public bool freezYrotation;

	public bool freezZrotation;

	/// <summary>
	/// SetOn fetches or creates this lazily and SetOff destroys it; once the deferred destroy has
	/// happened, Unity's null check reads it as null, so the next SetOn adds a fresh Rigidbody.
	/// </summary>
	public Rigidbody rb;

	public string customName { get; set; }

	public string orderName { get; set; }

	public string id { get; set; }

	public ComponentType ComponentType { get; set; }

	public LandCode landCode { get; set; }

	public void Start()
	{
		// The component has to sit below a LandCode in the hierarchy, because the limit check
		// right after this dereferences landCode.
		if (landCode == null)
		{
			for (Transform transform = base.transform.parent; transform != null && landCode == null; transform = transform.parent)
			{
				landCode = transform.GetComponent<LandCode>();
			}
		}
		// When the land already holds as many components of this type as allowed, this one removes
		// itself from the model's list and is destroyed before any physics is applied.
		if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
		{
			BuilderCreatedModel component = GetComponent<BuilderCreatedModel>();
			if (component.attachedComponents.Contains(this))
			{
				component.attachedComponents.Remove(this);
			}
			// Start returns right after DestroyImmediate, so the SetOn check below does not run in
			// that case.
			UnityEngine.Object.DestroyImmediate(this);
			return;
		}
		// Physics is only switched on while the player is not building on the land.
		if (!InGamePermissionManager.Instance.IsBuildingOnLand && isOn)
		{
			SetOn();
		}
	}

	public void ApplyDuplication(IComponentCode icomComponentCode)
	{
		RigidbodyComponentCode rigidbodyComponentCode = icomComponentCode as RigidbodyComponentCode;
		isOn = rigidbodyComponentCode.isOn;
		eventToEnable = HomeBuilder.DuplicateEventFromSource(rigidbodyComponentCode.eventToEnable);
		eventToDisable = HomeBuilder.DuplicateEventFromSource(rigidbodyComponentCode.eventToDisable);
		eventToToggle = HomeBuilder.DuplicateEventFromSource(rigidbodyComponentCode.eventToToggle);
		mass = rigidbodyComponentCode.mass;
		drag = rigidbodyComponentCode.drag;
		angularDrag = rigidbodyComponentCode.angularDrag;
		useGravity = rigidbodyComponentCode.useGravity;
		bounce = rigidbodyComponentCode.bounce;
		friction = rigidbodyComponentCode.friction;
		freezXposition = rigidbodyComponentCode.freezXposition;
		freezYposition = rigidbodyComponentCode.freezYposition;
		freezZposition = rigidbodyComponentCode.freezZposition;
		freezXrotation = rigidbodyComponentCode.freezXrotation;
		freezYrotation = rigidbodyComponentCode.freezYrotation;
		freezZrotation = rigidbodyComponentCode.freezZrotation;
		// The on state is applied after the physics values are copied, so SetOn here uses the
		// source's values.
		if (isOn)
		{
			SetOn();
		}
		else
		{
			SetOff();
		}
	}

	private void FixedUpdate()
	{
		// The lookup only runs when landCode is null and the player's entered land is null as
		// well, since that equality has to hold first.
		if (!InGamePermissionManager.Instance.IsBuildingOnLand && !(rb == null) && isOn && ReferenceManager.Instance.mainPlayerEnteredLand == landCode && landCode == null)
		{
			for (Transform transform = base.transform.parent; transform != null && landCode == null; transform = transform.parent)
			{
				landCode = transform.GetComponent<LandCode>();
			}
		}
	}

	public void HandleEvent(EventComponent eventToRise)
	{
		// The three checks are independent, so an event that matches several fields applies them
		// in turn: toggle, then enable, then disable. Disable wins if it also matches.
		if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
		{
			isOn = !isOn;
			if (isOn)
			{
				SetOn();
			}
			else
			{
				SetOff();
			}
		}
		if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
		{
			isOn = true;
			SetOn();
		}
		if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
		{
			isOn = false;
			SetOff();
		}
	}

	public void SetOn()
	{
		// Nothing is applied while a Builder instance exists, so in that mode this method adds no
		// Rigidbody.
		if (!(Builder.Instance != null))
		{
			if (rb == null)
			{
				rb = GetComponent<Rigidbody>();
				if (rb == null)
				{
					rb = base.gameObject.AddComponent<Rigidbody>();
				}
			}
			rb.mass = mass;
			rb.drag = drag;
			rb.angularDrag = angularDrag;
			rb.useGravity = useGravity;
			RigidbodyConstraints rigidbodyConstraints = RigidbodyConstraints.None;
			if (freezXposition)
			{
				rigidbodyConstraints |= RigidbodyConstraints.FreezePositionX;
			}
			if (freezYposition)
			{
				rigidbodyConstraints |= RigidbodyConstraints.FreezePositionY;
			}
			if (freezZposition)
			{
				rigidbodyConstraints |= RigidbodyConstraints.FreezePositionZ;
			}
			if (freezXrotation)
			{
				rigidbodyConstraints |= RigidbodyConstraints.FreezeRotationX;
			}
			if (freezYrotation)
			{
				rigidbodyConstraints |= RigidbodyConstraints.FreezeRotationY;
			}
			if (freezZrotation)
			{
				rigidbodyConstraints |= RigidbodyConstraints.FreezeRotationZ;
			}
			rb.constraints = rigidbodyConstraints;
			// Each call makes a new material, and every collider found below shares it.
			PhysicMaterial physicMaterial = new PhysicMaterial();
			if (bounce > 1f)
			{
				bounce = 1f;
			}
			physicMaterial.bounciness = bounce;
			physicMaterial.dynamicFriction = friction;
			// Colliders on this object and its children get the material, and mesh colliders are
			// made convex, which Unity needs for a MeshCollider on a non-kinematic Rigidbody.
			List<Collider> list = GetComponents<Collider>().ToList();
			list.AddRange(GetComponentsInChildren<Collider>());
			foreach (Collider item in list)
			{
				if (item is MeshCollider)
				{
					(item as MeshCollider).convex = true;
				}
				item.material = physicMaterial;
			}
			rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
			// With all six axes frozen the body is made kinematic; with only five frozen flags it
			// stays dynamic.
			if (freezXposition && freezYposition && freezZposition && freezXrotation && freezYrotation && freezZrotation)
			{
				rb.isKinematic = true;
			}
		}
	}

	public void SetOff()
	{
		// The cast uses Unity's object bool operator, so an already destroyed Rigidbody is
		// skipped; Destroy itself takes effect at the end of the frame.
		if ((bool)rb)
		{
			UnityEngine.Object.Destroy(rb);
		}
	}

	public void OnPlayerEnterTheLand()
	{
	}

	public void OnDestroy()
	{
	}

	public List<EventComponent> MyEvents()
	{
		return new List<EventComponent> { eventToEnable, eventToDisable, eventToToggle };
	}

	public string ReturnValuesStringToSaveData()
	{
		string text = "";
		// Fields are joined with '{', including a trailing one, and LoadValuesFromStringData reads
		// them from data[1] on in this exact order, so a new field must be added at the same
		// position in both. Floats use the invariant culture, so 1.5 is always written as "1.5",
		// and bools are written as True or False, which bool.Parse reads back.
		return text
			+ HomeBuilder.ReturnStringTypeOfComponentInformationData(this, base.gameObject)
			+ "{"
			+ isOn
			+ "{"
			+ HomeBuilder.EventToString(eventToEnable)
			+ "{"
			+ HomeBuilder.EventToString(eventToDisable)
			+ "{"
			+ HomeBuilder.EventToString(eventToToggle)
			+ "{"
			+ mass.ToString(CultureInfo.InvariantCulture)
			+ "{"
			+ drag.ToString(CultureInfo.InvariantCulture)
			+ "{"
			+ angularDrag.ToString(CultureInfo.InvariantCulture)
			+ "{"
			+ useGravity
			+ "{"
			+ bounce.ToString(CultureInfo.InvariantCulture)
			+ "{"
			+ friction.ToString(CultureInfo.InvariantCulture)
			+ "{"
			+ freezXposition
			+ "{"
			+ freezYposition
			+ "{"
			+ freezZposition
			+ "{"
			+ freezXrotation
			+ "{"
			+ freezYrotation
			+ "{"
			+ freezZrotation
			+ "{";
	}

	public void LoadValuesFromStringData(string[] data)
	{
		// Only the fields are set here; the Rigidbody does not change until SetOn runs.
		isOn = bool.Parse(data[1]);
		eventToEnable = HomeBuilder.StringToEvent(data[2]);
		eventToDisable = HomeBuilder.StringToEvent(data[3]);
		eventToToggle = HomeBuilder.StringToEvent(data[4]);
		mass = float.Parse(data[5], CultureInfo.InvariantCulture);
		drag = float.Parse(data[6], CultureInfo.InvariantCulture);
		angularDrag = float.Parse(data[7], CultureInfo.InvariantCulture);
		useGravity = bool.Parse(data[8]);
		bounce = float.Parse(data[9], CultureInfo.InvariantCulture);
		friction = float.Parse(data[10], CultureInfo.InvariantCulture);
		freezXposition = bool.Parse(data[11]);
		freezYposition = bool.Parse(data[12]);
		freezZposition = bool.Parse(data[13]);
		freezXrotation = bool.Parse(data[14]);
		freezYrotation = bool.Parse(data[15]);
		freezZrotation = bool.Parse(data[16]);
	}

	public void SetInitialValuesForObject()
	{
	}

	public void LoadObjectBackToInitialValues()
	{
	}
}
