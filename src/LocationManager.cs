/*
 * Drives the in-game map search. When the component is enabled, ids from the inspector's main
 * locations and from the mesh creator's list are lower-cased into a trie, and each physics step
 * compares the search field with the last handled text. An exact id puts the first marker on that
 * land and shows its picture, either the configured sprite or a downloaded image; otherwise up to
 * eight prefix matches each get a marker and a text label. lastCheckedString is the shared state
 * that the path and teleport actions read, so they act on the latest search text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class LocationManager : MonoBehaviour
{

    // static land inits  

    public static LocationManager Instance;
    /// <summary>
    /// Their ids go into the trie, and their images are preferred over downloads by
    /// GetMainLandSprite.
    /// </summary>
    public List<MainLocationsConfig> mainLocationsConfigs = new List<MainLocationsConfig>();

    private void OnEnable()
    {
        Instance = this;
        // meshCreator must already be assigned here, because UpdateTrie reads its list of created
        // lands.
        UpdateTrie();
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    #region Trie find land by id (easy to search using [a-z][0-9] code in order to keep better for lands visibility)

    private Trie landIdsTrie = new Trie();

    /// <summary>
    /// The trie is never cleared, so calling this again re-inserts every id: existing ids just get
    /// the newer object, and ids gone from both lists stay findable. Lower-casing here matches the
    /// lower-casing in FindLandObjectByString and SampleLandIds, which makes the search
    /// case-insensitive.
    /// </summary>
    public void UpdateTrie()
    {
        foreach (var item in mainLocationsConfigs)
        {
            landIdsTrie.Insert(item.id.ToLower(), item.landObject);
        }

        foreach (var data in meshCreator.landsMeshDataCreatedList)
        {
            landIdsTrie.Insert(data.id.ToLower(), data.landObject);
        }
    }

    #endregion

    #region Update function

    private string lastCheckedString = "";

    /// <summary>
    /// Runs only while the map is open. An empty field hides every marker, clears lastCheckedString
    /// and returns early, so typing the same text again after clearing is handled as new.
    /// </summary>
    public void FixedUpdate()
    {
        if(InGamePermissionManager.Instance.mapIsOpen == false)
        {
            return;
        }

        if (string.IsNullOrEmpty(ReferenceManager.Instance.searchMapFiled.text))
        {
            for (int i = 0; i < ReferenceManager.Instance.mapSelectedShowObjects.Count; i++)
            {
                ReferenceManager.Instance.mapSelectedShowObjects[i].SetActive(false);
            }

            ReferenceManager.Instance.selectedFunctionsObject.SetActive(false);
            DisableAllSampleTextLands();

            lastCheckedString = "";
            return;
        }

        var currentString = ReferenceManager.Instance.searchMapFiled.text;

        // Ordinal comparison on the raw text, so changing only letter case runs the search again.
        if (string.Equals(lastCheckedString, currentString, StringComparison.Ordinal))
        {
            return;
        }


        // Clears labels from an earlier prefix search; the loop below only switches labels on, so
        // unused ones stay hidden because of this.
        DisableAllSampleTextLands();

        // Stops any image download still running for an earlier search, so a late reply cannot
        // replace the current sprite.
        StopAllCoroutines();
        // An exact id wins over prefix matches: typing a1 when both a1 and a12 exist shows only
        // a1's marker and picture.
        var landObject = FindLandObjectByString(currentString);
        ///lands would be only one object landObject!!!

        if (landObject != null)
        {
            for (int i = 0; i < ReferenceManager.Instance.mapSelectedShowObjects.Count; i++)
            {
                ReferenceManager.Instance.mapSelectedShowObjects[i].SetActive(false);
            }

            DisableAllSampleTextLands();

            // The exact-match case uses only the first marker, so mapSelectedShowObjects needs at
            // least one entry.
            ReferenceManager.Instance.mapSelectedShowObjects[0].SetActive(true);

            ReferenceManager.Instance.selectedFunctionsObject.SetActive(true);

            ReferenceManager.Instance.mapSelectedShowObjects[0].transform.position = landObject.transform.position;

            // Config ids are compared lower-cased; a null sprite makes the coroutine download the
            // picture instead.
            var sprite = GetMainLandSprite(currentString.ToLower());

            StartCoroutine(ShowMapPointSpriteAndDetails(sprite, currentString));
        }
        else
        {
            ReferenceManager.Instance.selectedFunctionsObject.SetActive(false);
            ///lands would be many.

            var ids = SampleLandIds(currentString);

            for (int i = 0; i < ReferenceManager.Instance.mapSelectedShowObjects.Count; i++)
            {
                // Markers beyond the number of matches are hidden, and matches beyond the number
                // of markers are not shown. showTextSampleLands is indexed with the same i, so it
                // needs at least as many entries as the markers in use.
                if (ids.Count <= i)
                {
                    ReferenceManager.Instance.mapSelectedShowObjects[i].SetActive(false);
                }
                else
                {
                    ReferenceManager.Instance.showTextSampleLands[i].SetActive(true);
                    ReferenceManager.Instance.mapSelectedShowObjects[i].SetActive(true);
                    // Each id came from the trie, so this exact lookup resolves the listed id back
                    // to its land object.
                    var sampleLand = FindLandObjectByString(ids[i]);
                    ReferenceManager.Instance.mapSelectedShowObjects[i].transform.position = sampleLand.transform.position;
                    // The label's TMP_Text sits on its first child.
                    ReferenceManager.Instance.showTextSampleLands[i].transform.GetChild(0).GetComponent<TMP_Text>().text = ids[i];
                }
            }
        }

        // Stored only after a full pass, so later steps skip all work until the text changes.
        lastCheckedString = currentString;
    }

    public void ShowPathToSelectedPointOnMap()
    {
        ReferenceManager.Instance.BLMiniMap.ToggleSize();
        // Uses the text as typed, not lower-cased, as the id for both lookups below.
        var id = lastCheckedString;

        // Lands found by the mesh creator get a path target at the point
        // HomeBuilder.GetNearestPointOnNavMesh returns; any other id goes to ShowPathToLocation.
        var land = MeshCreator.Instance.ReturnLandByLandId(id);
        if (land != null)
        {
            ReferenceManager.Instance.pathLand.position = HomeBuilder.Instance.GetNearestPointOnNavMesh(land.landObject.transform);
            ReferenceManager.Instance.playerMovments.ShowPathToLand();
        }
        else
        {
            ReferenceManager.Instance.playerMovments.ShowPathToLocation(id);
        }
    }

    public void TeleportToSelectedPointOnMap()
    {
        // Hides the map markers and restores movement, rotation, jump and sprint permissions and
        // the locked, hidden cursor before moving the player.
        ReferenceManager.Instance.playerMovments.DisableOnPlatform();
        for (int i = 0; i < ReferenceManager.Instance.mapSelectedShowObjects.Count; i++)
        {
            ReferenceManager.Instance.mapSelectedShowObjects[i].SetActive(false);
        }

        DisableAllSampleTextLands();

        ReferenceManager.Instance.selectedFunctionsObject.SetActive(false);

        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.MenuIsOpen = false;
        InGamePermissionManager.Instance.canMove = true;
        InGamePermissionManager.Instance.canRotate = true;
        InGamePermissionManager.Instance.canJump = true;
        InGamePermissionManager.Instance.canSprint = true;

        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
        }

        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();


        InGamePermissionManager.Instance.inAction = false;
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            gamemanager.Instance.curentOpenPopup.SetActive(false);
            gamemanager.Instance.curentOpenPopup = null;
        }
        gamemanager.Instance.spiner.SetActive(true);
        gamemanager.Instance.miniMap.SetActive(true,false);
        ReferenceManager.Instance.BLMiniMap.ToggleSize();

        // Expects lastCheckedString to be an exact id, as it is when the selected-functions panel
        // was switched on by FixedUpdate's exact-match branch.
        var landObject = FindLandObjectByString(lastCheckedString);
        var teleportTransform = landObject.transform;
        var landCode = landObject.GetComponent<LandCode>();

        var teleportToPos = teleportTransform.position;
        // Only objects with a LandCode component are moved to the nearest NavMesh point and turned
        // toward afterwards; others are teleported to their own transform position.
        if (landCode != null)
        {
            teleportToPos = HomeBuilder.Instance.GetNearestPointOnNavMesh(landObject.transform);
        }

        PlayerFeaturesManager.Instance.TeleportToPosition(teleportToPos, true);

        if (landCode != null)
        {
            PlayerFeaturesManager.Instance.LookAtPosWithDelay(landCode.transform.position, 1);
        }

        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.uICanvasControllerInput.mapToggle1Object.SetActive(true);
            ReferenceManager.Instance.uICanvasControllerInput.mapToggle2Object.SetActive(false);
        }

    }

    IEnumerator ShowMapPointSpriteAndDetails(Sprite mapPointSprite, string id)
    {
        // The default sprite is shown first so something is visible while a download runs.
        ReferenceManager.Instance.selectedMapPointSprite.sprite = ReferenceManager.Instance.defaultMapPointSprite;
        ReferenceManager.Instance.selectedMapPointSprite.gameObject.SetActive(true);
        if (mapPointSprite == null)
        {
            // Built from the configured asset base URL plus "lands/", the lower-cased id and
            // ".jpg".
            var imageURl = string.Concat(GameConfig.Get().assetBaseURL, "lands/", id.ToLower(), ".jpg");
            using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(imageURl))
            {
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    // On any failure only an error is logged; mapPointSprite stays null, and that
                    // null is what gets assigned after the switch.
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.DataProcessingError:
                        Debug.LogError(": Error: " + webRequest.error);
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        Debug.LogError(": HTTP Error: " + webRequest.error);
                        break;
                    case UnityWebRequest.Result.Success:
                        Texture2D tex = ((DownloadHandlerTexture)webRequest.downloadHandler).texture;
                        // The sprite covers the whole texture, with its pivot at the bottom-left
                        // corner.
                        mapPointSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
                        break;
                }
            }
            // fetch asked image from the server and set it to current
        }

        ReferenceManager.Instance.selectedMapPointSprite.sprite = mapPointSprite;

        yield return null;
    }

    #endregion

    public GameObject FindLandObjectByString(string id)
    {
        id = id.ToLower();
        return landIdsTrie.FindLandObjectByString(id);
    }

    public List<string> SampleLandIds(string _Text)
    {
        // At most eight matches are returned, and only as many as there are markers get shown.
        int maxResults = 8; // Specify the maximum number of results to return
        return landIdsTrie.SearchPrefix(_Text.ToLower(), maxResults);
    }

    public Sprite GetMainLandSprite(string id)
    {
        for (int i = 0; i < mainLocationsConfigs.Count; i++)
        {
            // Linear scan comparing lower-cased config ids with an id the caller has already
            // lower-cased; ids with no config entry, such as mesh-created lands, return null.
            if (mainLocationsConfigs[i].id.ToLower() == id)
            {
                return mainLocationsConfigs[i].landImage;
            }
        }

        return null;
    }

    public void DisableAllSampleTextLands()
    {
        for (int i = 0; i < ReferenceManager.Instance.showTextSampleLands.Count; i++)
        {
            ReferenceManager.Instance.showTextSampleLands[i].SetActive(false);
        }
    }

    /// <summary>
    /// Must be set before the component is enabled, since OnEnable builds the trie from its
    /// landsMeshDataCreatedList.
    /// </summary>
    public MeshCreator meshCreator;
}
/// <summary>
/// Per-land record, of which only id and landObject are read here, to fill the search trie.
/// </summary>
[Serializable]
public class LandMeshCreateData
{
    public GameObject landObject;
    public Vector3 initPosition;
    public Vector3 initRotition;
    public Vector3 initScale;
    //Data from Server!
    public string id;
    public int tld;//server
    public string X;//server
    public float Y; //server
    public string Z; //server
    public float H;//server
    public float W; //server
    public float L; //server

}


/// <summary>
/// Inspector entry for a main location; landImage, when set, is shown instead of a downloaded
/// picture.
/// </summary>
[Serializable]
public class MainLocationsConfig
{
    public string id;
    public GameObject landObject;
    public Sprite landImage;
}
