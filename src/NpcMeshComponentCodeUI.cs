/*
 * Edit panel for the avatar NPC component. When the config part opens, it shows the component's
 * link. It checks edits against the Ready Player Me model url pattern and against other NPCs that
 * already loaded the same link, then passes accepted links to UpdateAvatarUrl. After handing over
 * a link, FixedUpdate polls avatarLoaded to update the status text. The component reference is
 * cast from relatedCodeComponent when first needed, and deletion restores the placeholder look
 * before removing the component from the selected object.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class NpcMeshComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    #region IComponentCodeUI

    [field: SerializeField] public TMP_InputField nameFiled { get; set; }

    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }

    [field: SerializeField] public ComponentType ComponentType { get; set; }

    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }

    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    #endregion

    public TMP_InputField avatarLinkField;
    public TMP_Text avatarLinkDescriptions;

    /// <summary>
    /// Set when a link is handed over. FixedUpdate clears it once the component reports
    /// avatarLoaded.
    /// </summary>
    bool waitingToDownload;
    private NpcMeshComponentCode nmc;
    /// <summary>
    /// Keeps OnComponentValueChange from acting while OnComponentConfigPartOpen writes the field
    /// text itself.
    /// </summary>
    bool configOpenChecked;

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
            return;

        if (nmc == null)
        {
            nmc = relatedCodeComponent as NpcMeshComponentCode;
        }

        if (avatarLinkField.text.Length == 0)
            return;
        
        // Text equal to the current link, including the text written on open, does nothing.
        if (avatarLinkField.text == nmc.avatarLink ) return;
        
        if (IsAvatarLinkValid(avatarLinkField.text))
        {
            // Only an NPC that has already loaded an avatar from this exact link blocks the
            // download.
            if (IsAvatarBeingUsed(avatarLinkField.text))
            {
                avatarLinkDescriptions.color = Color.yellow;
                avatarLinkDescriptions.text = "This avatar is already downloaded!" + Environment.NewLine
                                                                                  + "Duplicate it to use again.";
            }
            else
            {
                waitingToDownload = true;
                nmc.UpdateAvatarUrl(avatarLinkField.text);
                avatarLinkDescriptions.color = Color.white;
                avatarLinkDescriptions.text = "Downloading Model ...";
            }
        }
        else
        {
            avatarLinkDescriptions.color = Color.yellow;
            avatarLinkDescriptions.text = "Link must be from www.readyplayer.me" + Environment.NewLine
                                          + "and have a format of .glb";
        }
    }

    /// <summary>
    /// Example: once a valid link is accepted, the text says downloading until avatarLoaded becomes
    /// true, then reads loaded in green. After the final failed attempt it stays on downloading.
    /// </summary>
    private void FixedUpdate()
    {
        if (!waitingToDownload)
            return;
        
        if (nmc == null)
        {
            nmc = relatedCodeComponent as NpcMeshComponentCode;
        }

        if (nmc.avatarLoaded)
        {
            waitingToDownload = false;
            avatarLinkDescriptions.text = "Avatar Loaded ...";
            avatarLinkDescriptions.color = Color.green;
            
        }
    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        Builder.Instance.DisableGizmoTransform();
        if (nmc == null)
        {
            nmc = relatedCodeComponent as NpcMeshComponentCode;
        }

        avatarLinkField.text = nmc.avatarLink;
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen)
        {
            OnComponentConfigPartOpen();
        }
    }

    public void DeleteThisComponent()
    {
        if (nmc == null)
        {
            nmc = relatedCodeComponent as NpcMeshComponentCode;
        }

        if (nmc.myAvatar != null)
            Destroy(nmc.myAvatar);
        // Restores the mesh and material saved in Start, drops the Animator and replaces the
        // BoxCollider before the component is removed.
        nmc.GetComponent<MeshFilter>().mesh = nmc.originalMesh;
        nmc.GetComponent<MeshRenderer>().material = nmc.originalMat;
        Destroy(nmc.GetComponent<Animator>());
        Destroy(nmc.GetComponent<BoxCollider>());
        nmc.gameObject.AddComponent<BoxCollider>();
        PropertiesCode.Instance.SelectedObejct()
            .RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        // Only stores the component; the copy is made later through ApplyDuplication on the new
        // instance.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            // Without a custom name, the label joins type and order with "#". For example, type X
            // with order 2 gives X#2.
            nameFiled.text = relatedCodeComponent.ComponentType + "#" +
                             relatedCodeComponent.orderName;
        }
    }
    public void OnOpenDo()
    {
    }

    public static bool IsAvatarLinkValid(string link)
    {
        if (string.IsNullOrEmpty(link))
            return false;

        // Requires https, the models host, exactly 24 lowercase hex characters and ".glb". The
        // match is not anchored, so extra text before or after the url still passes.
        string pattern = @"https://models\.readyplayer\.me/[a-f0-9]{24}\.glb";
        return Regex.IsMatch(link, pattern);
    }

    public bool IsAvatarBeingUsed(string link)
    {
        if (string.IsNullOrEmpty(link))
            return false;
        // Scans every attached component of every builder-created model, including the one being
        // edited, and returns on the first loaded match.
        for (int ind = 0; ind < Builder.Instance.builderCreatedModels.Count; ind++)
        {
            for (int i = 0; i < Builder.Instance.builderCreatedModels[ind].attachedComponents.Count; i++)
            {
                IComponentCode test = Builder.Instance.builderCreatedModels[ind].attachedComponents[i];
                if (test is NpcMeshComponentCode)
                {
                    NpcMeshComponentCode tester = test as NpcMeshComponentCode;
                    if (tester.avatarLoaded&&tester.avatarLink == link)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
