/*
 * Switches the colliders of a placed object on and off in response to land events. The isOn flag
 * drives SetOn and SetOff, which enable or disable the object's own MeshCollider and BoxCollider
 * and those under each direct child that has no DefaultComponentCode. HandleEvent,
 * ApplyDuplication and LoadValuesFromStringData each set isOn and then apply it to the colliders.
 * The save string and the loader share one '{'-separated field order. Start removes the component
 * when the land's per-type limit is reached, and OnDestroy re-enables the colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionComponentCode : MonoBehaviour, IComponentCode
{
	public string customName { get; set; }

	public string orderName { get; set; }

	public string id { get; set; }

	public ComponentType ComponentType { get; set; }

	public bool isOn = true;

	public EventComponent eventToEnable;

	public EventComponent eventToDisable;

	public EventComponent eventToToggle;

	public LandCode landCode { get; set; }

	public void Start()
	{
		if (landCode == null)
		{
			landCode = LandCode.GetLandForComponents(gameObject);
		}
		// Destroying the component here also runs OnDestroy, which re-enables the colliders, so a
		// component removed for the limit leaves the object collidable.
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

	/// <summary>
	/// Beyond copying the fields, this applies the copied isOn to the colliders at once through
	/// SetOn or SetOff.
	/// </summary>
	public void ApplyDuplication(IComponentCode icomComponentCode)
	{
		CollisionComponentCode collisionComponentCode = icomComponentCode as CollisionComponentCode;
		isOn = collisionComponentCode.isOn;
		eventToEnable = HomeBuilder.DuplicateEventFromSource(collisionComponentCode.eventToEnable);
		eventToDisable = HomeBuilder.DuplicateEventFromSource(collisionComponentCode.eventToDisable);
		eventToToggle = HomeBuilder.DuplicateEventFromSource(collisionComponentCode.eventToToggle);
		if (isOn)
		{
			SetOn();
		}
		else
		{
			SetOff();
		}
	}

	public void HandleEvent(EventComponent eventToRise)
	{
		if (landCode == null)
		{
			landCode = LandCode.GetLandForComponents(gameObject);
		}
		// Toggle is checked before enable and disable, so an event matching several fields ends
		// with the last check it matches: toggle plus disable always ends off.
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

	/// <summary>
	/// A child carrying a DefaultComponentCode is skipped together with its whole subtree.
	/// GetComponentsInChildren without an argument also skips colliders on inactive objects, so
	/// those keep their state. For example, with children A (which has a DefaultComponentCode) and
	/// B, A's colliders stay untouched, while B's colliders and those of its descendants are
	/// enabled.
	/// </summary>
	private void SetOn()
	{
		if ((bool)GetComponent<MeshCollider>())
		{
			GetComponent<MeshCollider>().enabled = true;
		}
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < base.transform.childCount; i++)
		{
			if (!base.transform.GetChild(i).GetComponent<DefaultComponentCode>())
			{
				list.Add(base.transform.GetChild(i));
			}
		}
		List<MeshCollider> list2 = new List<MeshCollider>();
		for (int j = 0; j < list.Count; j++)
		{
			list2.AddRange(list[j].GetComponentsInChildren<MeshCollider>());
		}
		for (int k = 0; k < list2.Count; k++)
		{
			list2[k].enabled = true;
		}
		if ((bool)GetComponent<BoxCollider>())
		{
			GetComponent<BoxCollider>().enabled = true;
		}
		List<BoxCollider> list3 = new List<BoxCollider>();
		for (int l = 0; l < list.Count; l++)
		{
			list3.AddRange(list[l].GetComponentsInChildren<BoxCollider>());
		}
		for (int m = 0; m < list3.Count; m++)
		{
			list3[m].enabled = true;
		}
	}

	/// <summary>
	/// Mirror of SetOn with enabled set to false, using the same child filter.
	/// </summary>
	private void SetOff()
	{
		if ((bool)GetComponent<MeshCollider>())
		{
			GetComponent<MeshCollider>().enabled = false;
		}
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < base.transform.childCount; i++)
		{
			if (!base.transform.GetChild(i).GetComponent<DefaultComponentCode>())
			{
				list.Add(base.transform.GetChild(i));
			}
		}
		List<MeshCollider> list2 = new List<MeshCollider>();
		for (int j = 0; j < list.Count; j++)
		{
			list2.AddRange(list[j].GetComponentsInChildren<MeshCollider>());
		}
		for (int k = 0; k < list2.Count; k++)
		{
			list2[k].enabled = false;
		}
		if ((bool)GetComponent<BoxCollider>())
		{
			GetComponent<BoxCollider>().enabled = false;
		}
		List<BoxCollider> list3 = new List<BoxCollider>();
		for (int l = 0; l < list.Count; l++)
		{
			list3.AddRange(list[l].GetComponentsInChildren<BoxCollider>());
		}
		for (int m = 0; m < list3.Count; m++)
		{
			list3[m].enabled = false;
		}
	}

	public void OnPlayerEnterTheLand()
	{
	}

	public void OnDestroy()
	{
		// Turns back on the first Collider that GetComponent returns and the colliders that
		// SetOn switches, so removing this component does not leave them disabled.
		Collider rootCollider = GetComponent<Collider>();
		if (rootCollider != null)
		{
			rootCollider.enabled = true;
		}
		SetOn();
	}

	/// <summary>
	/// Lists the three events the component reacts to; this component sends none itself.
	/// </summary>
	public List<EventComponent> MyEvents()
	{
		return new List<EventComponent> { eventToEnable, eventToDisable, eventToToggle };
	}

	public string ReturnValuesStringToSaveData()
	{
		// Writes isOn, enable, disable and toggle after the type data, each closed by '{',
		// matching the indices LoadValuesFromStringData reads.
		return HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{" + isOn + "{" + HomeBuilder.EventToString(eventToEnable) + "{" + HomeBuilder.EventToString(eventToDisable) + "{" + HomeBuilder.EventToString(eventToToggle) + "{";
	}

	public void LoadValuesFromStringData(string[] data)
	{
		isOn = bool.Parse(data[1]);
		eventToEnable = HomeBuilder.StringToEvent(data[2]);
		eventToDisable = HomeBuilder.StringToEvent(data[3]);
		// A record with only four fields keeps the current eventToToggle.
		if (data.Length > 4)
		{
			eventToToggle = HomeBuilder.StringToEvent(data[4]);
		}
		if ((bool)GetComponent<MeshCollider>())
		{
			GetComponent<MeshCollider>().enabled = isOn;
		}
		// Unlike SetOn, this pass covers every active child, including those with a
		// DefaultComponentCode. The root's own colliders are set again here, because
		// GetComponentsInChildren includes the object itself.
		MeshCollider[] componentsInChildren = GetComponentsInChildren<MeshCollider>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enabled = isOn;
		}
		if ((bool)GetComponent<BoxCollider>())
		{
			GetComponent<BoxCollider>().enabled = isOn;
		}
		BoxCollider[] componentsInChildren2 = GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < componentsInChildren2.Length; i++)
		{
			componentsInChildren2[i].enabled = isOn;
		}
	}

	public void SetInitialValuesForObject()
	{
	}

	public void LoadObjectBackToInitialValues()
	{
	}
}
