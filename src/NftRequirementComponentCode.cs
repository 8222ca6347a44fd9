/*
 * Builder component that, when its trigger event fires, checks whether the player holds every
 * listed NFT and queues one of two follow-up events on its land. Token ids live in nftList and are
 * filled by ApplyDuplication, LoadValuesFromStringData or the editor UI.
 * ReturnValuesStringToSaveData writes them in the layout LoadValuesFromStringData reads.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NftRequirementComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }

    public LandCode landCode { get; set; }

    public List<string> nftList = new List<string>();

    public EventComponent eventToCheck;
    public EventComponent requirementsMetEvent;
    public EventComponent requirementsNotMetEvent;

    /// <summary>
    /// If the land has reached its limit for this component type, the component detaches from the
    /// model's attachedComponents and destroys itself at once, so it never handles events.
    /// </summary>
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel createdModel = GetComponent<BuilderCreatedModel>();
            if (createdModel.attachedComponents.Contains(this))
            {
                createdModel.attachedComponents.Remove(this);
            }

            GameObject.DestroyImmediate(this);
            return;
        }
    }

    /// <summary>
    /// The source must be an NftRequirementComponentCode. Events are duplicated rather than shared,
    /// and ids are appended to any already in nftList.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        NftRequirementComponentCode componentCode = icomComponentCode as NftRequirementComponentCode;

        this.eventToCheck = HomeBuilder.DuplicateEventFromSource(componentCode.eventToCheck);
        this.requirementsMetEvent = HomeBuilder.DuplicateEventFromSource(componentCode.requirementsMetEvent);
        this.requirementsNotMetEvent = HomeBuilder.DuplicateEventFromSource(componentCode.requirementsNotMetEvent);

        for (int i = 0; i < componentCode.nftList.Count; i++)
        {
            this.nftList.Add(componentCode.nftList[i]);
        }
    }

    /// <summary>
    /// Empty ids are ignored, and the loop stops at the first token the player lacks: no entry, or
    /// Supply "0". An empty list therefore counts as met. Example: with ids A and B, where A has
    /// Supply "1" and B is missing, requirementsNotMetEvent is queued.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToCheck))
        {
            bool hasRequirement = true;
            for (int i = 0; i < nftList.Count; i++)
            {
                if (!string.IsNullOrEmpty(nftList[i]))
                {
                    Nft_new playerNft = SceneContent.Get().ReturnNftByTokenId(nftList[i]);

                    if (playerNft == null || playerNft.Supply == "0")
                    {
                        hasRequirement = false;
                        break;
                    }
                }
            }

            if (hasRequirement)
            {
                // Requirements are met
                landCode.AddNewEventToList(requirementsMetEvent);
            }
            else
            {
                // Requirements are not met
                landCode.AddNewEventToList(requirementsNotMetEvent);
            }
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
        return new List<EventComponent>() { eventToCheck, requirementsMetEvent, requirementsNotMetEvent };
    }

    /// <summary>
    /// Layout is the component header, then "{", then the three events each followed by "{", then
    /// each id followed by "[", then a closing "{". Two ids A and B end in "{A[B[{".
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string stringData = "";
        stringData = stringData + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";

        stringData = stringData + HomeBuilder.EventToString(eventToCheck) + "{";
        stringData = stringData + HomeBuilder.EventToString(requirementsMetEvent) + "{";
        stringData = stringData + HomeBuilder.EventToString(requirementsNotMetEvent) + "{";

        for (int i = 0; i < nftList.Count; i++)
        {
            stringData = stringData + nftList[i] + "[";
        }
        stringData += "{";

        return stringData;
    }

    /// <summary>
    /// data[1] to data[3] hold the events and data[4] the id block. Splitting "A[B[" on '[' leaves
    /// a trailing empty piece, which is skipped. Ids are added to whatever nftList already holds.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        eventToCheck = HomeBuilder.StringToEvent(data[1]);
        requirementsMetEvent = HomeBuilder.StringToEvent(data[2]);
        requirementsNotMetEvent = HomeBuilder.StringToEvent(data[3]);

        string[] itemIds = data[4].Split('[');
        for (int i = 0; i < itemIds.Length; i++)
        {
            if (itemIds[i] != "" && itemIds[i] != " ")
            {
                nftList.Add(itemIds[i]);
            }
        }
    }

    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }
}
