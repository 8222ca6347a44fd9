/*
 * A builder component that, when its configured event is raised, rebuilds the land it sits on and
 * returns the player to that land. In Start it looks up the LandCode among its ancestors and
 * removes itself if the land has reached the limit for this type. The event survives saving,
 * loading and duplication through HomeBuilder's string and copy helpers.
 */
using System.Collections;
using UnityEngine;
public class ResetComponentCode : MonoBehaviour, IComponentCode
{
    public EventComponent eventToReset;
    public LandCode landCode { get; set; }

    public string customName { get; set; }
    public string orderName { get; set; }

    public string id { get; set; }
    public ComponentType ComponentType { get; set; }

    public void Start()
    {
        if (landCode == null)
        {
            // The search starts at the parent and walks up until a LandCode is found or the root
            // is passed.
            for (Transform t = transform.parent; t != null && landCode == null; t = t.parent)
            {
                landCode = t.GetComponent<LandCode>();
            }
        }

        // When the land limit for this type is reached, the component removes itself from the
        // model's attachedComponents before destroying itself, so the list does not keep a
        // destroyed entry.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }

            DestroyImmediate(this);
        }
    }
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        ResetComponentCode resetComponentCode = icomComponentCode as ResetComponentCode;
        eventToReset = HomeBuilder.DuplicateEventFromSource(resetComponentCode.eventToReset);

    }
    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToReset))
        {
            // The reset runs as a coroutine, so OnDisable and OnDestroy can cancel it through
            // StopAllCoroutines.
            StartCoroutine(ResetLand());
        }
    }

 
    public IEnumerator ResetLand()
    {
        if (landCode == null)
        {
            for (Transform t = transform.parent; t != null && landCode == null; t = t.parent)
            {
                landCode = t.GetComponent<LandCode>();
            }
        }

        // After a 0.5 second wait, player control, cursor lock, the spinner and the minimap are
        // restored before the land is rebuilt.
        yield return new WaitForSeconds(0.5f);
        LandMeshCreateData landData = MeshCreator.Instance.ReturnLandByLandId(landCode.LandId);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.MenuIsOpen = false;
        if (GameConfig.Get().IsMobilePlatform())
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.inAction = false;
        gamemanager.Instance.spiner.SetActive(true);
        gamemanager.Instance.miniMap.SetActive(true, false);
        // The land object's position is the fallback, and the nearest NavMesh point to the land
        // replaces it when landCode is set.
        Vector3 oldPos = landData.landObject.transform.position;
        if (landCode != null)
        {
             oldPos = HomeBuilder.Instance.GetNearestPointOnNavMesh(landCode.transform);
	
        }
        // The player is detached from any parent and teleported before the land's models are
        // destroyed and the land data is requested again.
        ReferenceManager.Instance.playerMovments.transform.parent = null;
        PlayerFeaturesManager.Instance.TeleportToPosition(oldPos, true);

        landCode.DestroyAllModels(true);
        landCode.landFullyLoaded = false;
        landCode.stopColliderObject.SetActive(false);
        HomeBuilder.Instance.GetOurLandBuildData(landCode, false, "", false, "");
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
    public void OnPlayerEnterTheLand()
    {

    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }

   
    public System.Collections.Generic.List<EventComponent> MyEvents()
    {
        return new System.Collections.Generic.List<EventComponent>() { eventToReset };
    }
    /// <summary>
    /// Saves the type information, then the event, each followed by "{"; LoadValuesFromStringData
    /// reads the event from data[1], the field after the type information.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        return ""
        + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{"
        + HomeBuilder.EventToString(eventToReset) + "{"
        ;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        eventToReset = HomeBuilder.StringToEvent(data[1]);


    }

    public void SetInitialValuesForObject()
    {

    }

    public void LoadObjectBackToInitialValues()
    {

    }



}
