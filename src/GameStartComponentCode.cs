/*
 * Game-start component placed on a built model. It starts the land's game either when a matching
 * event is raised or automatically when the player enters the land, and it saves and loads its
 * settings as a string. HandleEvent and OnPlayerEnterTheLand both run the GameStarted coroutine,
 * and its started flag lets only the first run act. That run queues onGameStartedEvent on the land
 * and looks up the land's prize component. If a prize exists, it reports the start to the server
 * and, in engineer mode, shows a brief popup. ApplyDuplication, ReturnValuesStringToSaveData and
 * LoadValuesFromStringData all copy the same three settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class GameStartComponentCode : MonoBehaviour,IComponentCode
{
    
    public EventComponent eventToStart;
    public EventComponent onGameStartedEvent; 
    public bool autoStart = true;
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    
    /// <summary>
    /// Set on the first GameStarted run and never cleared here, so a component starts its game at
    /// most once in its lifetime.
    /// </summary>
    private bool started;

    public void Start()
    {
        // landCode may already be assigned before Start; otherwise it is looked up from this
        // GameObject.
        if (landCode == null)
            landCode = LandCode.GetLandForComponents(gameObject);
        
        // When the land reports the limit reached for this component type, the component removes
        // itself from the model's attached list and is destroyed at once.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            var buildModel = GetComponent<BuilderCreatedModel>();
            if (buildModel.attachedComponents.Contains(this))
            {
                buildModel.attachedComponents.Remove(this);
            }
            
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Assumes the source is a GameStartComponentCode; any other type leaves duplicatedCode
        // null.
        var duplicatedCode = icomComponentCode as GameStartComponentCode;
        eventToStart = HomeBuilder.DuplicateEventFromSource(duplicatedCode.eventToStart);
        onGameStartedEvent = HomeBuilder.DuplicateEventFromSource(duplicatedCode.onGameStartedEvent);
        autoStart = duplicatedCode.autoStart;
    }

    public void HandleEvent(EventComponent eventToRise)
    {


        if (HomeBuilder.EventIsMatch(eventToRise, this.eventToStart)) 
        {
            StartCoroutine(GameStarted());
        }
    }

    IEnumerator GameStarted()
    {
        if (started) yield break;
        
        started = true;
        
        landCode.AddNewEventToList(onGameStartedEvent);

        var prizeObject = landCode.ReturnSingleComponentFromLandByType(ComponentType.Prize);

        // With no prize on the land, the start event is still queued, but no server call or popup
        // happens.
        if (prizeObject == null)
            yield break;
        
        
        StartCoroutine(SendGameStartApi(prizeObject as PrizeComponentCode));
        if (SceneContent.Get().isEngineer)
        {
            var obPopup = Instantiate(ReferenceManager.Instance.enginearGameStartPopUp, ReferenceManager.Instance.enginearGameStartPopUp.transform.parent);
            obPopup.SetActive(true);
            // The popup copy removes itself after one second.
            Destroy(obPopup, 1f);
        }

        yield break;
    }
    
    
   public IEnumerator SendGameStartApi(PrizeComponentCode prizeComponentCode)
    {
        // The early return checks this component's own id, while the query string carries the
        // prize's id.
        if (string.IsNullOrEmpty(id))
        {
            yield break;
        }
        
        string endPointName = GameConfig.Get().endPointBaseURL + "index.aspx?action=startgame";
        
        endPointName += "&gameid="+prizeComponentCode.id;
        
        using (UnityWebRequest webRequest = UnityWebRequest.Get(endPointName))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            
            // Any failed result ends the coroutine; on success the body is read into a local and
            // nothing more is done with it.
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    yield break;
                case UnityWebRequest.Result.ProtocolError:
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    yield break;
                case UnityWebRequest.Result.Success:
                    var RequestData  = webRequest.downloadHandler.text;
                    break;
            }


         
        }
    }

    public void OnPlayerEnterTheLand()
    {
        if (autoStart)
        {
            StartCoroutine(GameStarted());
        }
    }

    public void OnDestroy()
    {
        
    }

    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>(){eventToStart,onGameStartedEvent};
    }

    public string ReturnValuesStringToSaveData()
    {
        // Each value is followed by '{' as a separator, in the order eventToStart, autoStart,
        // onGameStartedEvent, after the header text from HomeBuilder.
        var val = "";
        val += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject);
        val += "{";
        val += HomeBuilder.EventToString(eventToStart);
        val += "{";
        val+= autoStart.ToString();
        val+= "{";
        val+= HomeBuilder.EventToString(onGameStartedEvent);
        val+= "{";

        return val;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            eventToStart = HomeBuilder.StringToEvent(data[1]);
            autoStart = bool.Parse(data[2]);
            // The fourth entry is optional, so data holding only the start event and autoStart
            // still loads; onGameStartedEvent then keeps its current value.
            if (data.Length > 3)
            {
                onGameStartedEvent = HomeBuilder.StringToEvent(data[3]);
            }
        }
        catch (Exception e)
        {
            // A short array or an unparsable bool is logged instead of thrown, and any fields set
            // before the failure keep their new values.
            Debug.Log(e.Message);
            
        }

    }

    public void SetInitialValuesForObject()
    {
        
    }

    public void LoadObjectBackToInitialValues()
    {
        
    }
}
