/*
 * Inspector panel for an NftLimiterComponentCode, with one dropdown and one event field for each
 * movement type. Opening the panel writes the component's limits and event ids into the controls
 * while configOpenChecked is false. After that, OnComponentValueChange copies every control back
 * to the component. Each stored limit is the dropdown's option index.
 */
using System;
using TMPro;
using UnityEngine;

public class NftLimiterComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }

    public TMP_Dropdown jumpLimitDp;
    public TMP_InputField jumpLimitEvent;

    public TMP_Dropdown runningLimitDp;
    public TMP_InputField runningLimitEvent;

    public TMP_Dropdown skateLimitDp;
    public TMP_InputField skateLimitEvent;

    public TMP_Dropdown jetpackLimitDp;
    public TMP_InputField jetpackLimitEvent;

    /// <summary>
    /// Stays false until OnComponentConfigPartOpen finishes, so control changes made while the
    /// controls are filled are not written back.
    /// </summary>
    private bool configOpenChecked = false;

    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }
        // All four pairs are written on every change, not only the one whose control changed.
        NftLimiterComponentCode nftComp = relatedCodeComponent as NftLimiterComponentCode;
        try
        {
            nftComp.jumpNftEvent = HomeBuilder.InputFieldToEvent(jumpLimitEvent);
            // The limit is the selected option index; for example, choosing the third option
            // stores 2.
            nftComp.jumpNftLimit = jumpLimitDp.value;

            nftComp.runNftEvent = HomeBuilder.InputFieldToEvent(runningLimitEvent);
            nftComp.runNftLimit = runningLimitDp.value;


            nftComp.skateNftEvent = HomeBuilder.InputFieldToEvent(skateLimitEvent);
            nftComp.skateNftLimit = skateLimitDp.value;

            nftComp.jetPackNftEvent = HomeBuilder.InputFieldToEvent(jetpackLimitEvent);
            nftComp.jetPackNftLimit = jetpackLimitDp.value;
        }
        catch (Exception e)
        {

            // The exception is printed and rethrown, so the caller sees the failure and the
            // remaining assignments are skipped.
            Console.WriteLine(e);
            throw;
        }
    }
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        NftLimiterComponentCode nftComp = relatedCodeComponent as NftLimiterComponentCode;
        // A null event leaves the field's earlier text in place; each dropdown is set to its
        // stored limit as an option index.
        if (nftComp.jumpNftEvent != null)
        {
            jumpLimitEvent.text = nftComp.jumpNftEvent.id;
        }
        jumpLimitDp.value = nftComp.jumpNftLimit;

        //running

        if (nftComp.runNftEvent != null)
        {
            runningLimitEvent.text = nftComp.runNftEvent.id;
        }
        runningLimitDp.value = nftComp.runNftLimit;



        //skate
        if (nftComp.skateNftEvent != null)
        {
            skateLimitEvent.text = nftComp.skateNftEvent.id;
        }
        skateLimitDp.value = nftComp.skateNftLimit;


        //jetpack
        if (nftComp.jetPackNftEvent != null)
        {
            jetpackLimitEvent.text = nftComp.jetPackNftEvent.id;
        }
        jetpackLimitDp.value = nftComp.jetPackNftLimit;
        // Only from this point do control changes get written to the component.
        configOpenChecked = true;
    }

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        // Only opening triggers a refresh; closing just hides the config part.
        if(IsOpen)
        {
            OnComponentConfigPartOpen();
        }
      
    }

    public void DeleteThisComponent()
    {
        // Removes the component from the selected object, then has PropertiesCode reassign the
        // component panels.
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        // Passes the type and the component to PropertiesCode; nothing is copied here.
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, relatedCodeComponent);
    }

    #region internal methods

    public void SetInitialValues()
    {
        UpdateFieldName();
    }



    private void UpdateFieldName()
    {
        // The custom name is used when set; otherwise the panel shows the type name, '#', and
        // orderName.
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
            return;
        }
        nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
    }

    public void OnOpenDo()
    {
        
    }
    #endregion
}
