using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Exoa.Cameras;
using Mirror;
using Newtonsoft.Json;
using RLD;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Networking;
using UnityEngine.UI;
using Pathfinding.Ionic.Zlib;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public class HomeBuilder : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
    /// it is destroyed.
    /// </summary>
    public static HomeBuilder Instance;
    /// <summary>
    /// The same character that TextToString swaps for a full-width brace, so free text cannot
    /// contain it.
    /// </summary>
    public const char partSepratingChar = '{';
    /// <summary>
    /// Filled from field 0 of the land info in GetBuildDataFromServerAndLoadModels and then used
    /// there to find the matching landTypeConfigs entry.
    /// </summary>
    public int landClassTypeNumber = 0;
    /// <summary>
    /// Field 1 of the same land info, parsed with the invariant culture. The vertex and material
    /// limits given to the Builder are multiplied by it and then truncated to int.
    /// </summary>
    public float vertexMultiplierForAccount = 1;
    [Header("Prefabs")] [Space] public bool editingGraph = false;
    public LandCode currentBuildingLand;
    [HideInInspector] public bool editingLand;
    public GameObject currentBuilder;
    public Mesh avatarMesh;
    public RuntimeAnimatorController avatarAnimController;
    /// <summary>
    /// Seconds of editing that AutoSave counts before it starts AutoSaveIE. The count resets
    /// whenever the player is not building or autosave is off.
    /// </summary>
    public int TimeDelayToSave = 60;
    public Camera camera;
    /// <summary>
    /// Seconds between queue drains in Update. With 0.1, about ten drains run each second.
    /// </summary>
    public float landLoadModelDealy = 0.1f;
    /// <summary>
    /// Number of attempts each queued land gets per drain. Each attempt consumes at most one model
    /// record.
    /// </summary>
    public int totalModeCreateOnEachTick = 1;
    [NonSerialized]
    public int maxEventToRisePerFrame = 10;
    public bool autoSaveEnable = true;

    public Vector3 photoShotOffset;
    public RTFocusCamera rTFocusCamera;

    public BuilderData builderData;

    public List<LoadedHomeBuilderMaterials> loadedHomeBuilderMaterialsList = new List<LoadedHomeBuilderMaterials>();
    /// <summary>
    /// Lands whose published models are still being spawned. Each entry holds one LandCode and its
    /// pending record strings, and AddLandToLoadQeue looks for an existing entry before adding, so
    /// a land is listed once.
    /// </summary>
    public List<LandLoadQeueConfig> landLoadQeueConfigs = new List<LandLoadQeueConfig>();

    public Material landShineMat;
    public Material textFontDefaultMat;

    public float distanceMultiplier = 2f; // Adjust based on how much zoom you want
    public float heightMultiplier = 2f; // Adjust height position if needed
    /// <summary>
    /// Extra multipliers on distance and height that LookCameraAtCenterOfLand applies only when
    /// framing the save screenshot.
    /// </summary>
    public float distancePhotoShot = 1.5f;
    public float heightPhotoShot = 1.5f;
    /// <summary>
    /// Lowest camera height that LateUpdate allows while editing.
    /// </summary>
    public float minY = 1f;
    /// <summary>
    /// Raised by DestroyAllLandsIE for the whole teardown so that AddLandToLoadQeue refuses new
    /// entries until the queue has been cleared.
    /// </summary>
    bool forceStopLoading = false;
    float counterLoadModel = 0;
    float autoSaveTimer = 0;
    Coroutine autoSaveCo;
    /// <summary>
    /// True while a save coroutine holds the single save slot. Other saves return at once or wait
    /// on it, and CheckStillSavingIE resets it after 20 seconds.
    /// </summary>
    bool saving = false;
    /// <summary>
    /// Popup for the current save. Both save coroutines write to this field, so it refers only to
    /// the most recent popup.
    /// </summary>
    GameObject saveProgressShower;
    /// <summary>
    /// Watchdog coroutine for the running save. It is restarted at the start of each save and
    /// stopped when that save finishes.
    /// </summary>
    Coroutine checkStillSaving;
    /// <summary>
    /// Handle to the coroutine that loads the edited land's own data. It is null when no such load
    /// is running, and the profile coroutines poll it to know when a load has ended.
    /// </summary>
    public Coroutine ourLandLoadCo;
    /// <summary>
    /// Land whose own data is currently loading. A second own-land load returns early while this is
    /// set, and AddLandToLoadQeue skips this land.
    /// </summary>
    public LandCode currentLoadingLand;
    /// <summary>
    /// Separates the four channels in the output of ConvertColorToString and the input of
    /// ConvertStringToColor.
    /// </summary>
    private const char Delimiter = '|';

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void ResetPlayerLandDetector()
    {
        StartCoroutine(ResetPlayerLandDetectorIE());
    }

    /// <summary>
    /// Turns the land detector off for 0.1 seconds and back on, so its components go through their
    /// disable and enable callbacks again.
    /// </summary>
    IEnumerator ResetPlayerLandDetectorIE()
    {
        ReferenceManager.Instance.playerMovments.landDetectorObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        ReferenceManager.Instance.playerMovments.landDetectorObject.SetActive(true);
    }

    public void ResetAllLandedLoad()
    {
        StartCoroutine(DestroyAllLandsIE());
    }

    /// <summary>
    /// Destroys the models of every queued land, yielding a frame after each five lands to spread
    /// the work. It then empties the queue and lowers forceStopLoading one frame after the clear.
    /// </summary>
    IEnumerator DestroyAllLandsIE()
    {
        forceStopLoading = true;
        int counter = 0;
        for (int i = 0; i < landLoadQeueConfigs.Count; i++)
        {
            landLoadQeueConfigs[i].LandCode.DestroyAllModels(false);
            counter++;
            if (counter == 5)
            {
                counter = 0;
                yield return null;
            }
        }
        landLoadQeueConfigs.Clear();
        yield return null;
        forceStopLoading = false;
    }

    /// <summary>
    /// Returns a material for a pack, category and index, loading it from Resources the first time
    /// and caching it. Indices out of range return null without being cached. A path that loads
    /// nothing caches a null material, so later calls return null without loading again.
    /// </summary>
    public Material ReturnMaterialForHomeBuilder(int matPackNumber, int matCategoryNumber, int matNumber)
    {
        LoadedHomeBuilderMaterials findedLoadedMat = loadedHomeBuilderMaterialsList.Find(x =>
            x.matPackNum == matPackNumber && x.materialCategoryNumber == matCategoryNumber &&
            x.materialNumber == matNumber);
        if (findedLoadedMat != null)
        {
            return findedLoadedMat.mat;
        }
        else
        {
            if (!MaterialIndicesInRange(matPackNumber, matCategoryNumber, matNumber))
            {
                return null;
            }

            LoadedHomeBuilderMaterials newLoadedMat = new LoadedHomeBuilderMaterials();
            newLoadedMat.matPackNum = matPackNumber;
            newLoadedMat.materialCategoryNumber = matCategoryNumber;
            newLoadedMat.materialNumber = matNumber;
            // The resource path is '<packName> Pack/Materials/<materialTypeName>/<prefab entry>'.
            // For example, pack 'Wood', type 'Floor' and entry 'Oak' give 'Wood
            // Pack/Materials/Floor/Oak'.
            string pathRoot = builderData.packsConfig[matPackNumber].packName + " Pack/Materials/" +
                              builderData.packsConfig[matPackNumber].materialTypeConfigs[matCategoryNumber]
                                  .materialTypeName + "/" + builderData.packsConfig[matPackNumber].materialTypeConfigs[
                                      matCategoryNumber]
                                  .materialTypePrefabs[matNumber];

            newLoadedMat.mat = Resources.Load<Material>(pathRoot);
            loadedHomeBuilderMaterialsList.Add(newLoadedMat);
            return newLoadedMat.mat;
        }
    }

    /// <summary>
    /// Each index must be non-negative and below the count of its list. Outer lists are checked
    /// first, so an inner list is read only when its outer index is valid.
    /// </summary>
    private bool MaterialIndicesInRange(int matPackNumber, int matCategoryNumber, int matNumber)
    {
        if (matPackNumber < 0 || matPackNumber >= builderData.packsConfig.Count()) return false;
        var materialTypes = builderData.packsConfig[matPackNumber].materialTypeConfigs;
        if (matCategoryNumber < 0 || matCategoryNumber >= materialTypes.Count()) return false;
        return matNumber >= 0 && matNumber < materialTypes[matCategoryNumber].materialTypePrefabs.Count();
    }

    /// <summary>
    /// Same layered check for the four model indices that Spawn_A_Model uses before it builds a
    /// prefab path.
    /// </summary>
    private bool ModelIndicesInRange(int packNumber, int categoryNumber, int typeNumber, int modelNumber)
    {
        if (packNumber < 0 || packNumber >= builderData.packsConfig.Count()) return false;
        var categories = builderData.packsConfig[packNumber].modelsCategories;
        if (categoryNumber < 0 || categoryNumber >= categories.Count()) return false;
        var types = categories[categoryNumber].modelsTypeConfigs;
        if (typeNumber < 0 || typeNumber >= types.Count()) return false;
        return modelNumber >= 0 && modelNumber < types[typeNumber].modelBuilderDetails.Count();
    }

    /// <summary>
    /// Queues a land for public loading and starts fetching its published data. Each check below
    /// returns quietly, in this order: the editor flag, a null land, a land not listed in
    /// lockedLandsToLoad, a land already loaded or loading as ours, a teardown in progress, or a
    /// zombie or skate park game.
    /// </summary>
    public void AddLandToLoadQeue(LandCode landCode)
    {
        if (Application.isEditor)
        {
            // In the editor, a config flag can turn off loading of other players' buildings.
            if (GameConfig.Get().dontLoadOtherBuildings)
            {
                return;
            }
        }

        if (landCode == null)
        {
            return;
        }

        // Only lands listed in MeshCreator's lockedLandsToLoad are handled. LandIsInQeue and
        // RemoveLandFromLoadQeue apply the same test.
        if (!MeshCreator.Instance.lockedLandsToLoad.Contains(landCode))
        {
            return;
        }

        // A land our own load is filling is not queued again as a public land, or both would spawn its models.
        if (landCode.landFullyLoaded || landCode == currentLoadingLand)
        {
            return;
        }

        if (forceStopLoading)
        {
            return;
        }

        if (InGamePermissionManager.Instance.inZombieGame || InGamePermissionManager.Instance.inSkateParkGame)
        {
            return;
        }

        // Only a new entry starts a fetch, so calling this again for a land that is already queued
        // does nothing.
        LandLoadQeueConfig findConfigInQeue = landLoadQeueConfigs.Find(x => x.LandCode == landCode);
        if (findConfigInQeue == null)
        {
            findConfigInQeue = new LandLoadQeueConfig();
            findConfigInQeue.LandCode = landCode;
            landLoadQeueConfigs.Add(findConfigInQeue);
            StartCoroutine(AddLoadDataForModelsToOtherLands(findConfigInQeue));
        }
    }

    /// <summary>
    /// Fetches a land's published build text and fills its queue entry. The reply is split on '*'
    /// into records, and every non-blank record is queued. This includes the info record marked
    /// '-----', which CreateModelsOnLandsInQeue later skips. A failed request leaves the entry
    /// queued with no records.
    /// </summary>
    IEnumerator AddLoadDataForModelsToOtherLands(LandLoadQeueConfig landLoadQeueConfig)
    {
        string standingResult = "";
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=loadbuilding&landid=" +
                     landLoadQeueConfig.LandCode.LandId + "&publish=true";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    // Processing and protocol errors are dropped the same way. An in-progress
                    // result retries at once.
                    yield break;
                case UnityWebRequest.Result.ProtocolError:
                    yield break;
                case UnityWebRequest.Result.InProgress:
                    StartCoroutine(AddLoadDataForModelsToOtherLands(landLoadQeueConfig));
                    yield break;
                case UnityWebRequest.Result.Success:
                    standingResult = webRequest.downloadHandler.text;
                    // A reply containing this marker removes the land from the queue and destroys
                    // its models instead of loading it.
                    if (standingResult.ToLower().Contains("error4565105"))
                    {
                        RemoveLandFromLoadQeue(landLoadQeueConfig.LandCode);
                        yield break;
                    }
                    break;
            }
        }

        if (!string.IsNullOrEmpty(standingResult))
        {
            string[] splitedData = standingResult.Split('*', StringSplitOptions.None);
            
            
            
            // Starts as one empty field, so a reply without a '-----' record skips the info parse
            // below.
            string[] landDataListInfo = new string[]{string.Empty};
            string foundedListString = splitedData.FirstOrDefault(d => d.Contains("-----"));
            if (foundedListString != null)
            {                
                // Everything after the first '-----' is the land info. For example,
                // 'x-----2;1.5;3;7;40;p' gives state 3, baba 7, xp 40 and profiles 'p' at indices
                // 2 to 5.
                int delimiterIndex = foundedListString.IndexOf("-----", StringComparison.Ordinal);
                string extractedString = foundedListString.Substring(delimiterIndex + "-----".Length);
                landDataListInfo = extractedString.Split(';', StringSplitOptions.None);
            }
            
            // Fields 0 and 1 are not used here. The own-land loader reads them.
            if (landDataListInfo.Length > 2)
            {
                landLoadQeueConfig.LandCode.currentState = int.Parse(landDataListInfo[2]);
                landLoadQeueConfig.LandCode.baba = int.Parse(landDataListInfo[3]);
                landLoadQeueConfig.LandCode.xp = int.Parse(landDataListInfo[4]);
                landLoadQeueConfig.LandCode.SetProfilesData(landDataListInfo[5]);
            }

            int foundedData = 0;
            for (int i = 0; i < splitedData.Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(splitedData[i]))
                {
                    foundedData++;
                    landLoadQeueConfig.toLoadModels.Add(splitedData[i]);
                }
            }
            // A land with records gets its stop collider on and its click detector off until
            // loading ends. A land with no records is left clickable.
            if (foundedData > 0)
            {
                landLoadQeueConfig.LandCode.stopColliderObject.SetActive(true);
                landLoadQeueConfig.LandCode.clickDetectorObject.SetActive(false);
            }
            else
            {
                landLoadQeueConfig.LandCode.stopColliderObject.SetActive(false);
                landLoadQeueConfig.LandCode.clickDetectorObject.SetActive(true);       
            }
            
         
        }
    }

    /// <summary>
    /// True only for a non-null land that is listed in lockedLandsToLoad and also has a queue
    /// entry.
    /// </summary>
    public bool LandIsInQeue(LandCode landCode)
    {
        if (landCode == null)
        {
            return false;
        }

        if (!MeshCreator.Instance.lockedLandsToLoad.Contains(landCode))
        {
            return false;
        }

        if (landLoadQeueConfigs.Find(x => x.LandCode == landCode) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Drops a land from the queue, clears its loaded flag and stop collider, and destroys its
    /// models. A queued land that is being edited keeps its models. A land with no entry is still
    /// cleared and its models destroyed.
    /// </summary>
    public void RemoveLandFromLoadQeue(LandCode landCode)
    {
        if (landCode == null)
        {
            return;
        }

        if (!MeshCreator.Instance.lockedLandsToLoad.Contains(landCode))
        {
            return;
        }

        LandLoadQeueConfig findConfigInQeue = landLoadQeueConfigs.Find(x => x.LandCode == landCode);
        if (findConfigInQeue != null)
        {
            findConfigInQeue.LandCode.landFullyLoaded = false;
            findConfigInQeue.LandCode.stopColliderObject.SetActive(false);
            landLoadQeueConfigs.Remove(findConfigInQeue);
            if (InGamePermissionManager.Instance.IsBuildingOnLand && currentBuildingLand == landCode)
            {
                return;
            }

            findConfigInQeue.LandCode.DestroyAllModels(true);
        }
        else
        {
            landCode.stopColliderObject.SetActive(false);
            landCode.DestroyAllModels(true);
            landCode.landFullyLoaded = false;
        }
    }

    /// <summary>
    /// Runs a queue drain each time the accumulated delta passes landLoadModelDealy, then advances
    /// the autosave timer on every frame.
    /// </summary>
    void Update()
    {
        float dt = Time.deltaTime;
        counterLoadModel += dt;
        if (counterLoadModel > landLoadModelDealy)
        {
            counterLoadModel = 0;
            CreateModelsOnLandsInQeue();
        }

        AutoSave(dt);
    }

    /// <summary>
    /// Drains the queue by placing at most one model per land per attempt, so a large land is built
    /// over many frames. In a zombie or skate park game nothing spawns, and the stop collider of
    /// each queued land is turned off.
    /// </summary>
    void CreateModelsOnLandsInQeue()
    {
        if (InGamePermissionManager.Instance.inZombieGame || InGamePermissionManager.Instance.inSkateParkGame)
        {
            for (int i = 0; i < landLoadQeueConfigs.Count; i++)
            {
                landLoadQeueConfigs[i].LandCode.stopColliderObject.SetActive(false);
            }

            return;
        }

        for (int i = 0; i < landLoadQeueConfigs.Count; i++)
        {
            for (int j = 0; j < totalModeCreateOnEachTick; j++)
            {
                // The builder owns a land that is being edited, so its entry is dropped and i
                // steps back so the following entry is not skipped.
                if (InGamePermissionManager.Instance.IsBuildingOnLand &&
                    currentBuildingLand == landLoadQeueConfigs[i].LandCode)
                {
                    landLoadQeueConfigs.Remove(landLoadQeueConfigs[i]);
                    i--;
                    continue;
                }

                // Work remains while the land is not yet marked loaded or still has records. A
                // land already marked loaded with an empty list is skipped.
                if (!landLoadQeueConfigs[i].LandCode.landFullyLoaded ||
                    landLoadQeueConfigs[i].toLoadModels.Count != 0)
                {
                    // An empty list on a land not yet marked loaded marks it loaded and reparents
                    // its objects at once.
                    if (landLoadQeueConfigs[i].toLoadModels.Count == 0)
                    {
                        if (!landLoadQeueConfigs[i].LandCode.landFullyLoaded)
                        {
                            landLoadQeueConfigs[i].LandCode.landFullyLoaded = true;
                            landLoadQeueConfigs[i].LandCode.ReparentAllObjects();
                            landLoadQeueConfigs[i].toLoadModels.Clear();
                        }
                    }
                    else
                    {
                        // Set when this attempt consumes a record. If no usable record remains,
                        // the land is finished further below.
                        bool findedADataToLoad = false;
                        for (int dataIndex = 0;
                             dataIndex < landLoadQeueConfigs[i].toLoadModels.Count;
                             dataIndex++)
                        {
                            string inLoadData = landLoadQeueConfigs[i].toLoadModels[dataIndex];
                            // Consumed records are blanked rather than removed, so the scan steps
                            // over empty strings. The info record is skipped because it contains
                            // '-----'.
                            if (!string.IsNullOrEmpty(inLoadData) && !inLoadData.Contains("-----"))
                            {
                                // A model record is separated by ';'. Fields 0 to 3 are the pack,
                                // category, type and model indices, and fields 4 to 6 are material
                                // lists joined by '/'. Fields 7 to 9 are position, rotation and
                                // scale as '(x,y,z)', and field 10 is a picture link. Optional
                                // fields are 11 model id, 12 component data, 13 local flag, 14
                                // name and 15 active state.
                                string[] splitedString = inLoadData.Split(';', StringSplitOptions.None);
                                int packNumber = int.Parse(splitedString[0]);
                                int categoryNumber = int.Parse(splitedString[1]);
                                int typeNumber = int.Parse(splitedString[2]);
                                int modelNumber = int.Parse(splitedString[3]);
                                // The decimal digits of the four indices joined together, so 0, 2,
                                // 0, 1 gives '0201'. It is passed on to the picture loader.
                                var currentModelId = packNumber.ToString() + categoryNumber.ToString() +
                                                     typeNumber.ToString() +
                                                     modelNumber.ToString();
                                List<int> materialPackNumberList = new List<int>();
                                // Empty or single-space entries from a trailing or doubled '/' are
                                // dropped, so '1/2/' yields [1, 2].
                                string[] tempStringSplit = splitedString[4].Split('/', StringSplitOptions.None);
                                for (int x = 0; x < tempStringSplit.Length; x++)
                                {
                                    if (tempStringSplit[x] != "" && tempStringSplit[x] != " ")
                                    {
                                        materialPackNumberList.Add(int.Parse(tempStringSplit[x]));
                                    }
                                }

                                List<int> materialCategoryNumberList = new List<int>();
                                tempStringSplit = splitedString[5].Split('/', StringSplitOptions.None);
                                for (int x = 0; x < tempStringSplit.Length; x++)
                                {
                                    if (tempStringSplit[x] != "" && tempStringSplit[x] != " ")
                                    {
                                        materialCategoryNumberList.Add(int.Parse(tempStringSplit[x]));
                                    }
                                }

                                List<int> materialNumberList = new List<int>();
                                tempStringSplit = splitedString[6].Split('/', StringSplitOptions.None);
                                for (int x = 0; x < tempStringSplit.Length; x++)
                                {
                                    if (tempStringSplit[x] != "" && tempStringSplit[x] != " ")
                                    {
                                        materialNumberList.Add(int.Parse(tempStringSplit[x]));
                                    }
                                }

                                string modelId = "";
                                if (splitedString.Length > 11)
                                {
                                    modelId = splitedString[11];
                                }

                                // isInitialLoad is false here, so for the edited land
                                // Spawn_A_Model may apply the builder's vertex limit.
                                GameObject spawnedModel = Spawn_A_Model(landLoadQeueConfigs[i].LandCode, packNumber,
                                    categoryNumber, typeNumber, modelNumber,
                                    materialPackNumberList,
                                    materialCategoryNumberList, materialNumberList, modelId, false);
                                // A record that fails to spawn is still blanked, so one bad record
                                // cannot stall the land.
                                if (spawnedModel == null)
                                {
                                    landLoadQeueConfigs[i].toLoadModels[dataIndex] = "";
                                    findedADataToLoad = true;
                                    break;
                                }

                                // The model stays inactive while its transform is set. It is
                                // activated before its initial vector values are recorded.
                                spawnedModel.SetActive(false);
                                Vector3 newPosition = ConvertStringToVector3(splitedString[7]);
                                if (newPosition != Vector3.positiveInfinity)
                                {
                                    // Field 13 equal to '1' applies position and rotation in local
                                    // space. Any other value, or a missing field, uses world
                                    // space.
                                    var positioning = splitedString.Length > 13 && splitedString[13] == "1";
                                    if (positioning)
                                        spawnedModel.transform.localPosition = newPosition;
                                    else
                                        spawnedModel.transform.position = newPosition;
                                }

                                var rot = ConvertStringToVector3(splitedString[8]);
                                if (rot != Vector3.positiveInfinity)
                                {
                                    var isLocal = splitedString.Length > 13 && splitedString[13] == "1";
                                    if (isLocal)
                                        spawnedModel.transform.localEulerAngles = rot;
                                    else
                                        spawnedModel.transform.eulerAngles = rot;
                                }

                                var localScale = ConvertStringToVector3(splitedString[9]);
                                if (localScale != Vector3.positiveInfinity)
                                {
                                    spawnedModel.transform.localScale = localScale;
                                }

                                spawnedModel.SetActive(true);
                                // Records the transform as placed from the record. The land bound
                                // clamp that follows can still move the model afterwards.
                                spawnedModel.GetComponent<BuilderCreatedModel>().SetInitialVectorValues();

                                LimitModelBasedOnLandBound(landLoadQeueConfigs[i].LandCode,
                                    spawnedModel.transform);

                                //( preview link over to set nftLink Material!:
                                string pictureNftLink = splitedString[10];
                                // Parentheses are stripped. An empty link, or one containing '-1',
                                // means the model has no picture.
                                pictureNftLink = pictureNftLink.Replace("(", "").Replace(")", "");
                                if (!string.IsNullOrEmpty(pictureNftLink) && !pictureNftLink.Contains("-1"))
                                {
                                    var nftShowerOnLand =
                                        spawnedModel.GetComponent<NftShowerOnLandForModel>();
                                    if (nftShowerOnLand == null)
                                    {
                                        nftShowerOnLand =
                                            spawnedModel
                                                .AddComponent<NftShowerOnLandForModel>();
                                    }

                                    nftShowerOnLand.myLandCode = landLoadQeueConfigs[i].LandCode;
                                    StartCoroutine(nftShowerOnLand.CheckModelCodesOnLoadForNftIE(
                                        currentModelId,
                                        pictureNftLink, landLoadQeueConfigs[i].LandCode));
                                }

                                if (splitedString.Length > 12 && !string.IsNullOrEmpty(splitedString[12]))
                                {
                                    var component =
                                        spawnedModel.GetComponent<BuilderCreatedModel>();
                                    component.HandleComponentDataFromServer(splitedString[12]);
                                }

                                if (splitedString.Length > 14 && !string.IsNullOrEmpty(splitedString[14]) &&
                                    splitedString[14] != "-1")
                                {
                                    spawnedModel.GetComponent<BuilderCreatedModel>().modelName =
                                        splitedString[14];
                                }

                                if (splitedString.Length > 15 && !string.IsNullOrEmpty(splitedString[15]) &&
                                    splitedString[15] != "-1")
                                {
                                    // bool.Parse accepts 'True' or 'False' in any letter case. Any
                                    // other text throws.
                                    spawnedModel.SetActive(bool.Parse(splitedString[15]));
                                }

                                landLoadQeueConfigs[i].toLoadModels[dataIndex] = "";
                                findedADataToLoad = true;
                                break;
                            }
                        }

                        // No usable record was found, so the land is marked loaded, its objects
                        // are reparented, its stop collider is turned off, its click detector is
                        // turned on and its list is emptied.
                        if (!findedADataToLoad)
                        {
                            landLoadQeueConfigs[i].LandCode.landFullyLoaded = true;
                            landLoadQeueConfigs[i].LandCode.ReparentAllObjects();
                            landLoadQeueConfigs[i].LandCode.stopColliderObject.SetActive(false);
                            landLoadQeueConfigs[i].LandCode.clickDetectorObject.SetActive(true);
                            landLoadQeueConfigs[i].toLoadModels.Clear();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts editing time and restarts AutoSaveIE whenever the count exceeds TimeDelayToSave, so
    /// with 60 a save starts after each 60 seconds of editing. Leaving build mode or turning
    /// autosave off sets the count to zero.
    /// </summary>
    void AutoSave(float dt)
    {
        if (!InGamePermissionManager.Instance.IsBuildingOnLand || !autoSaveEnable)
        {
            autoSaveTimer = 0;
            return;
        }

        autoSaveTimer += dt;
        if (autoSaveTimer > TimeDelayToSave)
        {
            autoSaveTimer = 0;
            if (autoSaveCo != null)
            {
                StopCoroutine(autoSaveCo);
            }

            autoSaveCo = StartCoroutine(AutoSaveIE());
        }
    }

    public void SetAutoSaveEnable(bool enable)
    {
        autoSaveEnable = enable;
    }

    /// <summary>
    /// Starts an autosave now unless a save is already running. It also resets the timer so the
    /// periodic save does not follow right after.
    /// </summary>
    public void ManualAutoSave()
    {
        autoSaveTimer = 0;
        if (saving)
        {
            return;
        }

        autoSaveCo = StartCoroutine(AutoSaveIE());
    }

    /// <summary>
    /// Enters build mode on a land: marks the land current, frees and shows the cursor, hides chat,
    /// world and player objects, turns on an audio listener on the build camera, frames the land
    /// and clones the builder UI. A second call while already editing is ignored, so
    /// currentBuildingLand is not replaced mid-edit.
    /// </summary>
    public void StartEditingLand(LandCode landCode)
    {
        if (editingLand)
        {
            return;
        }

        editingLand = true;
        currentBuildingLand = landCode;
        currentBuildingLand.OnStartEditThisLand();
        CursorManager.UnLockCursor();
        CursorManager.VisibleCursor();
        ReferenceManager.Instance.mainChatObject.SetActive(false);
        if (!camera.GetComponent<AudioListener>())
        {
            camera.gameObject.AddComponent<AudioListener>();
        }

        camera.GetComponent<AudioListener>().enabled = true;
        CustomManager.Instance.CloseScreenUiForHomeBuilder();
        InGamePermissionManager.Instance.IsFreezed = true;
        InGamePermissionManager.Instance.IsBuildingOnLand = true;
        ReferenceManager.Instance.WaterMeshObject.gameObject.SetActive(false);
        ReferenceManager.Instance.BLMiniMap.gameObject.SetActive(false);
        gamemanager.Instance.gameObject.SetActive(false);
        if (ReferenceManager.Instance.playerMovments != null)
        {
            ReferenceManager.Instance.playerMovments.gameObject.SetActive(false);
            ReferenceManager.Instance.playerMovments.followCamera.gameObject.SetActive(false);
        }

        InteractionsManager.Instance.gameObject.SetActive(false);
        // Frames the land without the screenshot multipliers.
        LookCameraAtCenterOfLand(false);
        // On mobile, the focus camera's own input is switched off and the touch look object and
        // the CameraPerspective script take over.
        if (GameConfig.Get().IsMobilePlatform())
        {
            rTFocusCamera._settings.CanProcessInput = false;
            ReferenceManager.Instance.mobileFreeLookTouchObject.SetActive(true);
            camera.GetComponent<CameraPerspective>().enabled = true;
        }

        currentBuilder = Instantiate(ReferenceManager.Instance.homeBuilderSourceObject,
            ReferenceManager.Instance.homeBuilderSourceObject.transform.parent);
        currentBuilder.SetActive(true);
    }

    /// <summary>
    /// Leaves build mode. It frames the land for a published shot, captures a 1600 by 900 JPEG,
    /// waits for any running save, saves with the publish flag and uploads the shot when
    /// publishing. It then exits the builder and shows other lands again. With dontSave set, the
    /// capture still happens but nothing is saved or uploaded.
    /// </summary>
    public IEnumerator EndEditingLand(bool publish, bool dontSave = false)
    {
        if (publish && !dontSave)
        {
            LookCameraAtCenterOfLand(true);
        }

        // A 0.1 second wait lets the camera move take effect before the capture.
        yield return new WaitForSeconds(0.1f);
        string imageBase64 = "";

        #region ScreenshotV2

        int width = 1600;
        int height = 900;

        ReferenceManager.Instance.selfiSound.Play();
        Camera camera = Camera.main;
        // The main camera renders once into an off-screen target. ReadPixels copies from the
        // active render texture, so both the camera target and the active texture are reset
        // afterwards.
        RenderTexture renderTexture = new RenderTexture(width, height, 24);
        camera.targetTexture = renderTexture;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        camera.Render();
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        screenShot.Apply();
        // JPEG at quality 85. The bytes travel as Base64 text in the photo form field.
        byte[] pngBytes = screenShot.EncodeToJPG(85);
        imageBase64 = Convert.ToBase64String(pngBytes);

        #endregion

        yield return null;

        if (!dontSave)
        {
            Builder.Instance.saveLandPanel.SetActive(true);
        }

        if (!dontSave)
        {
            // SaveBuildDataAndSendToServer returns at once while saving is set, so waiting here
            // keeps this save from being silently skipped.
            while (saving)
            {
                yield return null;
            }

            yield return StartCoroutine(SaveBuildDataAndSendToServer(currentBuildingLand, publish));
        }

        if (!dontSave)
        {
            Builder.Instance.saveLandPanel.SetActive(true);
        }

        if (publish)
        {
            if (!dontSave)
            {
                yield return StartCoroutine(SendPhotoFromLandToServer(imageBase64));
            }
        }

        yield return StartCoroutine(ExitActiveBuilder());
        SetActivationOnOtherLands(true);
        
    }

    /// <summary>
    /// Shows or hides the object parents of queued lands. When an edited land with a parent exists,
    /// that land's own parent and any missing parents are skipped. Otherwise every non-null parent
    /// is set.
    /// </summary>
    public void SetActivationOnOtherLands(bool _Set)
    {
        for (int i = 0; i < landLoadQeueConfigs.Count; i++)
        {
            GameObject landMyObject = landLoadQeueConfigs[i].LandCode.landObjectsParent;
            if (currentBuildingLand != null && currentBuildingLand.landObjectsParent != null)
            {
                if (landMyObject == null || landMyObject == currentBuildingLand.landObjectsParent)
                    continue;
                landMyObject.SetActive(_Set);
            }
            else
            {
                if (landMyObject != null)
                    landMyObject.SetActive(_Set);
            }
        }
    }

    /// <summary>
    /// Flips the visibility of each queued land that is not marked as the player's own, so calling
    /// it twice restores the view.
    /// </summary>
    public void HideAllLandsExceptMine()
    {
        for (int i = 0; i < landLoadQeueConfigs.Count; i++)
        {
            GameObject landMyObject = landLoadQeueConfigs[i].LandCode.landObjectsParent;
            if (landMyObject == null)
                continue;
            if (landLoadQeueConfigs[i].LandCode.isMyLand == true)
                continue;
            var state = landMyObject.activeInHierarchy;
            landMyObject.SetActive(!state);
        }
    }

    /// <summary>
    /// Restores play mode. It ends the land edit, locks and hides the cursor, restores UI, movement
    /// permissions and player components, moves the player beside the land, requeues the land and
    /// reloads its own data. A null currentBuildingLand skips the land steps. The builder clone is
    /// destroyed at the end.
    /// </summary>
    public IEnumerator ExitActiveBuilder()
    {
        if (currentBuildingLand != null)
        {
            currentBuildingLand.OnEndEditThisLand();
        }

        editingLand = false;
        CursorManager.LockCursor();
        CursorManager.InvisibleCursor();
        ReferenceManager.Instance.mainChatObject.SetActive(true);
        if (Camera.main.GetComponent<AudioListener>())
        {
            Camera.main.GetComponent<AudioListener>().enabled = false;
        }

        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
            ReferenceManager.Instance.mobileFreeLookTouchObject.SetActive(false);
            camera.GetComponent<CameraPerspective>().enabled = false;
        }
        CustomManager.Instance.OpenScreenUIForHomeBuilder();
        InGamePermissionManager.Instance.IsFreezed = false;
        InGamePermissionManager.Instance.IsBuildingOnLand = false;
        InGamePermissionManager.Instance.canMove = true;
        InGamePermissionManager.Instance.canJump = true;
        InGamePermissionManager.Instance.canRotate = true;
        InGamePermissionManager.Instance.canSprint = true;
        InGamePermissionManager.Instance.jetPackBlock = false;
        InGamePermissionManager.Instance.SetJetPackNftPermission(true);
        ReferenceManager.Instance.WaterMeshObject.gameObject.SetActive(true);
        ReferenceManager.Instance.BLMiniMap.gameObject.SetActive(true);
        gamemanager.Instance.gameObject.SetActive(true);
        if (currentBuildingLand != null)
        {
            // The player is placed at the nearest navmesh point, pushed 3 units further away from
            // the land (see GetNearestPointOnNavMesh).
            ReferenceManager.Instance.playerMovments.transform.position =
            GetNearestPointOnNavMesh(currentBuildingLand.transform);
        }

        ReferenceManager.Instance.playerMovments.GetComponent<Animator>().enabled = true;
        ReferenceManager.Instance.playerMovments.GetComponent<PlayerInput>().enabled = true;
        ReferenceManager.Instance.playerMovments.GetComponent<NetworkTransform>().enabled = true;
        ReferenceManager.Instance.playerMovments.GetComponent<NetworkAnimator>().enabled = true;
        ReferenceManager.Instance.playerMovments.GetComponent<PlayerMovments>().enabled = true;
        ReferenceManager.Instance.playerMovments.GetComponent<SkateController>().enabled = true;
        ReferenceManager.Instance.playerMovments.GetComponent<ControllerModifier>().enabled = true;
        ReferenceManager.Instance.playerMovments.GetComponent<SelfiTaker>().enabled = true;
        ReferenceManager.Instance.playerMovments.gameObject.SetActive(true);
        ReferenceManager.Instance.playerMovments.followCamera.gameObject.SetActive(true);
        InteractionsManager.Instance.gameObject.SetActive(true);
        if (currentBuildingLand != null)
        {
            // The land is queued as a public land first. The own-data load started a frame later
            // removes that entry again when it begins.
            AddLandToLoadQeue(currentBuildingLand);
        }

        yield return null;
        
        if (currentBuildingLand != null)
        {
            GetOurLandBuildData(currentBuildingLand,false);
        }
        // Cleared only after the reload has been started with the land passed as its argument.
        currentBuildingLand = null;
        ourLandLoadCo = null;
        Destroy(currentBuilder);
    }

    public void CreateNewLandProfile(string profileName)
    {
        StartCoroutine(CreateNewLandProfileIE(profileName));
    }

    /// <summary>
    /// Saves the current profile, then saves the same data again under id '0' with the new name. It
    /// then reloads the land with id '0' and, once that load ends, rebuilds the hierarchy lists
    /// when a HierarcheyCode exists. The loading panel is hidden as soon as the reload has been
    /// started.
    /// </summary>
    IEnumerator CreateNewLandProfileIE(string profileName)
    {
        while (saving)
        {
            yield return null;
        }

        Builder.Instance.loadLandPanel.SetActive(true);
        yield return null;
        yield return StartCoroutine(SaveBuildDataAndSendToServer(currentBuildingLand, false));
        Builder.Instance.loadLandPanel.SetActive(true);
        yield return null;
        yield return StartCoroutine(SaveBuildDataAndSendToServer(currentBuildingLand, false, "0", profileName));
        Builder.Instance.loadLandPanel.SetActive(true);
        yield return null;
        GetOurLandBuildData(currentBuildingLand, false, "0", false, "");
        Builder.Instance.loadLandPanel.SetActive(false);
        yield return null;
        while (ourLandLoadCo != null)
        {
            yield return null;
        }
        if(HierarcheyCode.Instance)
        HierarcheyCode.Instance.CreateObjectLists();
    }

    public void SwitchToAnotherLandProfile(string profileId, string profileName)
    {
        print("SwitchToAnotherLandProfile !" + profileId);
        StartCoroutine(SwitchToAnotherLandProfileIE(profileId, profileName));
    }

    /// <summary>
    /// Saves the current profile and destroys the land's models. It then loads the chosen profile
    /// with active=true and its name, and waits for that load before closing the panel and
    /// rebuilding the hierarchy lists.
    /// </summary>
    IEnumerator SwitchToAnotherLandProfileIE(string profileId, string profileName)
    {
        while (saving)
        {
            yield return null;
        }

        Builder.Instance.loadLandPanel.SetActive(true);
        yield return null;
        yield return StartCoroutine(SaveBuildDataAndSendToServer(currentBuildingLand, false));
        yield return null;
        currentBuildingLand.DestroyAllModels(true);
        Builder.Instance.loadLandPanel.SetActive(true);
        GetOurLandBuildData(currentBuildingLand, false, profileId, true, profileName);
        yield return null;
        while (ourLandLoadCo != null)
        {
            yield return null;
        }

        Builder.Instance.loadLandPanel.SetActive(false);
        if(HierarcheyCode.Instance)
        HierarcheyCode.Instance.CreateObjectLists();
    }

    /// <summary>
    /// Posts a land's serialized data to the save endpoint. It returns at once if a save is running
    /// or the land is not fully loaded, so a half-loaded land is not saved by this method. Profile
    /// fields come from newProfileId when it is given, else from the active profile, else id 0
    /// named 'empty'.
    /// </summary>
    public IEnumerator SaveBuildDataAndSendToServer(LandCode landCode, bool _publish, string newProfileId = "",
        string newProfileName = "")
    {
        if (saving)
        {
            yield break;
        }

        if (!landCode.landFullyLoaded)
        {
            yield break;
        }

        // The previous watchdog is replaced before saving is raised, so only one 20-second timer
        // guards the save.
        if (checkStillSaving != null)
        {
            StopCoroutine(checkStillSaving);
        }

        checkStillSaving = StartCoroutine(CheckStillSavingIE());
        saving = true;

        #region SaveLoadPanel

        saveProgressShower = Instantiate(ReferenceManager.Instance.sampleSavePopUpObject,
            ReferenceManager.Instance.sampleSavePopUpObject.transform.parent);
        saveProgressShower.SetActive(true);

        #endregion

        if (autoSaveCo != null)
        {
            StopCoroutine(autoSaveCo);
        }

        yield return null;
        // Models are checked against the land bound and transform previews are turned off before
        // the data is captured.
        landCode.CheckAllModelsAreInsideBound();
        Builder.Instance.DisableAllTransformPreviews();
        yield return null;
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=savebuilding2&gzip=true";
        var form = new WWWForm();
        form.AddField("landid", landCode.LandId);
        landCode.UnParentAllObjects();
        landCode.GetLandDataPre();
        // Waits a frame at a time until landCodeDataSet is true after GetLandDataPre. There is no
        // limit here, so only the watchdog clears saving if the flag never comes.
        while (!landCode.landCodeDataSet)
        {
            yield return null;
        }
        landCode.ReparentAllObjects();
        string landdatapost = landCode.lastLandCodeData;
        landdatapost = Compress(landdatapost);
        // Compress returns an empty string for empty input, so a land with no data is sent as the
        // compressed word 'empty'.
        if (string.IsNullOrEmpty(landdatapost))
        {
            landdatapost = Compress("empty");
        }
        form.AddField("landdata", landdatapost);
        // bool.ToString gives 'True' or 'False', and ToLower turns these into 'true' or 'false'.
        form.AddField("landpublish", _publish.ToString(CultureInfo.InvariantCulture).ToLower());
        LandProfilesData activeLandProfile =
            currentBuildingLand.landProfilesDatas.Find(x => x.isActive);
        if (!string.IsNullOrEmpty(newProfileId))
        {
            form.AddField("id", newProfileId);
            form.AddField("profile", newProfileName);
            form.AddField("active", "true");
        }
        else if (activeLandProfile != null)
        {
            form.AddField("id", activeLandProfile.profileId);
            form.AddField("profile", activeLandProfile.profileName);
            form.AddField("active", "true");
        }
        else
        {
            form.AddField("id", (0).ToString());
            form.AddField("profile", "empty");
            form.AddField("active", "true");
        }
        yield return null;


        using (UnityWebRequest webRequest = UnityWebRequest.Post(url, form))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

            yield return webRequest.SendWebRequest();
            string standingResult = webRequest.downloadHandler.text;
            // Reply text containing 'error' counts as a failure even when the request status is
            // Success.
            if (webRequest.result == UnityWebRequest.Result.Success &&
                standingResult.Contains("error") == false)
            {
                #region SaveLoadPanel

                // The popup text is set inside a try, so a popup without a text child does not
                // stop the save from reaching its cleanup.
                try
                {
                    saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.green;
                    saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().text =
                        "Land Successfully Saved!";
                }
                catch (Exception e)
                {
                    // ignored
                }

                // The result stays on screen for 1 second on success and 4 seconds on failure
                // before cleanup.
                yield return new WaitForSeconds(1f);

                #endregion
            }
            else
            {
                #region SaveLoadPanel

                try
                {
                    saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.red;
                    saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().text =
                       "Failed !" + webRequest.downloadHandler.text;
                }
                catch (Exception e)
                {
                    // ignored
                }

                yield return new WaitForSeconds(4f);

                #endregion
            }
        }

        // Cleanup runs after either outcome: the watchdog is stopped, the panel hidden, the flag
        // cleared and the popup destroyed.
        if (checkStillSaving != null)
        {
            StopCoroutine(checkStillSaving);
        }

        Builder.Instance.saveLandPanel.SetActive(false);
        saving = false;
        Destroy(saveProgressShower);
    }


    /// <summary>
    /// Periodic save of the edited land. It follows the same steps as SaveBuildDataAndSendToServer
    /// but is always unpublished, uses the active profile or id 0, and flags autosaving on the
    /// Builder. saving stays set for 2 more seconds after the reply, so a save requested in that
    /// window is skipped or waits.
    /// </summary>
    public IEnumerator AutoSaveIE()
    {
        if (saving)
        {
            yield break;
        }

        if (!currentBuildingLand.landFullyLoaded) // maybe they exit the landCode!
        {
            yield break;
        }
        #region SaveLoadPanel
        saveProgressShower = Instantiate(ReferenceManager.Instance.sampleSavePopUpObject,
            ReferenceManager.Instance.sampleSavePopUpObject.transform.parent);
        saveProgressShower.SetActive(true);

        #endregion
        saving = true;
        if (checkStillSaving != null)
        {
            StopCoroutine(checkStillSaving);
        }

        checkStillSaving = StartCoroutine(CheckStillSavingIE());
        Builder.Instance.ApplyAutoSaving(true);
        Builder.Instance.saveLandPanel.SetActive(true);

        yield return null;
        currentBuildingLand.CheckAllModelsAreInsideBound();
        Builder.Instance.DisableAllTransformPreviews();
        yield return null;
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=savebuilding2&gzip=true";
        var form = new WWWForm();
        form.AddField("landid", currentBuildingLand.LandId);
        currentBuildingLand.UnParentAllObjects();
        currentBuildingLand.GetLandDataPre();
        while (!currentBuildingLand.landCodeDataSet)
        {
            yield return null;
        }
        currentBuildingLand.ReparentAllObjects();
        string landdatapost = currentBuildingLand.lastLandCodeData;
        landdatapost = Compress(landdatapost);
        if (string.IsNullOrEmpty(landdatapost))
        {
            landdatapost = Compress("empty");
        }
        form.AddField("landdata", landdatapost);
        // Sent as 'False', without lowering.
        form.AddField("landpublish", false.ToString(CultureInfo.InvariantCulture));
        LandProfilesData activeLandProfile =
            currentBuildingLand.landProfilesDatas.Find(x => x.isActive);
        if (activeLandProfile != null)
        {
            form.AddField("id", activeLandProfile.profileId);
            form.AddField("profile", activeLandProfile.profileName);
            form.AddField("active", "true");
        }
        else
        {
            form.AddField("id", (0).ToString());
            form.AddField("profile", "empty");
            form.AddField("active", "true");
        }

        yield return null;


        using (UnityWebRequest webRequest = UnityWebRequest.Post(url, form))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            
            yield return webRequest.SendWebRequest();
            string standingResult = webRequest.downloadHandler.text;
            if (webRequest.result == UnityWebRequest.Result.Success && standingResult.Contains("error") == false)
            {
                #region SaveLoadPanel
                saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.green;
                saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().text = "Land Successfully Saved !";
                #endregion
                yield return new WaitForSeconds(1f);
            }
            else
            {

                #region SaveLoadPanel
                saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.red;
                saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().text = "Failed !" + standingResult;
                #endregion

                yield return new WaitForSeconds(4f);
            }
        }


        Builder.Instance.ApplyAutoSaving(false);
        Builder.Instance.saveLandPanel.SetActive(false);
        if (checkStillSaving != null)
        {
            StopCoroutine(checkStillSaving);
        }



        yield return new WaitForSeconds(2f);
        saving = false;
        Destroy(saveProgressShower);
    }

    /// <summary>
    /// Watchdog. If saving is still set after 20 seconds, it clears the flag, hides the save UI,
    /// destroys the popup and shows the HUD so later saves can run. The save coroutine it guards is
    /// not stopped.
    /// </summary>
    public IEnumerator CheckStillSavingIE()
    {
        yield return new WaitForSeconds(20f);
        if (saving)
        {
            saving = false;
            Builder.Instance.ApplyAutoSaving(false);
            Builder.Instance.saveLandPanel.SetActive(false);
            if (saveProgressShower)
            {
                Destroy(saveProgressShower);
            }

            Builder.Instance.hudPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Starts loading the land's own build data. Calls within 1 second of the last load start for
    /// that land are ignored, so a call 0.5 seconds later is dropped.
    /// </summary>
    public void GetOurLandBuildData(LandCode landCode, bool enteringHomeBuilder = true, string profileId = "",
        bool isActive = false, string profileName = "")
    {
        if (Time.time - landCode.lastTimeCreateLandOrderRecived < 1f)
        {
            return;
        }

        // A running load is stopped and its land marked not loaded, and currentLoadingLand is
        // cleared so the new load is not blocked by the early return in the loader.
        if (ourLandLoadCo != null)
        {
            StopCoroutine(ourLandLoadCo);
            currentLoadingLand = null;
            landCode.landFullyLoaded = false;
        }

        ourLandLoadCo = StartCoroutine(GetBuildDataFromServerAndLoadModels(landCode, enteringHomeBuilder, profileId,
            isActive,
            profileName));
    }

    /// <summary>
    /// Loads the edited land's draft. It removes the land from the public queue, destroys its
    /// models and fetches with publish=false and develope=true plus optional profile parameters. It
    /// then applies the land info and limits and spawns every record in place, yielding two frames
    /// after each 50 models.
    /// </summary>
    public IEnumerator GetBuildDataFromServerAndLoadModels(LandCode landCode,
        bool enteringHomeBuilder = true, string profileId = "", bool isActive = false, string profileName = "")
    {
        // Only one own-land load runs at a time. A second one returns without touching any state.
        if (currentLoadingLand != null)
        {
            yield break;
        }

        landCode.lastTimeCreateLandOrderRecived = Time.time;

        currentLoadingLand = landCode;
        landCode.landFullyLoaded = false;
        landCode.stopColliderObject.SetActive(false);
        ReferenceManager.Instance.valueCounterHud.gameObject.SetActive(false);
        var findConfigInQeue = landLoadQeueConfigs.Find(x => x.LandCode == landCode);

        if (findConfigInQeue != null)
        {
            landLoadQeueConfigs.Remove(findConfigInQeue);
        }

        if (enteringHomeBuilder)
        {
            Builder.Instance.loadLandPanel.SetActive(true);
        }

        // Three frames pass after the models are destroyed, so Unity's deferred destruction
        // completes before new models spawn.
        landCode.DestroyAllModels(true);
        yield return null;
        yield return null;
        yield return null;
        string BuildData = "";
        bool successLoadData = false;
        string homeAddress = landCode.LandId;
        // A land without an id falls back to its GameObject name as the landid.
        if (string.IsNullOrEmpty(homeAddress))
        {
            homeAddress = landCode.gameObject.name;
        }

        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=loadbuilding&landid=" +
                     homeAddress + "&publish=false&develope=true";

        // Adds '&id=<profileId>', plus '&active=true' when isActive is set.
        // '&profile=<profileName>' is added on its own whenever a name is given.
        if (!string.IsNullOrEmpty(profileId))
        {
            url += "&id=" + profileId;
            if (isActive)
            {
                url += "&active=true";
            }

          
        }
        if (!string.IsNullOrEmpty(profileName))
        {
            url += "&profile=" + profileName;
        }

        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    // Every failed request exits the builder and clears both load handles so a
                    // later load can start.
                    StartCoroutine(ExitActiveBuilder());
                    currentLoadingLand = null;
                    ourLandLoadCo = null;
                    Debug.Log(webRequest.downloadHandler.text);
                    Debug.Log(webRequest.result);
                    Debug.Log(webRequest.error);
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    StartCoroutine(ExitActiveBuilder());
                    currentLoadingLand = null;
                    ourLandLoadCo = null;
                    Debug.Log(webRequest.downloadHandler.text);
                    Debug.Log(webRequest.result);
                    Debug.Log(webRequest.error);

                    yield break;
                case UnityWebRequest.Result.ProtocolError:
                    StartCoroutine(ExitActiveBuilder());
                    currentLoadingLand = null;
                    ourLandLoadCo = null;
                    Debug.Log(webRequest.downloadHandler.text);
                    Debug.Log(webRequest.result);
                    Debug.Log(webRequest.error);

                    yield break;
                case UnityWebRequest.Result.Success:
                    BuildData = webRequest.downloadHandler.text;
                    if (BuildData.ToLower().Contains("error4565105")) // block isnt inside the chain
                    {
                        // successLoadData stays false, so the else branch below clears the load
                        // handles and stops the coroutine.
                        StartCoroutine(ExitActiveBuilder());
                    }
                    else
                    {
                        successLoadData = true;
                    }
                    break;
            }
        }

        yield return null;
        if (successLoadData && !string.IsNullOrEmpty(BuildData))
        {
            // '-----' becomes '}' so that one split separates the model records in part 0 from the
            // land info in part 1. For example, 'a*b-----3;1.5;...' gives ['a*b', '3;1.5;...'].
            string[] repSplit = BuildData.Replace("-----", "}").Split('}', StringSplitOptions.None);
            if (repSplit.Length > 1)
            {
                string[] landDataListInfo = repSplit[1].Split(';', StringSplitOptions.None);
                // Info fields: 0 land type, 1 account multiplier, 2 state, 3 baba, 4 xp, 5
                // profiles, 6 max height, 7 a comma list of pack codes.
                landClassTypeNumber = int.Parse(landDataListInfo[0]);
                landCode.landClassTypeNumber = landClassTypeNumber;
                vertexMultiplierForAccount =  float.Parse(landDataListInfo[1],CultureInfo.InvariantCulture);
                if (landDataListInfo.Length > 2)
                {
                    landCode.currentState = int.Parse(landDataListInfo[2]);
                    landCode.baba = int.Parse(landDataListInfo[3]);
                    landCode.xp = int.Parse(landDataListInfo[4]);
                    landCode.SetProfilesData(landDataListInfo[5]);
                    landCode.maxHeight = float.Parse(landDataListInfo[6],CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(landDataListInfo[7]))
                    {
                        var vertexPackUpdateAmount = 0;
                        // Each '7' in the pack list adds one upgrade, and an '8' sets
                        // hasMeChiledPack. For example, '7,7,8' gives 2 upgrades and sets the
                        // flag.
                        string[] splitedPack = landDataListInfo[7].Split(',', StringSplitOptions.None);
                        for (var i = 0; i < splitedPack.Length; i++)
                        {
                            if (splitedPack[i] != "" && splitedPack[i] != " ")
                            {
                                if (splitedPack[i] == "7")
                                {
                                    vertexPackUpdateAmount++;
                                }
                                else if (splitedPack[i] == "8")
                                {
                                    landCode.hasMeChiledPack = true;
                                }
                            }
                        }

                        landCode.vertexPackUpdateAmount = vertexPackUpdateAmount;
                    }
                }

                // Limits are the base amount plus upgrades times the per-upgrade amount, scaled by
                // the multiplier and truncated. For example, initialVertex 10000, vertexToUpdate
                // 5000, 2 upgrades and multiplier 1.5 give (10000 + 2*5000) * 1.5 = 30000.
                var thisLandTypeConfig =
                    builderData.landTypeConfigs.Find(x => x.landTypeNumber == landClassTypeNumber);
                var maxVertex = thisLandTypeConfig.initialVertex;
                var maxMaterial = thisLandTypeConfig.initialMaterial;
                maxVertex += landCode.vertexPackUpdateAmount *
                             thisLandTypeConfig.vertexToUpdate;
                maxMaterial += landCode.vertexPackUpdateAmount *
                               thisLandTypeConfig.materialToAdd;
                if (Builder.Instance != null)
                {
                    Builder.Instance.maxPossibleVertex = (int)(maxVertex * vertexMultiplierForAccount);
                    Builder.Instance.maxPossibleMaterialToUse = (int)(maxMaterial * vertexMultiplierForAccount);
                }
            }

            int counter = 0;
            // Records use the same layout as the public queue records. isInitialLoad is true here,
            // so Spawn_A_Model skips its vertex limit check for saved work.
            string[] splitedData = repSplit[0].Split('*', StringSplitOptions.None);
            for (int i = 0; i < splitedData.Length; i++)
            {
                if (splitedData[i] != "" && splitedData[i] != " ")
                {
                    string[] splitedString = splitedData[i].Split(';', StringSplitOptions.None);
                    int packNumber = int.Parse(splitedString[0]);
                    int categoryNumber = int.Parse(splitedString[1]);
                    int typeNumber = int.Parse(splitedString[2]);
                    int modelNumber = int.Parse(splitedString[3]);
                    var currentModelId = packNumber.ToString() + categoryNumber.ToString() + typeNumber.ToString() +
                                         modelNumber.ToString();
                    List<int> materialPackNumberList = new List<int>();
                    string[] tempStringSplit = splitedString[4].Split('/', StringSplitOptions.None);
                    for (int x = 0; x < tempStringSplit.Length; x++)
                    {
                        if (tempStringSplit[x] != "" && tempStringSplit[x] != " ")
                        {
                            materialPackNumberList.Add(int.Parse(tempStringSplit[x]));
                        }
                    }

                    List<int> materialCategoryNumberList = new List<int>();
                    tempStringSplit = splitedString[5].Split('/', StringSplitOptions.None);
                    for (int x = 0; x < tempStringSplit.Length; x++)
                    {
                        if (tempStringSplit[x] != "" && tempStringSplit[x] != " ")
                        {
                            materialCategoryNumberList.Add(int.Parse(tempStringSplit[x]));
                        }
                    }

                    List<int> materialNumberList = new List<int>();
                    tempStringSplit = splitedString[6].Split('/', StringSplitOptions.None);
                    for (int x = 0; x < tempStringSplit.Length; x++)
                    {
                        if (tempStringSplit[x] != "" && tempStringSplit[x] != " ")
                        {
                            materialNumberList.Add(int.Parse(tempStringSplit[x]));
                        }
                    }

                    string modelId = "";
                    if (splitedString.Length > 11)
                    {
                        modelId = splitedString[11];
                    }

                    GameObject spawnedModel = Spawn_A_Model(landCode, packNumber, categoryNumber, typeNumber,
                        modelNumber,
                        materialPackNumberList, materialCategoryNumberList, materialNumberList, modelId, true);

                    // The try covers placement only. A null model moves on to the next record,
                    // while a placement exception is logged and the record still goes through the
                    // picture and component steps.
                    try
                    {
                        if (spawnedModel == null) continue;

                        Vector3 newPosition = ConvertStringToVector3(splitedString[7]);
                        if (newPosition != Vector3.positiveInfinity)
                        {
                            var positioning = splitedString.Length > 13 && splitedString[13] == "1";
                            if (positioning)
                                spawnedModel.transform.localPosition = newPosition;
                            else
                                spawnedModel.transform.position = newPosition;
                        }

                        var rot = ConvertStringToVector3(splitedString[8]);
                        if (rot != Vector3.positiveInfinity)
                        {
                            var isLocal = splitedString.Length > 13 && splitedString[13] == "1";
                            if (isLocal)
                                spawnedModel.transform.localEulerAngles = rot;
                            else
                                spawnedModel.transform.eulerAngles = rot;
                        }

                        var localScale = ConvertStringToVector3(splitedString[9]);
                        if (localScale != Vector3.positiveInfinity)
                        {
                            spawnedModel.transform.localScale = localScale;
                        }

                        spawnedModel.GetComponent<BuilderCreatedModel>().SetInitialVectorValues();

                        LimitModelBasedOnLandBound(landCode, spawnedModel.transform);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.Message);
                        Debug.Log(e.Source);
                    }

                    //( preview link over to set nftLink Material!:
                    string pictureNftLink = splitedString[10];
                    pictureNftLink = pictureNftLink.Replace("(", "").Replace(")", "");
                    if (!string.IsNullOrEmpty(pictureNftLink) && !pictureNftLink.Contains("-1"))
                    {
                        NftShowerOnLandForModel nftShowerOnLand =
                            spawnedModel.GetComponent<NftShowerOnLandForModel>();
                        if (nftShowerOnLand == null)
                        {
                            nftShowerOnLand =
                                spawnedModel.AddComponent<NftShowerOnLandForModel>();
                        }

                        StartCoroutine(nftShowerOnLand.CheckModelCodesOnLoadForNftIE(currentModelId,
                            pictureNftLink, landCode));
                    }

                    if (splitedString.Length > 12 && !string.IsNullOrEmpty(splitedString[12]))
                    {
                        var component =
                            spawnedModel.GetComponent<BuilderCreatedModel>();
                        component.HandleComponentDataFromServer(splitedString[12]);
                    }

                    if (splitedString.Length > 14 && !string.IsNullOrEmpty(splitedString[14]) &&
                        splitedString[14] != "-1")
                    {
                        spawnedModel.GetComponent<BuilderCreatedModel>().modelName = splitedString[14];
                    }

                    if (splitedString.Length > 15 && !string.IsNullOrEmpty(splitedString[15]) &&
                        splitedString[15] != "-1")
                    {
                        spawnedModel.SetActive(bool.Parse(splitedString[15]));
                    }

                    // Two frames are yielded after every 50 spawned models to keep long loads from
                    // freezing the game.
                    counter++;
                    if (counter == 50)
                    {
                        counter = 0;
                        yield return null;
                        yield return null;
                    }
                }
            }
        }
        else
        {
            currentLoadingLand = null;
            ourLandLoadCo = null;
            StartCoroutine(ExitActiveBuilder());
            yield break;
        }

        // The land is marked loaded only after a good reply, and both save coroutines require this
        // flag.
        if (successLoadData && !string.IsNullOrEmpty(BuildData) && !BuildData.ToLower().Contains("error4565105"))
        {
            landCode.landFullyLoaded = true;
            landCode.ReparentAllObjects();
        }

        yield return null;

        if (enteringHomeBuilder)
        {
            Builder.Instance.loadLandPanel.SetActive(false);
        }

        // Clearing both handles here lets the profile coroutines that are waiting on ourLandLoadCo
        // continue.
        currentLoadingLand = null;
        ourLandLoadCo = null;
    }

    /// <summary>
    /// Uploads the Base64 JPEG for the edited land's active profile, or profile 0 when none is
    /// active. It uses a local popup, separate from the field of the same name, and shows it for 2
    /// seconds on success or 4 on failure.
    /// </summary>
    public IEnumerator SendPhotoFromLandToServer(string photo)
    {
        var form = new WWWForm();
        form.AddField("photo", photo);

        GameObject saveProgressShower = Instantiate(ReferenceManager.Instance.sampleSavePopUpObject,
            ReferenceManager.Instance.sampleSavePopUpObject.transform.parent);
        saveProgressShower.SetActive(true);
        saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().text = "Uploading Land Screen Shot...";
        string profileId = "0";
        LandProfilesData activeLandProfile =
            currentBuildingLand.landProfilesDatas.Find(x => x.isActive);
        if (activeLandProfile != null)
        {
            profileId = activeLandProfile.profileId;
        }

        String url = GameConfig.Get().endPointBaseURL + "index.aspx?action=buildingselfi&landid=" +
                     currentBuildingLand.LandId + "&id=" + profileId;

        UnityWebRequest www = UnityWebRequest.Post(url, form);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
        yield return www.SendWebRequest();
        string standingResult = www.downloadHandler.text;
        if (www.result == UnityWebRequest.Result.Success && standingResult.Contains("error") == false)
        {
            Debug.Log("upload complete!");
            saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.green;
            saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().text = "Land ScreenShot Uploaded!";
            yield return new WaitForSeconds(2f);
        }
        else
        {
            saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.red;
            saveProgressShower.transform.GetChild(0).GetComponent<TMP_Text>().text = "Failed !" + standingResult;
            yield return new WaitForSeconds(4f);
        }

        Destroy(saveProgressShower);
    }

    /// <summary>
    /// Samples the navmesh at unlimited range around the land's position and returns that point
    /// moved 3 units further from the land. For example, a land at the origin with a hit at
    /// (10,0,0) gives (13,0,0). Without a hit, the land position itself is returned.
    /// </summary>
    public Vector3 GetNearestPointOnNavMesh(Transform landtraTransform)
    {
        Vector3 resultVector;
        if (NavMesh.SamplePosition(landtraTransform.position, out NavMeshHit hit, float.MaxValue, NavMesh.AllAreas))
        {
            resultVector = hit.position + (hit.position - landtraTransform.position).normalized * 3f;
        }
        else
        {
            resultVector = landtraTransform.position;
        }

        return resultVector;
    }

    /// <summary>
    /// While editing, keeps the camera within 1.5 times the land's height of its center and not
    /// below minY. For example, height 20 allows 30 units, so a camera 40 units away is pulled back
    /// to 30 along the same line.
    /// </summary>
    void LateUpdate()
    {
        if (!editingLand)
            return;

        // Calculate the center of the land object
        Vector3 landCenter = currentBuildingLand.ReturnCenterPositionOfTheLand();

        // Get the current position of the camera
        Vector3 cameraPosition = camera.transform.position;

        // Ensure the camera doesn't go too far away from the center
        float distanceToCenter = Vector3.Distance(landCenter, cameraPosition);
        float maxDistance = currentBuildingLand.height * 1.5f; // Maximum allowed distance from the land object

        if (distanceToCenter > maxDistance)
        {
            // Pull the camera back toward the maxDistance from the center
            Vector3 directionToCenter = (landCenter - cameraPosition).normalized;
            camera.transform.position = landCenter - directionToCenter * maxDistance;
        }

        // Ensure the camera doesn't go below a minimum Y value
        if (cameraPosition.y < minY)
        {
            cameraPosition.y = minY;
            camera.transform.position = cameraPosition;
        }
    }

    /// <summary>
    /// Places the main camera on the negative z side of the land's renderer bounds and aims it at
    /// the center. Distance comes from the larger horizontal extent and height from the vertical
    /// extent. For example, extents (10,1,6) with multipliers of 2 give distance 20 and height 2,
    /// or 30 and 3 with shot multipliers of 1.5. photoShotOffset is added in both cases.
    /// </summary>
    public void LookCameraAtCenterOfLand(bool extraDistanceforShot)
    {
        // Get the World Bound of the land object
        Bounds landBounds = currentBuildingLand.GetComponent<MeshRenderer>().bounds;
        Vector3 landCenter = landBounds.center;

        // Calculate distance based on land size, modified by the multiplier
        float landWidth = Mathf.Max(landBounds.extents.x, landBounds.extents.z);
        float distance = landWidth * distanceMultiplier;

        // Optional: Adjust height to be a fraction of the land's height
        float height = landBounds.extents.y * heightMultiplier;

        if (extraDistanceforShot)
        {
            distance *= distancePhotoShot;
        }
        
        if (extraDistanceforShot)
        {
            height *= heightPhotoShot;
        }
        
        // Position the camera at a calculated distance and height
        Vector3 camPosition = new Vector3(landCenter.x, landCenter.y + height, landCenter.z - distance);

        camPosition += photoShotOffset;

        Camera.main.transform.position = camPosition;

        // Look at the center of the land object
        Camera.main.transform.LookAt(landCenter);
    }

    /// <summary>
    /// Clamps a model's combined bounds inside the land's horizontal bounds, lifts it onto the
    /// land's top, caps its height at landCode.height, and clamps its scale between 0.1 and the
    /// larger of 6 and maxScale. A model whose picture component has type NotNft gets limitFactor
    /// 0.6, which shrinks its usable area.
    /// </summary>
    public void LimitModelBasedOnLandBound(LandCode landCode, Transform modelTransform, float limitFactor = 1f)
    {
        var bc = modelTransform.GetComponent<BuilderCreatedModel>();
        var nc = modelTransform.GetComponent<NftShowerOnLandForModel>();
        if (nc != null && nc.landNftType == LandNftType.NotNft)
        {
            limitFactor = .6f;
        }

        Bounds cb = landCode.gameObject.GetComponent<Renderer>().bounds;
        Bounds ob = modelTransform.GetComponent<Renderer>().bounds;
        // Renderers on DefaultComponentCode children are merged into the box, so attached parts
        // also stay inside the land.
        var components = modelTransform.GetComponentsInChildren<DefaultComponentCode>();
        foreach (var c in components)
        {
            var r = c.GetComponent<Renderer>();
            if (r != null)
            {
                ob.Encapsulate(r.bounds);
            }
        }
        float landWidth = cb.size.x;
        float landDepth = cb.size.z;
        // The margin on each side comes from the shorter side. For example, a 100 by 80 land with
        // factor 0.6 gives 80*0.4/2 = 16, leaving 68 by 48.
        float margin = Mathf.Min(landWidth, landDepth) * (1f - limitFactor) / 2f;
        float landWidthAfterMargin = landWidth - 2 * margin;
        float landDepthAfterMargin = landDepth - 2 * margin;

        // The allowed range for the box center shrinks by the model's half-size on each side, so
        // the whole box stays within the area after margins.
        float minX = cb.center.x - landWidthAfterMargin / 2 + ob.extents.x;
        float maxX = cb.center.x + landWidthAfterMargin / 2 - ob.extents.x;
        float minZ = cb.center.z - landDepthAfterMargin / 2 + ob.extents.z;
        float maxZ = cb.center.z + landDepthAfterMargin / 2 - ob.extents.z;

        var obCenter = ob.center;
        // modelPosition works out to the box center. The clamp therefore moves the center, and the
        // offset is added back to get the pivot position.
        var modelOffsetfromCenter = modelTransform.position - obCenter;
        var modelPosition = modelTransform.position - modelOffsetfromCenter;
        float clampedX = Mathf.Clamp(modelPosition.x, minX, maxX);
        float clampedZ = Mathf.Clamp(modelPosition.z, minZ, maxZ);
        // The bottom of the model's box is kept at or above the top of the land's box.
        float minY = cb.max.y + ob.extents.y;
        if(modelPosition.y < minY)
        {
            modelPosition.y = minY;
        }
        
        if(modelPosition.y > landCode.height)
        {
            modelPosition.y = landCode.height;
        }

        modelTransform.position = (new Vector3(
            clampedX,
            modelPosition.y,
            clampedZ) + modelOffsetfromCenter);

        var localScale = modelTransform.localScale;
        var maxTranformScale = 6f;
        if (bc != null)
        {
            maxTranformScale = bc.modelBuilderDetails.maxScale;
        }

        if (maxTranformScale < 6f)
        {
            maxTranformScale = 6f;
        }

        localScale.x = Mathf.Clamp(localScale.x, 0.1f, maxTranformScale);
        localScale.y = Mathf.Clamp(localScale.y, 0.1f, maxTranformScale);
        localScale.z = Mathf.Clamp(localScale.z, 0.1f, maxTranformScale);

        modelTransform.localScale = localScale;
        // Selection gizmos are refreshed only when the clamped model belongs to the land being
        // edited.
        if (InGamePermissionManager.Instance.IsBuildingOnLand && currentBuildingLand == landCode)
        {
            Builder.Instance.rTObjectSelectionGizmos.OnTargetObjectGroupUpdated();
        }
    }

    /// <summary>
    /// The same horizontal clamp for a single mesh renderer, with no vertical or scale change.
    /// </summary>
    public void LimitMeshRenderer(LandCode landCode, MeshRenderer modelMesh)
    {
        Bounds cb = landCode.gameObject.GetComponent<Renderer>().bounds;
        Bounds ob = modelMesh.GetComponent<Renderer>().bounds;

        // Get the local center offset of the model's bounding box
        Vector3 localOffsetModel = ob.center;

        Vector3 modelTransformOffset = modelMesh.transform.position - localOffsetModel;

        // Define land's boundaries
        float landWidth = cb.size.x;
        float landHeight = cb.size.z;
        // The factor 0 makes the margin zero, so the full land area is used.
        float margin = Mathf.Min(landWidth, landHeight) * 0 / 2;
        float landWidthAfterMargin = landWidth - 2 * margin;
        float landHeightAfterMargin = landHeight - 2 * margin;

        float minX = cb.center.x - landWidthAfterMargin / 2 + ob.extents.x;
        float maxX = cb.center.x + landWidthAfterMargin / 2 - ob.extents.x;
        float minZ = cb.center.z - landHeightAfterMargin / 2 + ob.extents.z;
        float maxZ = cb.center.z + landHeightAfterMargin / 2 - ob.extents.z;

        var targetPos = modelMesh.transform.position - modelTransformOffset;

        float clampedX = Mathf.Clamp(targetPos.x, minX, maxX);
        float clampedZ = Mathf.Clamp(targetPos.z, minZ, maxZ);


        modelMesh.transform.position = new Vector3(
            clampedX,
            targetPos.y,
            clampedZ) + modelTransformOffset;
    }

    /// <summary>
    /// Returns 99 for the dev team. Otherwise it returns maxScale with a floor of 6, so maxScale 4
    /// gives 6 and 10 gives 10.
    /// </summary>
    public float ReturnMaxModelScale(Transform modelTransform)
    {
        if (SceneContent.Get().DevTeam)
        {
            return 99f;
        }

        var component = modelTransform.GetComponent<BuilderCreatedModel>();
        float maxTranformScale = 6f;
        if (component != null)
        {
            maxTranformScale = component.modelBuilderDetails.maxScale;
        }

        if (maxTranformScale < 6f)
        {
            maxTranformScale = 6f;
        }

        return maxTranformScale;
    }

    /// <summary>
    /// Instantiates a prebuilt group prefab at the land's center plus its offset, turns each child
    /// into a separate builder model, then selects them. Once the vertex limit is reached, that
    /// child and every later one is destroyed and the over-limit popup is shown.
    /// </summary>
    public void Spawn_A_PrebuildModel(int packNumber, int categoryNumber, int typeNumber, int modelNumber)
    {
        string pathRoot = builderData.packsConfig[packNumber].packName + " Pack/Prefabs/" +
                          builderData.packsConfig[packNumber].modelsCategories[categoryNumber].categoryName + "/" +
                          builderData.packsConfig[packNumber]
                              .modelsCategories[categoryNumber].modelsTypeConfigs[typeNumber].modelTypeName + "/" +
                          builderData.packsConfig[packNumber].modelsCategories[categoryNumber]
                              .modelsTypeConfigs[typeNumber].modelBuilderDetails[modelNumber].modelPath;
        Vector3 offsetPosition = builderData.packsConfig[packNumber].modelsCategories[categoryNumber]
            .modelsTypeConfigs[typeNumber].modelBuilderDetails[modelNumber].customPrebuiltOffset;
        GameObject preModel = Resources.Load(pathRoot) as GameObject;
        if (preModel == null)
        {
            return;
        }

        preModel = Instantiate(preModel);
        List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
        foreach (Transform t in preModel.transform)
        {
            var rendrer = t.GetComponent<MeshRenderer>();
            if (rendrer != null)
            {
                meshRenderers.Add(rendrer);
            }
        }

        Bounds bound = currentBuildingLand.GetComponent<Renderer>().bounds;
        Vector3 position = bound.center;

        position += offsetPosition;

        preModel.transform.position = position;

        Builder.Instance.ClearAllSelectedModels();
        List<GameObject> selectedObjs = new List<GameObject>();

        for (int i = 0; i < preModel.transform.childCount; i++)
        {
            selectedObjs.Add(preModel.transform.GetChild(i).gameObject);
        }

        bool overMaximumExceed = false;
        for (int i = 0; i < selectedObjs.Count; i++)
        {
            if (!overMaximumExceed)
            {
                overMaximumExceed = Builder.Instance.IsVertexOverMax();
            }

            if (overMaximumExceed)
            {
                #region ShowVerticesExceedPopUp

                Builder.Instance.veticesExceedPupUp.SetActive(true);

                #endregion

                Destroy(selectedObjs[i]);
                selectedObjs.RemoveAt(i);
                i--;
            }
            else
            {
                if (selectedObjs[i].GetComponent<BuilderCreatedModel>() == null)
                    selectedObjs[i].AddComponent<BuilderCreatedModel>().modelId =
                        HomeBuilder.GenerateRandomID();
                BuilderCreatedModel bc = selectedObjs[i].GetComponent<BuilderCreatedModel>();
                bc.AssignInitialMaterialNumbers(null, null, null);
                Builder.Instance.builderCreatedModels.Add(bc);
                // The name is cut at its first space, so 'Chair (1)' becomes 'Chair', before the
                // indices are looked up by name.
                int charIndex = selectedObjs[i].name.IndexOf(" ");
                if (charIndex != -1)
                {
                    selectedObjs[i].name = selectedObjs[i].name.Substring(0, charIndex);
                }

                int packNumberr = 0;
                int categoryNumberr = 0;
                int typeNumberr = 0;
                int modelNumberr = 0;
                ModelBuilderDetails modelConfig = null;
                (packNumberr, categoryNumberr, typeNumberr, modelNumberr, modelConfig) =
                    builderData.ReturnModelDefineNumbersByModelName(packNumberr, categoryNumberr, typeNumberr,
                        modelNumberr,
                        selectedObjs[i].gameObject.name);
                bc.modelBuilderDetails = modelConfig;
                bc.modelPackNumber = packNumberr;
                bc.modelCategoryNumber = categoryNumberr;
                bc.modelTypeNumber = typeNumberr;
                bc.modelNumber = modelNumberr;
                // The model is added to the land before usage is recounted and the bound clamp
                // runs.
                currentBuildingLand.AddBuildedObjectToLand(selectedObjs[i].gameObject);
                Builder.Instance.CalculateMaterialAndVerticesUsed();
                LimitModelBasedOnLandBound(currentBuildingLand, selectedObjs[i].transform);
                selectedObjs[i].GetComponent<BuilderCreatedModel>().SetInitialVectorValues();
            }
        }

        Builder.Instance.SetSelectedObjects(selectedObjs);
        Destroy(preModel);
    }

    /// <summary>
    /// Instantiates one catalogue model for a land and returns it, or returns null when the indices
    /// are out of range or the prefab is missing. For the edited land while the Builder is active,
    /// null is also returned when a limit or purchase check fails. Every spawned model gets a
    /// BuilderCreatedModel with its indices and materials, is clamped to the land and is added to
    /// it.
    /// </summary>
    public GameObject Spawn_A_Model(LandCode landCode, int packNumber, int categoryNumber, int typeNumber,
        int modelNumber, List<int> materialPackNumber, List<int> materialCategoryNumber, List<int> materialNumber,
        string modelId, bool isInitialLoad)
    {
        if (!ModelIndicesInRange(packNumber, categoryNumber, typeNumber, modelNumber))
        {
            return null;
        }

        var currentModelId = packNumber.ToString() + categoryNumber.ToString() + typeNumber.ToString() +
                             modelNumber.ToString();
        if (Builder.Instance != null && Builder.Instance.gameObject.activeInHierarchy)
        {
            if (currentBuildingLand != null && currentBuildingLand == landCode)
            {
                // The vertex limit is skipped during an initial load. The purchase and
                // player-count checks below still apply.
                if (Builder.Instance.IsVertexOverMax() && !isInitialLoad)
                {
                    #region ShowVerticesExceedPopUp

                    Builder.Instance.veticesExceedPupUp.SetActive(true);

                    #endregion

                    return null;
                }

                if (Builder.Instance.CurrentModelPackNeedsPucrchase())
                {
                    Builder.Instance.ShowCurrentModelPackNeedPurchase();
                    return null;
                }
                // These ids are checked against the music player limit, and the next pair against
                // the video player limit.
                if (currentModelId == "0200" || currentModelId == "0201" || currentModelId == "0205" || currentModelId == "0206" || currentModelId == "0207")
                {
                    if (Builder.Instance.IsMaxMusicPlayer())
                    {
                        #region ShowVerticesExceedPopUp

                        Builder.Instance.musicPlayerExceedPupUp.SetActive(true);

                        #endregion

                        return null;
                    }
                }
                if (currentModelId == "0210" || currentModelId == "0211")
                {
                    if (Builder.Instance.IsMaxVideoPlayer())
                    {
                        #region ShowVerticesExceedPopUp

                        Builder.Instance.musicVideoExceedPupUp.SetActive(true);

                        #endregion

                        return null;
                    }
                }
                
            }
        }

        // The prefab path is '<packName> Pack/Prefabs/<categoryName>/<modelTypeName>/<modelPath>'.
        var preModel = Resources.Load(builderData.packsConfig[packNumber].packName + " Pack/Prefabs/"
                                              + builderData.packsConfig[packNumber].modelsCategories[categoryNumber]
                                                  .categoryName +
                                              "/" + builderData.packsConfig[packNumber]
                                                  .modelsCategories[categoryNumber]
                                                  .modelsTypeConfigs[typeNumber].modelTypeName + "/" +
                                              builderData.packsConfig[packNumber]
                                                  .modelsCategories[categoryNumber].modelsTypeConfigs[typeNumber]
                                                  .modelBuilderDetails[
                                                      modelNumber].modelPath) as GameObject;
        if (preModel == null)
        {
            return null;
        }

        GameObject spawnedModel = null;
        // With the Builder active, the spawner is given the focus camera's target camera.
        // Otherwise the simple spawner is used.
        if (Builder.Instance != null && Builder.Instance.gameObject.activeInHierarchy)
        {
            spawnedModel = ObjectSpawnUtil.SpawnModel(preModel, RTFocusCamera.Get.TargetCamera,
                ObjectSpawnUtil.DefaultConfig);
        }
        else
        {
            spawnedModel = ObjectSpawnUtil.SimpleSpawnModel(preModel,
                ObjectSpawnUtil.DefaultConfig);
        }

        // A BuilderCreatedModel already on the prefab keeps its modelId. Only a newly added one
        // takes the given id, or a random one when the id is empty or '-1'.
        var bc = spawnedModel.GetComponent<BuilderCreatedModel>();
        if (bc == null)
        {
            bc = spawnedModel.AddComponent<BuilderCreatedModel>();
            if (!string.IsNullOrEmpty(modelId) && modelId != "-1")
            {
                bc.modelId = modelId;
            }
            else
            {
                bc.modelId = HomeBuilder.GenerateRandomID();
            }
        }

        var nfts = spawnedModel.GetComponent<NftShowerOnLandForModel>();
        if (nfts != null)
        {
            nfts.myLandCode = landCode;
        }

        var modelBuildComponent = spawnedModel.GetComponent<BuilderCreatedModel>();
        modelBuildComponent.AssignInitialMaterialNumbers(materialPackNumber, materialCategoryNumber,
            materialNumber);
        modelBuildComponent.modelBuilderDetails =
            builderData.packsConfig[packNumber].modelsCategories[categoryNumber].modelsTypeConfigs[typeNumber]
                .modelBuilderDetails[
                    modelNumber];

        // Only the edited land's models are registered with the Builder and counted toward its
        // usage.
        if (Builder.Instance != null && Builder.Instance.gameObject.activeInHierarchy)
        {
            if (currentBuildingLand != null && currentBuildingLand == landCode)
            {
                Builder.Instance.builderCreatedModels.Add(modelBuildComponent);
                Builder.Instance.CalculateMaterialAndVerticesUsed();
            }
        }
        
        modelBuildComponent.modelPackNumber = packNumber;
        modelBuildComponent.modelCategoryNumber = categoryNumber;
        modelBuildComponent.modelTypeNumber = typeNumber;
        modelBuildComponent.modelNumber = modelNumber;
        LimitModelBasedOnLandBound(landCode, spawnedModel.transform);
        
        
        if (Builder.Instance != null && Builder.Instance.gameObject.activeInHierarchy)
        {
            if (currentBuildingLand != null && currentBuildingLand == landCode)
            {
                // A spawn action is recorded only for the edited land while the Builder is active.
                var action = new PostObjectSpawnAction(new List<GameObject>() { spawnedModel });
                action.Execute();
            }
        }
        
        landCode.AddBuildedObjectToLand(spawnedModel);
        
        return spawnedModel;
    }

    /// <summary>
    /// Rounds each component to the given number of decimal places, so 1.23456 with 2 gives 1.23.
    /// </summary>
    public static Vector3 RoundVector(Vector3 vector, int decimals)
    {
        float factor = Mathf.Pow(10, decimals);
        return new Vector3(
            Mathf.Round(vector.x * factor) / factor,
            Mathf.Round(vector.y * factor) / factor,
            Mathf.Round(vector.z * factor) / factor
        );
    }

    /// <summary>
    /// Writes '(x,y,z)' with at most six decimals in the invariant culture, optionally followed by
    /// ';'. For example, (1.5,0,-2) gives '(1.5,0,-2);'.
    /// </summary>
    public static string Vector3ToString(Vector3 vector3, bool includeSimicalon = true)
    {
        var roundVector3 = RoundVector(vector3, 6);
        string x = roundVector3.x.ToString(CultureInfo.InvariantCulture);
        string y = roundVector3.y.ToString(CultureInfo.InvariantCulture);
        string z = roundVector3.z.ToString(CultureInfo.InvariantCulture);
        string result = "(" + x + "," + y + "," + z + ")";
        if (includeSimicalon)
        {
            result += ";";
        }

        return result;
    }

    /// <summary>
    /// Reverses Vector3ToString: strips parentheses, splits on commas and parses the first three
    /// parts, ignoring any extra parts. Any parse failure is logged and Vector3.zero is returned.
    /// </summary>
    public static Vector3 ConvertStringToVector3(string str)
    {
        try
        {
            str = str.Replace("(", "").Replace(")", "");
            string[] fixedArray = str.Split(',', StringSplitOptions.None); // Spliting Comma
            float x = float.Parse(fixedArray[0], CultureInfo.InvariantCulture); // x Value
            float y = float.Parse(fixedArray[1], CultureInfo.InvariantCulture); // y Value
            float z = float.Parse(fixedArray[2], CultureInfo.InvariantCulture); // z Value
            return new Vector3(x, y, z);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return Vector3.zero;
        }
    }

    /// <summary>
    /// The hash of a new Guid, made non-negative and formatted with at least 8 digits, so 1234
    /// gives '00001234'.
    /// </summary>
    public static string GenerateRandomID()
    {
        Guid guid = Guid.NewGuid();
        var hash = guid.GetHashCode();
        var hashCode = hash < 0 ? -hash : hash;
        return hashCode.ToString("D8");
    }

    /// <summary>
    /// Writes 'id&gt;value&gt;', or an empty string for null.
    /// </summary>
    public static string EventToString(EventComponent eventComponent)
    {
        if (eventComponent == null)
        {
            return "";
        }

        string result = "";
        result += eventComponent.id + ">";
        result += eventComponent.value + ">";
        return result;
    }

    /// <summary>
    /// Reads 'id&gt;value&gt;' back, so 'door&gt;open&gt;' gives id 'door' and value 'open'. Text
    /// without any '&gt;' has only one part, and reading index 1 then throws.
    /// </summary>
    public static EventComponent StringToEvent(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }

        EventComponent newData = new EventComponent();
        string[] stringSplited = data.Split('>', StringSplitOptions.None);
        newData.id = stringSplited[0];
        newData.value = stringSplited[1];
        return newData;
    }

    /// <summary>
    /// Free text for a component's saved record: a '{', '[' or ']' is written as '\uFF5B', '\uFF3B'
    /// or '\uFF3D' so it cannot add a field or a part; StringToText turns them back.
    /// </summary>
    public static string TextToString(string text)
    {
        return text?.Replace("{", "\uFF5B").Replace("[", "\uFF3B").Replace("]", "\uFF3D");
    }

    /// <summary>
    /// Reverses TextToString. Unlike TextToString, it calls Replace directly on its input.
    /// </summary>
    public static string StringToText(string data)
    {
        return data.Replace("\uFF5B", "{").Replace("\uFF3B", "[").Replace("\uFF3D", "]");
    }

    /// <summary>
    /// Builds an event with only an id. The value keeps its default.
    /// </summary>
    public static EventComponent SimpleStringToEvent(string eventId)
    {
        if (string.IsNullOrEmpty(eventId))
        {
            return null;
        }

        EventComponent newData = new EventComponent();
        newData.id = eventId;

        return newData;
    }

    /// <summary>
    /// Copies id and value into a new event, so editing the copy leaves the source unchanged.
    /// </summary>
    public static EventComponent DuplicateEventFromSource(EventComponent sourceEvent)
    {
        if (sourceEvent == null)
        {
            return null;
        }

        EventComponent newData = new EventComponent();
        newData.id = sourceEvent.id;
        newData.value = sourceEvent.value;
        return newData;
    }

    /// <summary>
    /// Returns null for a null field or empty text. Otherwise the field's text becomes the id.
    /// </summary>
    public static EventComponent InputFieldToEvent(TMP_InputField inputField, string value = "")
    {
        if (inputField == null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(inputField.text))
        {
            return null;
        }

        EventComponent newData = new EventComponent();
        newData.id = inputField.text;
        newData.value = value;
        return newData;
    }

    /// <summary>
    /// True only for a non-null event with a non-empty id.
    /// </summary>
    public static bool EventIsValied(EventComponent eventComponent)
    {
        if (eventComponent == null)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(eventComponent.id))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Matches on id alone, ignoring values. Null events or empty ids never match.
    /// </summary>
    public static bool EventIsMatch(EventComponent event1, EventComponent event2)
    {
        if (event1 == null || event2 == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(event1.id) || string.IsNullOrEmpty(event2.id))
        {
            return false;
        }

        if (event1.id == event2.id)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the header 'type[customName[id[orderName[' after filling a missing id and order. For
    /// example, a type printing as 'Light', name 'Lamp', id '00001234' and order '2' give
    /// 'Light[Lamp[00001234[2['.
    /// </summary>
    public static string ReturnStringTypeOfComponentInformationData(IComponentCode componentCode,
        GameObject myObject)
    {
        HomeBuilder.CheckAndSetComponentBasicInformation(componentCode, myObject);
        string result = "";
        result += componentCode.ComponentType.ToString() + "[";
        result += componentCode.customName + "[";
        result += componentCode.id + "[";
        result += componentCode.orderName + "[";
        return result;
    }

    /// <summary>
    /// Gives the component a random id if it has none. If it has no order name, it gets one more
    /// than the highest order among components of the same type on the object, or 1 when none
    /// exist. For example, existing orders 1 and 3 give '4'. Each existing order name must parse as
    /// an int, or int.Parse throws.
    /// </summary>
    public static void CheckAndSetComponentBasicInformation(IComponentCode componentCode, GameObject myObject)
    {
        componentCode.id = string.IsNullOrEmpty(componentCode.id)
            ? HomeBuilder.GenerateRandomID()
            : componentCode.id;
        if (string.IsNullOrEmpty(componentCode.orderName))
        {
            var components = myObject.GetComponents<IComponentCode>();
            var orderNames = new List<int>();
            for (var i = 0; i < components.Length; i++)
                if (components[i].ComponentType == componentCode.ComponentType &&
                    !string.IsNullOrEmpty(components[i].orderName))
                    orderNames.Add(int.Parse(components[i].orderName));
            var maxOrder = 1;
            if (orderNames.Count > 0)
                maxOrder = orderNames.Max() + 1;
            componentCode.orderName = maxOrder.ToString();
        }
    }

    /// <summary>
    /// Shows the model pack panel and hides the properties and hierarchy panels.
    /// </summary>
    public void SelectModelPack()
    {
        Builder.Instance.modelPackObject.SetActive(true);
        Builder.Instance.SetModelPackObjectActivation(true);
        Builder.Instance.propertiesObject.SetActive(false);
        Builder.Instance.hierarcheyObject.SetActive(false);
    }

    public void SelectHierarchey()
    {
        Builder.Instance.modelPackObject.SetActive(false);
        Builder.Instance.propertiesObject.SetActive(false);
        Builder.Instance.hierarcheyObject.SetActive(true);
    }

    /// <summary>
    /// Shows the properties panel and reopens it on page 1.
    /// </summary>
    public void SelectProperties()
    {
        Builder.Instance.modelPackObject.SetActive(false);
        Builder.Instance.propertiesObject.SetActive(true);
        Builder.Instance.hierarcheyObject.SetActive(false);
        Builder.Instance.ClosePropertiesPanel();
        Builder.Instance.ShowPropertiesPanel(1);
    }

    /// <summary>
    /// Starts at negative infinity so the first open is never blocked. OpenInitialDialogHUDForNpc
    /// ignores opens within 2 seconds after this time.
    /// </summary>
    [HideInInspector] public float lastTimeDialogHudClosed = float.NegativeInfinity;

    /// <summary>
    /// Clones the conversation HUD template under the same parent, starts its first dialogue and
    /// records it as the active builder HUD.
    /// </summary>
    public void OpenInitialDialogHUDForNpc(NpcDialogueSystemComponentCode npcDialogueSystemComponentCode,
        DialogGraphConfig dialogGraphConfig, NpcMeshComponentCode npcMeshComponentCode, LandCode landCode,
        Sprite picNpc)
    {
        if (Time.time - lastTimeDialogHudClosed < 2f)
        {
            return;
        }

        GameObject spawnedHud = Instantiate(ReferenceManager.Instance.npcConversationHud.gameObject,
            ReferenceManager.Instance.npcConversationHud.transform.parent);
        spawnedHud.GetComponent<NpcConversationHud>().ShowInitialHud(npcDialogueSystemComponentCode, dialogGraphConfig,
            npcMeshComponentCode, landCode, picNpc);
        spawnedHud.SetActive(true);
        ReferenceManager.Instance.currentActiveBuilderHud = spawnedHud;
    }

    /// <summary>
    /// Same as the initial HUD but resumes at a graph index, with no 2-second cooldown.
    /// </summary>
    public void OpenContinueDialogHudForNpc(NpcDialogueSystemComponentCode npcDialogueSystemComponentCode,
        DialogGraphConfig dialogGraphConfig, NpcMeshComponentCode npcMeshComponentCode, LandCode landCode,
        int indexGraphToStart, Sprite loadedSprite)
    {
        GameObject spawnedHud = Instantiate(ReferenceManager.Instance.npcConversationHud.gameObject,
            ReferenceManager.Instance.npcConversationHud.transform.parent);
        spawnedHud.GetComponent<NpcConversationHud>().ShowContinueNpcTalkOnHud(npcDialogueSystemComponentCode,
            dialogGraphConfig, npcMeshComponentCode, landCode,
            indexGraphToStart, loadedSprite);
        spawnedHud.SetActive(true);
        ReferenceManager.Instance.currentActiveBuilderHud = spawnedHud;
    }

    /// <summary>
    /// Raw deflate of the UTF-8 bytes, then Base64. Null or empty input gives an empty string.
    /// </summary>
    public static string Compress(string uncompressedString)
    {
        if (string.IsNullOrEmpty(uncompressedString))
        {
            return "";
        }

        byte[] compressedBytes;

        using (var uncompressedStream = new MemoryStream(Encoding.UTF8.GetBytes(uncompressedString)))
        {
            using (var compressedStream = new MemoryStream())
            {
                // The compressor leaves the memory stream open, so disposing the compressor
                // flushes its last block and the stream can still be read after that.
                using (var compressorStream = new DeflateStream(compressedStream, CompressionMode.Compress, true))
                {
                    uncompressedStream.CopyTo(compressorStream);
                }

                compressedBytes = compressedStream.ToArray();
            }
        }

        return Convert.ToBase64String(compressedBytes);
    }

    /// <summary>
    /// Reverses Compress. Input shorter than 5 characters, invalid Base64 or bad deflate data gives
    /// an empty string.
    /// </summary>
    public static string Decompress(string compressedString)
    {
        if (string.IsNullOrEmpty(compressedString) || compressedString.Length < 5)
        {
            return "";
        }

        try
        {
            byte[] decompressedBytes;

            var compressedStream = new MemoryStream(Convert.FromBase64String(compressedString));

            using (var decompressorStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
            {
                using (var decompressedStream = new MemoryStream())
                {
                    decompressorStream.CopyTo(decompressedStream);
                    decompressedBytes = decompressedStream.ToArray();
                }
            }

            return Encoding.UTF8.GetString(decompressedBytes);
        }
        catch (Exception e)
        {
            return "";
        }
    }

    /// <summary>
    /// Writes 'r|g|b|a' in the invariant culture, so (1,0.5,0,1) gives '1|0.5|0|1'.
    /// </summary>
    public static string ConvertColorToString(Color color)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0}{1}", color.r, Delimiter) +
               string.Format(CultureInfo.InvariantCulture, "{0}{1}", color.g, Delimiter) +
               string.Format(CultureInfo.InvariantCulture, "{0}{1}", color.b, Delimiter) +
               string.Format(CultureInfo.InvariantCulture, "{0}", color.a);
    }

    /// <summary>
    /// Any text without exactly four parts gives white. A part that is not a number throws
    /// FormatException.
    /// </summary>
    public static Color ConvertStringToColor(string colorString)
    {
        // Split the color string by the delimiter
        string[] colorValues = colorString.Split(Delimiter, StringSplitOptions.None);

        if (colorValues.Length != 4)
        {
            //in case somthing go wrong with struct
            return Color.white;
        }

        // Convert to float and create a Color object

        float r = Convert.ToSingle(colorValues[0], CultureInfo.InvariantCulture);
        float g = Convert.ToSingle(colorValues[1], CultureInfo.InvariantCulture);
        float b = Convert.ToSingle(colorValues[2], CultureInfo.InvariantCulture);
        float a = Convert.ToSingle(colorValues[3], CultureInfo.InvariantCulture);

        return new Color(r, g, b, a);
    }

    /// <summary>
    /// Starts from Normal and adds each requested flag, so any earlier style is replaced. Bold plus
    /// underline alone gives Bold | Underline.
    /// </summary>
    public static void ApplyTextStyles(TMP_Text textMeshPro, bool bold, bool italic, bool underline)
    {
        TMPro.FontStyles fontStyle = TMPro.FontStyles.Normal;
        if (bold)
        {
            fontStyle |= TMPro.FontStyles.Bold;
        }

        if (italic)
        {
            fontStyle |= TMPro.FontStyles.Italic;
        }

        if (underline)
        {
            fontStyle |= TMPro.FontStyles.Underline;
        }

        textMeshPro.fontStyle = fontStyle;
    }
}
