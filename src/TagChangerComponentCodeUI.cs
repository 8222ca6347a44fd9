/*
 * Editor panel for a TagChangerComponentCode. Opening the config part fills the event field with
 * the event's id and the tag field with newTag, and later edits write both values back.
 * configOpenChecked stays false while the fields are filled, so the change handler ignores those
 * writes. The shared region toggles the panel, deletes the component or queues it for duplication,
 * and shows its name.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TagChangerComponentCodeUI : MonoBehaviour,IComponentCodeUI
{


    public TMP_InputField singleEventField;

    public TMP_InputField newTagField;

    private bool configOpenChecked=false;

    [field:SerializeField]
    public TMP_InputField nameFiled {get;set;}

    [field:SerializeField]
    public IComponentCode relatedCodeComponent{get;set;}

    [field:SerializeField]
    public ComponentType ComponentType{get;set;}

    [field:SerializeField]
    public bool IsOpen {get;set;}


    [field:SerializeField]
    public GameObject configPartObject{get;set;}


    [field:SerializeField]
    public ComponentArrow arrowController{get;set;}

    public void OnComponentValueChange()
    {
        if(!configOpenChecked){return;} // to prevent calling this method when ready component open, because all inputsFields updates

       TagChangerComponentCode myComponentScript=relatedCodeComponent as TagChangerComponentCode;


        try{
            myComponentScript.singleEvent=HomeBuilder.InputFieldToEvent(singleEventField,"");

            // The tag is taken exactly as typed, with no trimming or checking, so an empty field
            // sets newTag to an empty string.
            myComponentScript.newTag=newTagField.text;

        }
        catch(Exception asd)
        {
            Debug.Log(asd);
        }

    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked=false;

        TagChangerComponentCode myComponentScript=relatedCodeComponent as TagChangerComponentCode;


        // When a value is null, its field keeps whatever text it already holds.
        if(myComponentScript.singleEvent!=null)
        {
            singleEventField.text=myComponentScript.singleEvent.id;
        }

        if(myComponentScript.newTag!=null)
        {
            newTagField.text=myComponentScript.newTag;
        }


        PropertiesCode.Instance.ResetLayouts();
        configOpenChecked=true;
    }

    #region SAME FOR ALL

    public void ToggleOpeningConfigPart()
    {
        IsOpen=!IsOpen;

        configPartObject.SetActive(IsOpen);

        arrowController.SetOnOffArrowObject(IsOpen);

        // Only opening refreshes the fields from the component, so values changed elsewhere while
        // the panel is closed appear on the next open.
        if(IsOpen)
        OnComponentConfigPartOpen();
    }


    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);

        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public  void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType,this.relatedCodeComponent);
    }

    public void SetInitialValues(){
        UpdateFieldName();
    }

    private void UpdateFieldName(){
        if(!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text=relatedCodeComponent.customName;
        }
        else
        {
            // With no customName, the label is built from the type name, a '#' and then orderName.
            nameFiled.text=relatedCodeComponent.ComponentType.ToString()+"#"+relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo(){}
    #endregion
}
