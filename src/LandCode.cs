/*
 * Keeps the state of one land plot: the objects built on it, per-land limits, queued gameplay
 * events and its parsed profile list. Built objects enter through AddBuildedObjectToLand into
 * BuildedObjects, which most other methods walk while skipping entries whose object was destroyed.
 * Events queued by AddNewEventToList are drained from FixedUpdate through HandleEventFromList, but
 * only while this land is the main player's current land and nobody is building. Leaving the land
 * (SetMainPlayerEnteredLand with false) switches components off and, if events ran, schedules
 * CleanTheLandIE, which a quick re-entry cancels. GetLandDataPre starts a serialization whose
 * result appears in lastLandCodeData once landCodeDataSet turns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Mirror;
using StarterAssets;
using UnityEngine;

public class LandCode : MonoBehaviour
{
    #region Land Building fields to save data 

    /// <summary>
    /// Entries turn null once their object is destroyed, so most readers skip null entries;
    /// DestroyAllModels empties the list.
    /// </summary>
    public List<BuilderCreatedModel> BuildedObjects = new List<BuilderCreatedModel>(); // List to store builded objects on that land

    public int currentState = -1;

    /// <summary>
    /// Only lands where this is false have their mesh hidden on exit and shown again when an event
    /// arrives.
    /// </summary>
    public bool isMyLand;

    /// <summary>
    /// Created on the first AddBuildedObjectToLand call and holds every built object as a child.
    /// </summary>
    public GameObject landObjectsParent;

    /// <summary>
    /// Dropped back to false by FixedUpdate when the land has no objects outside building mode, and
    /// by DestroyAllModels; LandDetector keeps a fully loaded land in its queue on trigger exit.
    /// </summary>
    public bool landFullyLoaded;

    /// <summary>
    /// SetMainPlayerEnteredLand compares against the previous value to detect a fresh arrival.
    /// </summary>
    public bool mainPlayerEnteredLand;

    /// <summary>
    /// Set when an event is queued; on exit it decides whether CleanTheLandIE runs, and it is
    /// restored when a re-entry cancels that cleanup.
    /// </summary>
    public bool eventDirty;

    public List<LandProfilesData> landProfilesDatas = new List<LandProfilesData>();

    /// <summary>
    /// -1 is the value ResetComponentValues restores.
    /// </summary>
    public int timeOfDayNumber = -1;

    public int baba, xp;

    public int spawnNumberLimit = 4;
    public string profilesData;

    #endregion Land Building fields to save data

    #region Land Claim boundery settings

    public int landClassTypeNumber;
    public float height = 30; // Height value for claiming the land
    public float maxHeight; // Max Height value for claiming the land
    public bool hasMeChiledPack;

    public int vertexPackUpdateAmount;

    #endregion Land Claim boundery settings

    #region NFT Limits Fields

    public int jumpNftLimit;
    public int runNftLimit;
    public int skateNftLimit;
    public int jetPackNftLimit;

    public int jumpAbilityLimit;
    public int runAbilityLimit;
    public int moveAbilityLimit;
    public int rotateAbilityLimit;
    public int currentSpawnNumber;
    public bool enablePlayersColliders;
    public GameObject shotCamera1, shotCamera2;

    #endregion NFT Limits Fields

    public GameObject clickDetectorObject;

    public GameObject stopColliderObject;

    /// <summary>
    /// Starts at negative infinity so it is earlier than any real time value.
    /// </summary>
    public float lastTimeCreateLandOrderRecived = float.NegativeInfinity;

    /// <summary>
    /// The land's id is its GameObject name, so renaming the object changes the id.
    /// </summary>
    public string LandId => transform.name;

    /// <summary>
    /// The mobile button methods forward presses to each non-null entry of this list.
    /// </summary>
    [HideInInspector]
    public List<InputButtonComponentCode> inputButtonComponentCodes = new List<InputButtonComponentCode>();

    /// <summary>
    /// First-in first-out queue of pending events: AddNewEventToList appends, HandleEventFromList
    /// takes from index 0.
    /// </summary>
    public List<EventComponent> eventComponents = new List<EventComponent>();

    /// <summary>
    /// Handle of the CleanTheLandIE run that is waiting, or null when none is; re-entry and
    /// OnStartEditThisLand stop it through this handle.
    /// </summary>
    private Coroutine cleanCo;

    /// <summary>
    /// Clears every NFT and ability limit to zero and the time-of-day value to -1, then undoes
    /// scene effects: the player's animation parameter is reset only when no land is current,
    /// weather settings are rechecked if the manager exists, and both shot cameras are destroyed.
    /// </summary>
    public void ResetComponentValues()
    {
        jumpNftLimit = 0;
        runNftLimit = 0;
        skateNftLimit = 0;
        jetPackNftLimit = 0;
        jumpAbilityLimit = 0;
        runAbilityLimit = 0;
        moveAbilityLimit = 0;
        rotateAbilityLimit = 0;
        timeOfDayNumber = -1;
        enablePlayersColliders = false;

        if (ReferenceManager.Instance.mainPlayerEnteredLand == null)
        {
            ReferenceManager.Instance.playerMovments.GetComponent<Animator>().SetInteger("PlayerAnimations", 0);
        }
        if (WeatherManager.Instance)
        {
            WeatherManager.Instance.CheckSettings();
        }

        if (shotCamera1 != null)
        {
            Destroy(shotCamera1);
        }
        if (shotCamera2 != null)
        {
            Destroy(shotCamera2);
        }
    }

    /// <summary>
    /// Parses profiles separated by '%', each holding id#name#isActive#imageLink. The raw string is
    /// kept in profilesData even when empty, and the list is cleared first so a call replaces
    /// rather than appends. profileNumber is the fragment index counting skipped blanks:
    /// "a#A#true#x%%b#B#False#y" gives profiles 0 and 2. A fragment with fewer than four fields, or
    /// a third field other than true or false in any letter case, throws.
    /// </summary>
    public void SetProfilesData(string fullProfileData)
    {
        landProfilesDatas.Clear();
        profilesData = fullProfileData;
        if (String.IsNullOrEmpty(fullProfileData))
        {
            return;
        }

        string[] fragments = fullProfileData.Split('%');
        for (int i = 0; i < fragments.Length; i++)
        {
            // Only exactly empty or single-space fragments are skipped, which covers the empty
            // piece after a trailing '%'.
            if (fragments[i] == "" || fragments[i] == " ")
                continue;
            string[] profileDatas = fragments[i].Split('#');

            LandProfilesData buildData = new LandProfilesData();
            buildData.profileNumber = i;
            buildData.profileId = profileDatas[0];
            buildData.profileName = profileDatas[1];
            buildData.isActive = bool.Parse(profileDatas[2]);
            buildData.imageLink = profileDatas[3];


            landProfilesDatas.Add(buildData);
        }
    }

    /// <summary>
    /// World-space centre of the bounding box of the Renderer on the land object, which must have
    /// one.
    /// </summary>
    public Vector3 ReturnCenterPositionOfTheLand()
    {
        Renderer currentRend = GetComponent<Renderer>();
        return currentRend.bounds.center;
    }

    /// <summary>
    /// Records whether the main player is on this land and does the transition work; fastExit makes
    /// the exit cleanup run at once instead of after five seconds.
    /// </summary>
    public void SetMainPlayerEnteredLand(bool _set, bool fastExit = false)
    {
        // True only on a false-to-true change, so repeated true calls don't notify components
        // again.
        bool justArrived = !mainPlayerEnteredLand && _set;
        mainPlayerEnteredLand = _set;

        if (justArrived)
        {
            for (int i = 0; i < BuildedObjects.Count; i++)
            {
                if (BuildedObjects[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
                {
                    BuildedObjects[i].attachedComponents[j].OnPlayerEnterTheLand();
                }
            }
        }

        // On leaving, components are put back to their off state: lights off, conditional event
        // lists emptied, player animations stopped after a delay, and first-person camera,
        // collision and visibility settings turned off.
        if (!_set)
        {
            for (int i = 0; i < BuildedObjects.Count; i++)
            {
                if (BuildedObjects[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
                {
                    // This null check sits inside the inner loop; a destroyed object is already
                    // skipped before its attachedComponents is read in the loop condition.
                    if (BuildedObjects[i] == null)
                    {
                        continue;
                    }
                    if (BuildedObjects[i].attachedComponents[j].ComponentType == ComponentType.Light)
                    {
                        (BuildedObjects[i].attachedComponents[j] as LightComponentCode).SetLightOnOff(false);
                    }

                    if (BuildedObjects[i].attachedComponents[j].ComponentType == ComponentType.BeamLight)
                    {
                        (BuildedObjects[i].attachedComponents[j] as BeamLightComponentCode).SetLightOnOff(false);
                    }

                    if (BuildedObjects[i].attachedComponents[j].ComponentType == ComponentType.ConditionalEvent)
                    {
                        (BuildedObjects[i].attachedComponents[j] as ConditionalEventComponentCode).events.Clear();
                    }

                    if (BuildedObjects[i].attachedComponents[j].ComponentType == ComponentType.PlayerAnimation)
                    {
                        PlayerAnimationComponentCode animationComponentCode =
                            BuildedObjects[i].attachedComponents[j] as PlayerAnimationComponentCode;
                        // The coroutine is started on this LandCode, so it stops if this land's
                        // GameObject is disabled or destroyed.
                        StartCoroutine(animationComponentCode.StopAnimationWithDelay());
                    }

                    if (BuildedObjects[i].attachedComponents[j].ComponentType == ComponentType.PlayerSettings)
                    {
                        PlayerSettingsComponentCode playerSettingsComponentCode =
                            BuildedObjects[i].attachedComponents[j] as PlayerSettingsComponentCode;

                        if (playerSettingsComponentCode.isFirstPerson)
                        {
                            playerSettingsComponentCode.SetCameraFirstPerson(false);
                        }
                        if (playerSettingsComponentCode.isFirstPerson)
                        {
                            playerSettingsComponentCode.SetPlayersCollide(false);
                        }
                        if (playerSettingsComponentCode.isFirstPerson)
                        {
                            playerSettingsComponentCode.SetPlayersVisibility(false);
                        }
                    }
                }
            }
        }

        if (!_set)
        {
            // Cleanup is scheduled only if an event was queued since the last cleanup.
            if (eventDirty)
            {
                eventDirty = false;
                cleanCo = StartCoroutine(CleanTheLandIE(fastExit));
                if (fastExit)
                {
                    // With fastExit the coroutine has no yield and finishes inside StartCoroutine,
                    // so its own cleanCo = null runs before the assignment above stores the
                    // finished handle; clearing it here keeps a later re-entry from stopping a run
                    // that already ended.
                    cleanCo = null;
                }
            }

            if (!InGamePermissionManager.Instance.IsBuildingOnLand)
            {
                // Lands other than the player's own are hidden again; AddNewEventToList makes them
                // visible.
                if (!isMyLand)
                {
                    GetComponent<MeshRenderer>().enabled = false;
                }
            }
        }
        else
        {
            // Re-entering during the five-second wait cancels the cleanup and sets eventDirty
            // again so the next exit schedules it anew.
            if (cleanCo != null)
            {
                StopCoroutine(cleanCo);
                cleanCo = null;
                eventDirty = true;
            }
        }
    }

    /// <summary>
    /// Waits five seconds unless fastExit, then clears cleanCo. With a Builder instance present it
    /// only releases the main-player reference; otherwise it calls
    /// HomeBuilder.GetOurLandBuildData(this, false) and, if this land is still current, releases
    /// it, lifts the jetpack block, shows the HUD, refreshes NFT parameters and allows jumping and
    /// sprinting.
    /// </summary>
    IEnumerator CleanTheLandIE(bool fastExit)
    {
        if (fastExit == false)
        {
            yield return new WaitForSeconds(5);
        }

        // Cleared before either branch, so the handle never points at a run that has passed its
        // wait.
        cleanCo = null;

        if (Builder.Instance != null)
        {
            if (ReferenceManager.Instance.mainPlayerEnteredLand == this)
            {
                ReferenceManager.Instance.mainPlayerEnteredLand = null;
            }

            yield break;
        }

        HomeBuilder.Instance.GetOurLandBuildData(this, false);

        if (ReferenceManager.Instance.mainPlayerEnteredLand == this)
        {
            if (ReferenceManager.Instance.mainPlayerEnteredLand == this)
            {
                ReferenceManager.Instance.mainPlayerEnteredLand = null;
                InGamePermissionManager.Instance.jetPackBlock = false;
                ReferenceManager.Instance.hudObject.SetActive(true);
            }

            NftManager.Instance.OnNftParametersChanged();

            InGamePermissionManager.Instance.canJump = true;
            InGamePermissionManager.Instance.canSprint = true;
        }
    }

    /// <summary>
    /// Ignored while building. eventDirty is set even when EventIsValied rejects the event, so the
    /// exit cleanup still runs.
    /// </summary>
    public void AddNewEventToList(EventComponent eventComponent)
    {
        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            return;
        }

        eventDirty = true;
        if (HomeBuilder.EventIsValied(eventComponent))
        {
            eventComponents.Add(eventComponent);
        }

        if (!InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            // Makes a hidden land visible while events are arriving on it.
            if (!isMyLand)
            {
                GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Events are processed in the physics step and only for the land the main player is on.
    /// </summary>
    public void FixedUpdate()
    {
        // An emptied land counts as not loaded, which lets LandDetector drop it from the load
        // queue again on trigger exit.
        if (landFullyLoaded && BuildedObjects.Count == 0 && !InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            landFullyLoaded = false;
        }
        if (InGamePermissionManager.Instance.IsBuildingOnLand || this != ReferenceManager.Instance.mainPlayerEnteredLand)
        {
            return;
        }

        HandleEventFromList();
    }

    /// <summary>
    /// Takes up to HomeBuilder.Instance.maxEventToRisePerFrame events from the front per call and
    /// offers each to every component of every live built object. With five queued and a limit of
    /// 2, three calls are needed: 2, 2, then 1.
    /// </summary>
    public void HandleEventFromList()
    {
        if (eventComponents.Count == 0)
        {
            return;
        }

        for (int i = 0; i < HomeBuilder.Instance.maxEventToRisePerFrame; i++)
        {
            if (eventComponents.Count == 0)
            {
                return;
            }

            EventComponent currentEvent = eventComponents[0];
            // Removed before handling, so an event queued by a handler lands behind the rest.
            eventComponents.Remove(currentEvent);

            // Handed round a copy of the list, since a handler may take its object off the land (Destroy).
            List<BuilderCreatedModel> models = new List<BuilderCreatedModel>(BuildedObjects);
            for (int j = 0; j < models.Count; j++)
            {
                if (models[j] == null)
                {
                    continue;
                }
                if (models[j].attachedComponents != null)
                {
                    for (int k = 0; k < models[j].attachedComponents.Count; k++)
                    {
                        models[j].attachedComponents[k].HandleEvent(currentEvent);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Concatenates MyEvents() of every component in object order; duplicates are kept.
    /// </summary>
    public List<EventComponent> GetAllActiveEvents()
    {
        List<EventComponent> listToReturn = new List<EventComponent>();
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
            {
                listToReturn.AddRange(BuildedObjects[i].attachedComponents[j].MyEvents());
            }
        }

        return listToReturn;
    }

    /// <summary>
    /// Distinct non-empty tags from each object's DefaultComponentCode, in first-seen order; each
    /// live object is expected to carry that component.
    /// </summary>
    public List<string> GetAllTags()
    {
        List<string> listToReturn = new List<string>();
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }

            DefaultComponentCode defaultComponentCode = BuildedObjects[i].GetComponent<DefaultComponentCode>();
            if (!String.IsNullOrEmpty(defaultComponentCode.tag) && !listToReturn.Contains(defaultComponentCode.tag))
            {
                listToReturn.Add(defaultComponentCode.tag);
            }
        }

        return listToReturn;
    }

    /// <summary>
    /// Names are listed per object with duplicates kept, unlike tags and layers.
    /// </summary>
    public List<string> GetAllObjectsNames()
    {
        List<string> listToReturn = new List<string>();
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }

            listToReturn.Add(BuildedObjects[i].modelName);
        }

        return listToReturn;
    }

    /// <summary>
    /// Distinct non-empty layers, gathered by the same rules as GetAllTags.
    /// </summary>
    public List<string> GetAllLayers()
    {
        List<string> listToReturn = new List<string>();
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }

            DefaultComponentCode defaultComponentCode = BuildedObjects[i].GetComponent<DefaultComponentCode>();
            if (!String.IsNullOrEmpty(defaultComponentCode.layer) && !listToReturn.Contains(defaultComponentCode.layer))
            {
                listToReturn.Add(defaultComponentCode.layer);
            }
        }

        return listToReturn;
    }

    /// <summary>
    /// Parents the object under this land and records its BuilderCreatedModel, which the object is
    /// expected to carry.
    /// </summary>
    public void AddBuildedObjectToLand(GameObject buildedObject)
    {
        if (landObjectsParent == null)
        {
            // The parent is made at the land's position and attached with world position kept, so
            // child positions stay in world terms.
            landObjectsParent = new GameObject(gameObject.name + " Parent");
            landObjectsParent.transform.position = transform.position;
            landObjectsParent.transform.SetParent(transform, true);
        }

        // While another land is being built on, this land's objects are hidden by deactivating
        // their common parent.
        if (InGamePermissionManager.Instance.IsBuildingOnLand && this !=
            HomeBuilder.Instance.currentBuildingLand)
        {
            landObjectsParent.SetActive(false);
        }

        // Setting transform.parent keeps the object's world position.
        buildedObject.transform.parent = landObjectsParent.transform;

        BuilderCreatedModel buildCode = buildedObject.GetComponent<BuilderCreatedModel>();


        BuildedObjects.Add(buildCode);
    }

    /// <summary>
    /// Hands each live object's transform to HomeBuilder.LimitModelBasedOnLandBound with this land
    /// as the bound.
    /// </summary>
    public void CheckAllModelsAreInsideBound()
    {
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }
            HomeBuilder.Instance.LimitModelBasedOnLandBound(this, BuildedObjects[i].transform);
        }
    }

    /// <summary>
    /// Only objects with a ParentComponentCode whose autoParent is set are touched;
    /// ReparentAllObjects reverses this with SetParent.
    /// </summary>
    public void UnParentAllObjects()
    {
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }
            ParentComponentCode code = BuildedObjects[i].GetComponent<ParentComponentCode>();
            if (code == null)
            {
                continue;
            }

            if (!code.autoParent)
            {
                continue;
            }

            code.RemoveParent();
        }
    }

    public void ReparentAllObjects()
    {
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }
            ParentComponentCode code = BuildedObjects[i].GetComponent<ParentComponentCode>();
            if (code == null)
            {
                continue;
            }

            if (!code.autoParent)
            {
                continue;
            }

            code.SetParent();
        }
    }

    /// <summary>
    /// GetLandDataToSaveIE sets landCodeDataSet to true only after it writes lastLandCodeData, so
    /// readers wait for the flag before reading.
    /// </summary>
    [HideInInspector] public bool landCodeDataSet;
    [HideInInspector] public string lastLandCodeData;

    /// <summary>
    /// Clears the ready flag first so a caller polling it won't read the previous save.
    /// </summary>
    public void GetLandDataPre()
    {
        landCodeDataSet = false;
        StartCoroutine(GetLandDataToSaveIE());
    }

    /// <summary>
    /// Serializes every live object as one record ending in '*', fields split by ';':
    /// pack;category;type;model;material packs;material categories;material
    /// numbers;(position);(rotation);(scale);-1;modelId;components;1;modelName;active;-1 six times.
    /// Material lists put '/' after each entry and components put '%' after each saved string. For
    /// pack 2, category 0, type 1, model 5, single materials 3, 1, 7 and unit scale at the origin,
    /// the record starts "2;0;1;5;3/;1/;7/;(0,0,0);(0,0,0);(1,1,1);-1;".
    /// </summary>
    public IEnumerator GetLandDataToSaveIE()
    {
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] != null)
            {
                BuildedObjects[i].SetInitialVectorValues();
            }
        }

        // One frame passes after SetInitialVectorValues before the initial vectors are read.
        yield return null;
        int counter = 0;
        string buildData = "";
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }

            buildData += BuildedObjects[i].modelPackNumber.ToString() + ";";
            buildData += BuildedObjects[i].modelCategoryNumber.ToString() + ";";
            buildData += BuildedObjects[i].modelTypeNumber.ToString() + ";";
            buildData += BuildedObjects[i].modelNumber.ToString() + ";";
            for (int j = 0; j < BuildedObjects[i].materialPackNumbers.Count; j++)
            {
                buildData += BuildedObjects[i].materialPackNumbers[j].ToString() + "/";
            }

            buildData += ";";
            for (int j = 0; j < BuildedObjects[i].materialCategoryNumbers.Count; j++)
            {
                buildData += BuildedObjects[i].materialCategoryNumbers[j].ToString() + "/";
            }

            buildData += ";";
            for (int j = 0; j < BuildedObjects[i].materialNumbers.Count; j++)
            {
                buildData += BuildedObjects[i].materialNumbers[j].ToString() + "/";
            }

            buildData += ";";

            // Values are rounded to six digits and written with the invariant culture, so the
            // decimal mark is always '.' and never clashes with the ',' between components.
            Vector3 pos = HomeBuilder.RoundVector(BuildedObjects[i].initialPosition, 6);
            string x = pos.x.ToString(CultureInfo.InvariantCulture);
            string y = pos.y.ToString(CultureInfo.InvariantCulture);
            string z = pos.z.ToString(CultureInfo.InvariantCulture);
            buildData += "(" + x + "," + y + "," + z + ");";
            Vector3 rot = HomeBuilder.RoundVector(BuildedObjects[i].initialRotation, 6);
            string xr = rot.x.ToString(CultureInfo.InvariantCulture);
            string yr = rot.y.ToString(CultureInfo.InvariantCulture);
            string zr = rot.z.ToString(CultureInfo.InvariantCulture);
            buildData += "(" + xr + "," + yr + "," + zr + ");";
            Vector3 scale = HomeBuilder.RoundVector(BuildedObjects[i].initialScale, 6);
            string xs = scale.x.ToString(CultureInfo.InvariantCulture);
            string ys = scale.y.ToString(CultureInfo.InvariantCulture);
            string zs = scale.z.ToString(CultureInfo.InvariantCulture);
            buildData += "(" + xs + "," + ys + "," + zs + ");";
            buildData += "-1;";
            // An object without an id gets a generated one written back to it, so later saves
            // reuse the same id.
            if (String.IsNullOrEmpty(BuildedObjects[i].modelId))
            {
                BuildedObjects[i].modelId = HomeBuilder.GenerateRandomID();
            }
            buildData += BuildedObjects[i].modelId + ";";

            string str = "";
            for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
            {
                IComponentCode attachedComponent = BuildedObjects[i].attachedComponents[j];
                if (attachedComponent == null)
                {
                    continue;
                }

                str += attachedComponent.ReturnValuesStringToSaveData();
                str += "%";
            }

            buildData += str + ";";
            buildData += "1;";
            buildData += BuildedObjects[i].modelName + ";";
            buildData += BuildedObjects[i].gameObject.activeInHierarchy.ToString() + ";";
            buildData += "-1;";
            buildData += "-1;";
            buildData += "-1;";
            buildData += "-1;";
            buildData += "-1;";
            buildData += "-1;";
            buildData += "*";

            counter++;

            // After every 50 written objects the coroutine yields a frame, spreading a large
            // land's save over frames; null entries don't count toward the 50.
            if (counter == 50)
            {
                counter = 0;
                yield return null;
            }
        }

        lastLandCodeData = buildData;
        landCodeDataSet = true;
    }

    /// <summary>
    /// Destroys every built object and resets land, builder and hierarchy selection state. With
    /// checkParent, a player whose direct parent is one of the objects is detached first so
    /// destroying that object doesn't take the player with it.
    /// </summary>
    public void DestroyAllModels(bool checkParent = true)
    {
        Transform parentObjectOfMain = ReferenceManager.Instance.playerMovments.transform.parent;
        bool haveParent = parentObjectOfMain != null;
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] != null)
            {
                if (checkParent)
                {
                    if (haveParent && parentObjectOfMain == BuildedObjects[i].transform)
                    {
                        ReferenceManager.Instance.playerMovments.transform.parent = null;
                    }
                }

                // Destroy takes effect at the end of the frame; the list is cleared below either
                // way.
                Destroy(BuildedObjects[i].gameObject);
            }
        }

        if (Builder.Instance != null)
        {
            Builder.Instance.playingSequence = false;
            Builder.Instance.usedMaterials.Clear();
            Builder.Instance.ClearAllSelectedModels();
            Builder.Instance.currentEditingObject = null;
            Builder.Instance.builderCreatedModels.Clear();
        }

        if (HierarcheyCode.Instance != null)
        {
            HierarcheyCode.Instance.selectedObjects.Clear();
        }

        // The list and load flag are reset, mobile land buttons are turned off on mobile
        // platforms, and ResetComponentValues clears limits and scene effects.
        BuildedObjects.Clear();
        stopColliderObject.SetActive(false);
        landFullyLoaded = false;
        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.uICanvasControllerInput.SetLandButtonInputActivation(false);
        }

        ResetComponentValues();
    }

    /// <summary>
    /// Prepares the land for editing: any waiting cleanup is stopped, the land's collider and click
    /// detector are disabled so it doesn't react while edited, and the player's item interactor is
    /// told the land was exited.
    /// </summary>
    public void OnStartEditThisLand()
    {
        if (cleanCo != null)
            StopCoroutine(cleanCo);

        GetComponent<Collider>().enabled = false;
        clickDetectorObject.SetActive(false);

        // The interactor is looked up as child 10 of the player, so reordering the player's
        // children changes which object is used.
        ReferenceManager.Instance.playerMovments.transform.GetChild(10).GetComponent<PlayerItemInteractor>()
            .OnLandExit(this, true);
    }

    /// <summary>
    /// Turns back on the click detector and collider that OnStartEditThisLand disabled.
    /// </summary>
    public void OnEndEditThisLand()
    {
        clickDetectorObject.SetActive(true);
        GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// Counts components of the type across all live objects and returns true only when the count
    /// equals limitCount exactly: with a limit of 3, a count of 3 gives true.
    /// </summary>
    public bool HasReachedComponentLimitOnLand(ComponentType componentType, int limitCount)
    {
        int counter = 0;
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }

            for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
            {
                if (BuildedObjects[i].attachedComponents[j].ComponentType == componentType)
                {
                    counter++;
                }
            }
        }

        return counter == limitCount;
    }

    /// <summary>
    /// Checks the type's configured limits, -1 meaning no limit. True when bcm carries more than
    /// limitToAttach of the type, or the whole land more than overallLimit; sitting exactly at a
    /// limit gives false. With limitToAttach 1, an object holding two gives true and one holding
    /// one gives false.
    /// </summary>
    public bool HasReachedAllBiggerLimitComponentOnLand(ComponentType componentType, BuilderCreatedModel bcm)
    {
        ComponentsConfig findData = BuilderData.Get().ReturnComponentConfigByType(componentType);

        if (findData.limitToAttach != -1)
        {
            int counter1 = 0;
            for (int i = 0; i < bcm.attachedComponents.Count; i++)
            {
                if (bcm.attachedComponents[i].ComponentType == componentType)
                {
                    counter1++;
                }
            }

            if (counter1 > findData.limitToAttach)
            {
                return true;
            }
        }

        if (findData.overallLimit != -1)
        {
            int counter = 0;
            for (int i = 0; i < BuildedObjects.Count; i++)
            {
                for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
                {
                    if (BuildedObjects[i].attachedComponents[j].ComponentType == componentType)
                    {
                        counter++;
                    }
                }
            }

            if (counter > findData.overallLimit)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// First component of the type in object and component order, or null when none exists.
    /// </summary>
    public IComponentCode ReturnSingleComponentFromLandByType(ComponentType componentType)
    {
        IComponentCode toReturn = null;

        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
            {
                if (BuildedObjects[i].attachedComponents[j].ComponentType == componentType)
                {
                    return BuildedObjects[i].attachedComponents[j];
                }
            }
        }

        return toReturn;
    }

    /// <summary>
    /// Same search as ReturnSingleComponentFromLandByType, reporting only whether a match exists.
    /// </summary>
    public bool ComponentExistsOnLand(ComponentType componentType)
    {
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            for (int j = 0; j < BuildedObjects[i].attachedComponents.Count; j++)
            {
                if (BuildedObjects[i].attachedComponents[j].ComponentType == componentType)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Forwards a mobile button press with its number to each live input button component;
    /// MobileButtonPressedUpOnLand does the same for release.
    /// </summary>
    public void MobileButtonPressedDownOnLand(int number)
    {
        for (int i = 0; i < inputButtonComponentCodes.Count; i++)
        {
            if (inputButtonComponentCodes[i] != null)
            {
                inputButtonComponentCodes[i].KeyPressedDownWithNumber(number);
            }
        }
    }

    public void MobileButtonPressedUpOnLand(int number)
    {
        for (int i = 0; i < inputButtonComponentCodes.Count; i++)
        {
            if (inputButtonComponentCodes[i] != null)
            {
                inputButtonComponentCodes[i].KeyPressedUpWithNumber(number);
            }
        }
    }

    /// <summary>
    /// Matches by GameObject reference, not by name, and returns that object's modelId, or null
    /// when it isn't on this land.
    /// </summary>
    public string ReturnObjectIdByObjectName(GameObject obj)
    {
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }
            if (BuildedObjects[i].gameObject == obj)
            {
                return BuildedObjects[i].modelId;
            }
        }

        return null;
    }

    /// <summary>
    /// Case-insensitive substring match on modelName; the first object in list order wins, and an
    /// empty name matches the first live object.
    /// </summary>
    public GameObject FindObjectInLandByObjectName(string objectName)
    {
        objectName = objectName.ToLower();
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }
            if (BuildedObjects[i].modelName.ToLower().Contains(objectName))
            {
                return BuildedObjects[i].gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Case-insensitive exact match on modelId; null when nothing matches.
    /// </summary>
    public GameObject FindObjectInLandByObjectId(string objectId)
    {
        objectId = objectId.ToLower();
        for (int i = 0; i < BuildedObjects.Count; i++)
        {
            if (BuildedObjects[i] == null)
            {
                continue;
            }
            if (BuildedObjects[i].modelId.ToLower() == objectId)
            {
                return BuildedObjects[i].gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the land from the object's BuilderCreatedModel, which the object must have.
    /// </summary>
    public static LandCode GetLandForComponents(GameObject obj)
    {
        return obj.GetComponent<BuilderCreatedModel>().landCode;
    }
}

/// <summary>
/// One profile parsed by SetProfilesData; profileNumber is its fragment index in the source string.
/// </summary>
[Serializable]
public class LandProfilesData
{
    public int profileNumber;
    public string profileId;
    public string profileName;
    public bool isActive;
    public string imageLink;
}

/// <summary>
/// One queued event; HandleEventFromList passes it unchanged to every component's HandleEvent.
/// </summary>
[Serializable]
public class EventComponent
{
    public string id;
    public string value;
}
