/*
 * Holds a prize trigger on a built model: an event, a game name, and a verification state plus
 * baba and xp values copied from the land. On Start it binds to its land and removes itself if the
 * land is already at its limit for this component type. When a matching event arrives while the
 * state is 1, it sends an authorized GET to the server's reward action with the component id.
 * Saving writes fields that each end in '{', and loading restores only the event and game name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrizeComponentCode : MonoBehaviour, IComponentCode
{
    public EventComponent eventToGizePrize = null;
    public int currentState = -1; //-1 : not valied, 0: onProcess, 1:verified
    public string gameName = "";

    public int baba = 0;
    public int xp = 0;

    public string customName { get; set; }
    public string orderName { get; set; }

    public string id { get; set; }
    public ComponentType ComponentType { get; set; }

    public LandCode landCode { get; set; }
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }

        // At the limit the component leaves the model's attached list and destroys itself at once;
        // landCode is nulled first so OnDestroy returns early and leaves the land's state alone.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel BCM = GetComponent<BuilderCreatedModel>();
            if (BCM.attachedComponents.Contains(this))
            {
                BCM.attachedComponents.Remove(this);
            }
            landCode = null;
            DestroyImmediate(this);
            return;
        }

        // State and rewards always come from the land on Start, because loading restores only the
        // event and game name.
        currentState = landCode.currentState;

        baba = landCode.baba;
        xp = landCode.xp;
    }
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        PrizeComponentCode originalComponentCode = (icomComponentCode as PrizeComponentCode);
        // The event is passed through HomeBuilder.DuplicateEventFromSource, while the other fields
        // are assigned directly from the source component.
        eventToGizePrize = HomeBuilder.DuplicateEventFromSource(originalComponentCode.eventToGizePrize);
        gameName = originalComponentCode.gameName;
        currentState = originalComponentCode.currentState;
        baba = originalComponentCode.baba;
        xp = originalComponentCode.xp;
    }
    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToGizePrize))
        {
            // Only state 1 starts the reward request; in states -1 and 0 a matching event is
            // ignored.
            if (currentState == 1)
            {
                StartCoroutine(GiveLandGamePrize());
            }
        }
    }
    public IEnumerator GiveLandGamePrize()
    {
        if (string.IsNullOrEmpty(id))
        {

        }
        else
        {
            // The component id goes in as the gameid query parameter, and the player's access key
            // is sent as a bearer token.
            string called_url = (GameConfig.Get().endPointBaseURL + "index.aspx?action=savereward2");

            called_url += "&gameid=" + id;

            using (UnityEngine.Networking.UnityWebRequest webRequest = UnityEngine.Networking.UnityWebRequest.Get(called_url))
            {
                webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityEngine.Networking.UnityWebRequest.Result.ConnectionError:
                        Debug.LogWarning("Prize reward request failed: " + webRequest.error);
                        break;
                    case UnityEngine.Networking.UnityWebRequest.Result.DataProcessingError:
                        break;
                    case UnityEngine.Networking.UnityWebRequest.Result.ProtocolError:
                        Debug.LogWarning("Prize reward request failed: " + webRequest.error);
                        break;
                    case UnityEngine.Networking.UnityWebRequest.Result.Success:
                        string returnbody = webRequest.downloadHandler.text;
                        break;
                }
            }
        }

    }
    public void OnPlayerEnterTheLand()
    {

    }
    public void OnDestroy()
    {
        if (landCode == null) return;
        // Destroying this component while its land is in state 1 resets the land to -1.
        if (landCode.currentState == 1)
        {
            landCode.currentState = -1;
        }
    }
    public List<EventComponent> MyEvents()
    {
        return new() { eventToGizePrize };
    }
    public string ReturnValuesStringToSaveData()
    {
        string allString = "";
        // The fields are written in this order: the type and info header, the event, then the game
        // name. The loader reads data[1] as the event and data[2] as the name, so this order must
        // be kept.
        allString += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";
        allString += HomeBuilder.EventToString(eventToGizePrize) + "{";

        allString += HomeBuilder.TextToString(gameName) + "{";
        return allString;
    }
    public void LoadValuesFromStringData(string[] data)
    {
        eventToGizePrize = HomeBuilder.StringToEvent(data[1]);
        gameName = HomeBuilder.StringToText(data[2]);
    }

    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }
}
