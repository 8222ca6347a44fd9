/*
 * Loads a .glb model from a link onto this object's own mesh. FixedUpdate watches modelUrl, and
 * once the link passes GlbImporterComponentCodeUI.IsAvatarLinkValid, LoadModel hides the
 * placeholder renderer and starts DownloadModel. DownloadModel reuses a cached file under
 * persistentDataPath named by the static GlbImporterComponentCodeUI.modelName, or downloads to
 * that file first. LoadGlbModel then creates a Piglet import task, which FixedUpdate advances once
 * per physics tick while canMoveNext is set. OnComplete copies the imported mesh and material onto
 * this object, rebuilds the collider, raises onLoadEvent and refreshes sibling components;
 * isLoaded and loadingModel gate reloads, and UpdateAvatarUrl clears both when the link changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Piglet;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GlbImporterComponentCode : MonoBehaviour, IComponentCode
{
    public string modelUrl;
    public bool isLoaded = false;
    public bool loadingModel = false;
    string lastLoadedModel;
    public GameObject myModel;
    public MeshRenderer originalMesh;
    public Material originalMat;
    public Vector3 mainPos;
    public Vector3 offsetOnLoad = new Vector3(0, -0.1f, 0);
    public string modelName;
    private GltfImportTask _task;
    private GameObject _model;
    public EventComponent onLoadEvent;
#region Component setup

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }


    /// <summary>
    /// Removes itself when the land has reached its limit for this component type. It is taken out
    /// of the BuilderCreatedModel's attachedComponents first, so no stale entry remains, and
    /// DestroyImmediate ends it before any renderer fields are cached.
    /// </summary>
    public void Start()
    {
        if(landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if(landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, this.GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel attachableTo = this.GetComponent<BuilderCreatedModel>();
            if (attachableTo.attachedComponents.Contains(this))
            {
                attachableTo.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        // Cached here, before an import replaces the mesh and material in OnComplete.
        originalMesh = this.GetComponent<MeshRenderer>();
        originalMat = this.GetComponent<MeshRenderer>().material;
        mainPos = this.gameObject.transform.localPosition;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the source is another component type. The event goes
    /// through HomeBuilder.DuplicateEventFromSource, while the link is copied as is and loads on a
    /// later FixedUpdate.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        GlbImporterComponentCode deactivateCodeComponent = (GlbImporterComponentCode)icomComponentCode;
        this.modelUrl = deactivateCodeComponent.modelUrl;
        this.onLoadEvent = HomeBuilder.DuplicateEventFromSource(deactivateCodeComponent.onLoadEvent);
    }

    /// <summary>
    /// Set by LoadGlbModel and cleared by OnComplete; while true, FixedUpdate advances the import
    /// task.
    /// </summary>
    public bool canMoveNext;
    private void FixedUpdate()
    {
        if(canMoveNext)
        {
            // One step of the import per physics tick, so the model is built up over several
            // ticks.
            _task.MoveNext();
        }


        // Nothing new starts while a model is loaded, while a load is in progress, or when there
        // is no link. After a failed download loadingModel stays set, so no retry happens until
        // UpdateAvatarUrl receives a different link.
        if(isLoaded || loadingModel || string.IsNullOrEmpty(modelUrl))
        {
            return;
        }
        
        if(!string.IsNullOrEmpty(modelUrl) && !string.IsNullOrEmpty(lastLoadedModel) && modelUrl.Contains(lastLoadedModel))
        {
            return;
        }

        // Besides validating, this call stores the link's key in the static modelName that
        // DownloadModel uses for the cache file name.
        if(!GlbImporterComponentCodeUI.IsAvatarLinkValid(modelUrl))
        {
            return;
        }

        LoadModel();
    }
    void LoadModel()
    {
        if(myModel != null)
        {
            Destroy(myModel);
        }

        this.loadingModel = true;
        // The placeholder renderer stays hidden during the load; DownloadModel re-enables it on
        // failure and OnComplete on success.
        this.GetComponent<MeshRenderer>().enabled = false;

        StartCoroutine(DownloadModel());
    }

    public void HandleEvent(EventComponent eventToRise)
    {
    }

    public void OnPlayerEnterTheLand()
    {
    }

    public void OnDestroy()
    {
    }

    public List<EventComponent> MyEvents()
    {
        List<EventComponent> list = new List<EventComponent>();
        list.Add(onLoadEvent);
        return list;
    }

    /// <summary>
    /// Each field is followed by '{': type information, then the link, then the serialized
    /// onLoadEvent. For a link L the middle section is "L{", and LoadValuesFromStringData reads the
    /// same order back from indices 1 and 2.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string data = "";
        data += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        data += modelUrl + "{";
        data += HomeBuilder.EventToString(this.onLoadEvent) + "{";
        return data;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // Any exception, such as an array with fewer than three entries, is logged and leaves
        // whatever fields were already assigned.
        try
        {
            this.modelUrl = data[1];
            // modelUrl already equals the link at this point, so UpdateAvatarUrl returns early and
            // leaves isLoaded and loadingModel as they were.
            UpdateAvatarUrl(modelUrl);
            this.onLoadEvent = HomeBuilder.StringToEvent(data[2]);
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// A different link clears both flags so FixedUpdate starts a fresh load; passing the same link
    /// does nothing.
    /// </summary>
    public void UpdateAvatarUrl(string link)
    {
        if(this.modelUrl == link)
        {
            return;
        }

        isLoaded = false;
        loadingModel = false; 
        modelUrl = link;
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }

    public IEnumerator DownloadModel()
    {
        string path2 = "";
        path2 = Application.persistentDataPath;
        // The path comes from the static modelName set by the last IsAvatarLinkValid call, not
        // from modelUrl itself. A link ending in /abc123.glb gives abc123.glb under
        // persistentDataPath, and backslashes are turned into forward slashes.
        string path = Path.Combine(path2, GlbImporterComponentCodeUI.modelName + ".glb");
        path = path.Replace("\\", "/");

        // An existing file is used as the cached copy and imported without downloading.
        if(File.Exists(path))
        {
            LoadGlbModel(path);
        }
        else
        {
            UnityWebRequest uwr = new UnityWebRequest(modelUrl, UnityWebRequest.kHttpVerbGET);
            // DownloadHandlerFile writes the response straight to the cache path, so a failed
            // request can leave a partial file, which the failure branch deletes.
            uwr.downloadHandler = new DownloadHandlerFile(path);
            yield return uwr.SendWebRequest();

            if (uwr.result != UnityWebRequest.Result.Success)
            {
                
                Debug.LogError(uwr.error);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                // The placeholder mesh is shown again; the status text is set only if a UI has
                // handed over its label.
                this.GetComponent<MeshRenderer>().enabled = true;
                if (modelLinkDescriptions != null)
                {
                    modelLinkDescriptions.color = Color.red;
                    modelLinkDescriptions.text = "Download Failed ...";
                }
            }
            else
            {
                LoadGlbModel(path);
            }
        }
    }

    public void RemoveModel()
    {
        // Deletes the cache file for the current modelName so the next DownloadModel fetches a
        // fresh copy.
        string path =  Path.Combine(Application.persistentDataPath, GlbImporterComponentCodeUI.modelName + ".glb");
        path = path.Replace("\\", "/");

        if(File.Exists(path))
        {
            File.Delete(path);
        }
    }
    public void LoadGlbModel(string path)
    {
        // Lets FixedUpdate drive the task created on the next line.
        canMoveNext = true;

        _task = RuntimeGltfImporter.GetImportTask(path, null);
        _task.OnProgress = OnProgress;
        _task.OnCompleted = OnComplete;
    }

    public TMP_Text modelLinkDescriptions;
    /// <summary>
    /// Only the first child of the imported root is used. Its mesh and material replace this
    /// object's own, and the imported hierarchy is then destroyed.
    /// </summary>
    private void OnComplete(GameObject importedModel)
    {
        if (_model != null)
            Destroy(_model);

        _model = importedModel;

        GameObject importedItem = _model.transform.GetChild(0).gameObject;
        
        Vector3 beforeReplaceCenter = this.GetComponent<Renderer>().bounds.center;
        this.GetComponent<MeshFilter>().mesh = importedItem.GetComponent<MeshFilter>().mesh;
        this.GetComponent<MeshRenderer>().enabled = true;
        this.GetComponent<Renderer>().material = importedItem.GetComponent<Renderer>().material;
        Vector3 afterReplaceCenter = this.GetComponent<Renderer>().bounds.center;

        // The MeshCollider is replaced so the added collider takes the new mesh from the
        // MeshFilter; Destroy takes effect at the end of the frame.
        Destroy(this.GetComponent<MeshCollider>());
        this.gameObject.AddComponent<MeshCollider>();

        _model.SetActive(false);

        canMoveNext = false;


        // Raises the configured load event through the land once the mesh is in place.
        landCode.AddNewEventToList(onLoadEvent);

        Destroy(importedModel.gameObject);
        this.isLoaded = true;

        // Sibling ParentComponentCode instances with autoParent are re-parented now that the
        // imported mesh is set, with the collider made convex before each SetParent.
        ParentComponentCode[] pcc = this.GetComponents<ParentComponentCode>();
        for (int i = 0; i < pcc.Length; i++)
        {
            if(pcc[i].autoParent)
            {
                if (this.GetComponent<MeshCollider>())
                {
                    this.GetComponent<MeshCollider>().convex = true;
                }
                pcc[i].SetParent();
            }
        }

        // Sibling VFX components are told to update their transform values after the mesh change.
        VfxComponentCode[] vfxComponentCodes = this.GetComponents<VfxComponentCode>();
        for (int i = 0; i < vfxComponentCodes.Length; i++)
        {
            vfxComponentCodes[i].UpdateTransformValues();
        }
    }

    void OnProgress(GltfImportStep step, int completed, int total)
    {

    }
    #endregion
}
