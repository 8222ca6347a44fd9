/*
 * Drives the configuration panel of a GlbImporterComponentCode. When the panel opens it fills the
 * link and event fields; when they are edited it validates the link, deletes the cached file,
 * starts the download on the target component and shows status text. IsAvatarLinkValid is static
 * and shared with the component: on a match it writes the link's key to the static modelName,
 * which both files use to name the cache file, so it must run before DownloadModel or RemoveModel.
 * FixedUpdate polls the component's isLoaded after a download starts and turns the status green
 * once it is set.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GlbImporterComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    public TMP_InputField modelUrlField;
    public TMP_Text modelLinkDescriptions;
    public static string modelName;
    public TMP_InputField onLoadEventField;
#region Component setup

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
 

    /// <summary>
    /// Hands the status label to the component so DownloadModel can write its failure message.
    /// </summary>
    public void Start()
    {
        (this.relatedCodeComponent as GlbImporterComponentCode).modelLinkDescriptions = this.modelLinkDescriptions;
    }
    /// <summary>
    /// Stays false until OnComponentConfigPartOpen has filled the fields, so edits reported before
    /// the first open, or while the fields are being set, are ignored.
    /// </summary>
    bool configOpenChecked = false;

    /// <summary>
    /// Set when this panel starts a download and cleared once the component reports isLoaded.
    /// </summary>
    bool waitingToDownload = false;
    GlbImporterComponentCode gic;
    public void OnComponentValueChange()
    {
        if(!configOpenChecked)
        {
            return;
        }
        // Cleared while the handler runs, so any change event fired meanwhile returns early. It is
        // set again at the end, also after a caught exception.
        configOpenChecked = false;

        GlbImporterComponentCode deactivateCodeComponent = (GlbImporterComponentCode)relatedCodeComponent;
        try
        {
            deactivateCodeComponent.onLoadEvent = HomeBuilder.InputFieldToEvent(onLoadEventField, "");
            deactivateCodeComponent.modelLinkDescriptions = this.modelLinkDescriptions;
            // IsAvatarLinkValid also sets modelName to this link's key, so RemoveModel deletes the
            // cache file of the new link and the download fetches it again instead of reusing an
            // old file.
            if (IsAvatarLinkValid(modelUrlField.text))
            {
                deactivateCodeComponent.RemoveModel();
                waitingToDownload = true;
                // UpdateAvatarUrl clears isLoaded when the link changes, so the isLoaded poll in
                // FixedUpdate waits for this download.
                deactivateCodeComponent.UpdateAvatarUrl(modelUrlField.text);
                deactivateCodeComponent.modelUrl = modelUrlField.text;
                // The download starts here straight away, marked as loading so the component's
                // FixedUpdate does not start a second one.
                deactivateCodeComponent.loadingModel = true;
                deactivateCodeComponent.StartCoroutine(deactivateCodeComponent.DownloadModel());


                modelLinkDescriptions.color = Color.white;
                modelLinkDescriptions.text = "Downloading Model ...";
            }
            else
            {
                // A link that does not match leaves the component's link unchanged and shows a
                // hint in yellow.
                modelLinkDescriptions.color = Color.yellow;
                modelLinkDescriptions.text = "Link must be from https://glb.models.example" +
                    System.Environment.NewLine + "and have a format of .glb";
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        configOpenChecked = true;
    }

    private void FixedUpdate()
    {
        if(!waitingToDownload)
        {
            return;
        }

        // The component reference is cached on first use.
        if(this.gic == null)
        {
            this.gic = (GlbImporterComponentCode)relatedCodeComponent;
        }



        if(gic.isLoaded)
        {
            waitingToDownload = false;
            modelLinkDescriptions.text = "Model Loaded ...";
            modelLinkDescriptions.color = Color.green;
        }

    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        Builder.Instance.DisableGizmoTransform();
        GlbImporterComponentCode gic = (GlbImporterComponentCode)relatedCodeComponent;
        gic.modelLinkDescriptions = this.modelLinkDescriptions;
        modelUrlField.text = gic.modelUrl;

        // If the component has no onLoadEvent, the event field keeps its previous text.
        if(gic.onLoadEvent != null)
        {
            this.onLoadEventField.text = gic.onLoadEvent.id;
        }

        configOpenChecked = true;
    }
    public void ToggleOpeningConfigPart()
    {
        // Opening refreshes the fields from the component; closing only hides the panel.
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if(IsOpen)
        {
            OnComponentConfigPartOpen();
        }
    }
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(this.relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, this.relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    /// <summary>
    /// A custom name takes priority. Otherwise the label is the component type and orderName joined
    /// by '#', so type X with orderName 2 gives X#2.
    /// </summary>
    void UpdateFieldName()
    {
        if(!string.IsNullOrEmpty(this.relatedCodeComponent.customName))
        {
            this.nameFiled.text = this.relatedCodeComponent.customName;
            return;
        }
        this.nameFiled.text = this.relatedCodeComponent.ComponentType.ToString() + "#" + this.relatedCodeComponent.orderName;
    }
    public static bool IsAvatarLinkValid(string link)
    {
        if(string.IsNullOrEmpty(link))
        {
            return false;
        }

        // Matches a fixed host followed by a key of lowercase hexadecimal characters and .glb;
        // group 1 is that key.
        string pattern =  @"https://glb\.models\.example/([a-f0-9]+)\.glb";
         Regex regex = new Regex(pattern);
        Match match = Regex.Match(link, pattern);

        // Check if the match is successful
        if (match.Success)
        {
            // Access the captured key using match.Groups[1].Value
            modelName = match.Groups[1].Value;
        }

        // When nothing matches, modelName keeps its earlier value.
        return regex.IsMatch(link);
    }

    public void DownloadIt()
    {
        GlbImporterComponentCode deactivateCodeComponent = (GlbImporterComponentCode)relatedCodeComponent;
        // Starts the download directly, without setting loadingModel or waitingToDownload.
        deactivateCodeComponent.StartCoroutine(deactivateCodeComponent.DownloadModel());
    }

    public void OnOpenDo()
    {
    }

    void OnDestroy()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Returns true if any builder-created model holds a loaded importer whose modelUrl equals this
    /// link exactly; a null or empty link returns false.
    /// </summary>
    public bool IsModelBeingUsed(string link)
    {
        if(string.IsNullOrEmpty(link))
        {
            return false;
        }

        for (int b = 0; b < Builder.Instance.builderCreatedModels.Count; b++)
        {
            for (int i = 0; i < Builder.Instance.builderCreatedModels[b].attachedComponents.Count; i++)
            {
                IComponentCode component = Builder.Instance.builderCreatedModels[b].attachedComponents[i];
                if (component is GlbImporterComponentCode)
                {
                    GlbImporterComponentCode other = (GlbImporterComponentCode)component;
                    
                    if (other.isLoaded && other.modelUrl == link)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void OpenInBrowser()
    {
        Application.OpenURL("https://panel.models.example/glblibrary.aspx");
    }

    
    #endregion
}
