/*
 * Lets a placed object turn player clicks into events on its land. Start removes the component
 * when the land's limit for its type is already reached. HandleEvent sets the isOn flag from three
 * configured events, and SendOnClickEvent queues onClickSendEvent on the land. The save and load
 * methods share one '{'-separated field order, and ApplyDuplication copies the same fields from
 * another instance, passing each event through HomeBuilder.DuplicateEventFromSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClickInputComponentCode : MonoBehaviour, IComponentCode
{
	public string customName { get; set; }

	public string orderName { get; set; }

	public string id { get; set; }

	public ComponentType ComponentType { get; set; }

	public EventComponent eventToEnable;

	public EventComponent eventToDisable;

	public EventComponent eventToToggle;

	public EventComponent onClickSendEvent;

	public string descriptionName;

	public bool isOn = true;

	public int distanceNeed;

	public LandCode landCode { get; set; }

	public void Start()
	{
		if (landCode == null)
		{
			landCode = LandCode.GetLandForComponents(gameObject);
		}
		// When the limit is hit, the component unlinks itself from the model's attachedComponents
		// list before DestroyImmediate, so the model no longer lists a destroyed component.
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
		ClickInputComponentCode clickInputComponentCode = icomComponentCode as ClickInputComponentCode;
		isOn = clickInputComponentCode.isOn;
		eventToEnable = HomeBuilder.DuplicateEventFromSource(clickInputComponentCode.eventToEnable);
		eventToDisable = HomeBuilder.DuplicateEventFromSource(clickInputComponentCode.eventToDisable);
		eventToToggle = HomeBuilder.DuplicateEventFromSource(clickInputComponentCode.eventToToggle);
		onClickSendEvent = HomeBuilder.DuplicateEventFromSource(clickInputComponentCode.onClickSendEvent);
		descriptionName = clickInputComponentCode.descriptionName;
		distanceNeed = clickInputComponentCode.distanceNeed;
	}

	/// <summary>
	/// The three checks run in sequence, so an event matching several fields gets each effect in
	/// turn: one matching both eventToEnable and eventToToggle sets isOn true and then flips it to
	/// false.
	/// </summary>
	public void HandleEvent(EventComponent eventToRise)
	{
		if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
		{
			isOn = true;
		}
		if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
		{
			isOn = false;
		}
		if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
		{
			isOn = !isOn;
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
		return new List<EventComponent> { eventToEnable, eventToDisable, eventToToggle, onClickSendEvent };
	}

	/// <summary>
	/// After the leading type data, the fields are written in this order, each followed by '{':
	/// isOn, enable, disable, onClickSend, descriptionName, toggle, distanceNeed.
	/// LoadValuesFromStringData reads them back from index 1 in the same order.
	/// </summary>
	public string ReturnValuesStringToSaveData()
	{
		return HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{" + isOn + "{" + HomeBuilder.EventToString(eventToEnable) + "{" + HomeBuilder.EventToString(eventToDisable) + "{" + HomeBuilder.EventToString(onClickSendEvent) + "{" + descriptionName + "{" + HomeBuilder.EventToString(eventToToggle) + "{" + distanceNeed + "{";
	}

	public void LoadValuesFromStringData(string[] data)
	{
		isOn = bool.Parse(data[1]);
		eventToEnable = HomeBuilder.StringToEvent(data[2]);
		eventToDisable = HomeBuilder.StringToEvent(data[3]);
		onClickSendEvent = HomeBuilder.StringToEvent(data[4]);
		descriptionName = data[5];
		eventToToggle = HomeBuilder.StringToEvent(data[6]);
		// A record with no eighth field, or one that is not an integer, leaves distanceNeed at its
		// previous value, because any exception here is swallowed.
		try
		{
			distanceNeed = int.Parse(data[7]);
		}
		catch (Exception)
		{
		}
	}

	public void SendOnClickEvent()
	{
		if (landCode == null)
		{
			landCode = LandCode.GetLandForComponents(gameObject);
		}
		// The event is queued when the cursor is locked, or on a mobile platform while in-game
		// permissions are not frozen; otherwise the click is ignored.
		bool isMobileAndNotFrozen = !InGamePermissionManager.Instance.IsFreezed && GameConfig.Get().IsMobilePlatform();
		if (!CursorManager.IsUnLocked() || isMobileAndNotFrozen)
		{
			landCode.AddNewEventToList(onClickSendEvent);
		}
	}

	public void SetInitialValuesForObject()
	{
	}

	public void LoadObjectBackToInitialValues()
	{
	}
}
