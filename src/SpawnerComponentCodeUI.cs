/*
 * Editor panel for a SpawnerComponentCode. Opening the config part copies the component's two
 * event ids into input fields, and later field edits are turned back into events on the component.
 * configOpenChecked is false while the fields are being filled, so the change handler ignores
 * those writes. The shared region handles opening and closing, deletion, queuing for duplication
 * and the displayed name.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SpawnerComponentCodeUI : MonoBehaviour,IComponentCodeUI
{


    public TMP_InputField eventToSpawnField;

    public TMP_InputField onSpawnEventField;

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

       SpawnerComponentCode myComponentScript=relatedCodeComponent as SpawnerComponentCode;


        // An exception from the conversion is only logged. If the second assignment throws,
        // eventToSpawn keeps its new value while onSpawnEvent keeps its old one.
        try{
            myComponentScript.eventToSpawn=HomeBuilder.InputFieldToEvent(eventToSpawnField,"");
            myComponentScript.onSpawnEvent=HomeBuilder.InputFieldToEvent(onSpawnEventField,"");

        }
        catch(Exception asd)
        {
            Debug.Log(asd);
        }

    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked=false;

        SpawnerComponentCode myComponentScript=relatedCodeComponent as SpawnerComponentCode;


        if(myComponentScript.eventToSpawn!=null)
        {
            eventToSpawnField.text=myComponentScript.eventToSpawn.id;
        }

        if(myComponentScript.onSpawnEvent!=null)
        {
            onSpawnEventField.text=myComponentScript.onSpawnEvent.id;
        }


        PropertiesCode.Instance.ResetLayouts();
        configOpenChecked=true;
    }

    #region SAME FOR ALL

    /// <summary>
    /// Each call flips IsOpen. Opening refills the fields from the component through
    /// OnComponentConfigPartOpen, while closing only hides the panel and the arrow.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen=!IsOpen;

        configPartObject.SetActive(IsOpen);

        arrowController.SetOnOffArrowObject(IsOpen);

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

    /// <summary>
    /// Shows customName when it is set; otherwise it falls back to the component type and orderName
    /// joined by '#', so an orderName of "3" gives "&lt;type&gt;#3".
    /// </summary>
    private void UpdateFieldName(){
        if(!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text=relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text=relatedCodeComponent.ComponentType.ToString()+"#"+relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo(){}
    #endregion
}
