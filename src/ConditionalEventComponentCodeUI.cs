/*
 * Edits a conditional event component. The panel holds a single event field and one row per
 * condition event, each copied from sampleAddObject, with its label at child 0 and its input field
 * at child 1. Opening rebuilds the rows from the component. Any edit or row change rewrites the
 * component's whole list from the rows, in row order. configOpenChecked is cleared while the panel
 * fills its own fields, so change callbacks during that time are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ConditionalEventComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField]
    public TMP_InputField nameFiled { get;  set; }
    public TMP_InputField singleEventField;
    private bool configOpenChecked = false;
    
    /// <summary>
    /// Row order matches the component's eventsList order, and row i is written to entry i.
    /// </summary>
    public List<GameObject> createdAddObjets = new List<GameObject>();
    public GameObject sampleAddObject;
    public TogglePartComponent resetToggle;
    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get;  set; }
    [field: SerializeField]

    public ComponentType ComponentType { get;  set; }
    [field: SerializeField]
    public bool IsOpen { get; set; }
    [field: SerializeField]
    public GameObject configPartObject { get; set; }
    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }

    #region Basic Functions
    /// <summary>
    /// The label counts rows, so a third row reads "Add Event 3". The value-change call adds the
    /// new row to the component list right away.
    /// </summary>
    public void NewAddEvent()
    {

        GameObject obj = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
        obj.SetActive(true);
        createdAddObjets.Add(obj);
        obj.transform.GetChild(0).GetComponent<TMP_Text>().text = "Add Event " + createdAddObjets.Count;
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }
    /// <summary>
    /// The row leaves the list before the rewrite, so Unity's deferred Destroy does not let it be
    /// read again. The labels of the remaining rows are not renumbered.
    /// </summary>
    public void RemoveAddObject(GameObject obj)
    {

        createdAddObjets.Remove(obj);
        Destroy(obj);
        PropertiesCode.Instance.ResetLayouts();
        OnComponentValueChange();
    }

    /// <summary>
    /// eventsList is cleared and rebuilt, not edited in place. An exception partway through leaves
    /// only the rows read so far and is logged.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
       
            return;
        }
        ConditionalEventComponentCode conditionalEventComponent = (ConditionalEventComponentCode)relatedCodeComponent;
        try
        {
            conditionalEventComponent.singleEvent = HomeBuilder.InputFieldToEvent(singleEventField);
            conditionalEventComponent.eventsList.Clear();
            for (int i = 0; i < createdAddObjets.Count; i++)
            {
                conditionalEventComponent.eventsList.Add(HomeBuilder.InputFieldToEvent(createdAddObjets[i].transform.GetChild(1).GetComponent<TMP_InputField>()));
            }

           conditionalEventComponent.autoReset= resetToggle.isOn;

            

      


        }
        catch (System.Exception ex)
        {

            Debug.Log(ex);
        }


    }

    /// <summary>
    /// Rebuilds the rows from the component while configOpenChecked is false. Entries that are not
    /// valid get a row whose field keeps the template's text.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        ConditionalEventComponentCode conditionalEventComponent = (ConditionalEventComponentCode)relatedCodeComponent;
        if (conditionalEventComponent.singleEvent != null)
        {

            singleEventField.text = conditionalEventComponent.singleEvent.id;
        }
        for (int i = 0; i < createdAddObjets.Count; i++)
        {

            // Destroy is deferred to the end of the frame, but clearing the list means the old
            // rows are no longer counted when new rows are labelled.
            Destroy(createdAddObjets[i]);
        }
        createdAddObjets.Clear();
        for (int i = 0; i < conditionalEventComponent.eventsList.Count; i++)
        {
            GameObject obj = Instantiate(sampleAddObject, sampleAddObject.transform.parent);
            obj.SetActive(true);
            createdAddObjets.Add(obj);
            obj.transform.GetChild(0).GetComponent<TMP_Text>().text = "Event to call " +(createdAddObjets.Count);
            if (HomeBuilder.EventIsValied(conditionalEventComponent.eventsList[i]))
            {
                obj.transform.GetChild(1).GetComponent<TMP_InputField>().text = conditionalEventComponent.eventsList[i].id;
            }
        }


        resetToggle.SetOnOrOff(conditionalEventComponent.autoReset);
        // The layouts are reset after all rows exist, so they take the new rows into account.
        PropertiesCode.Instance.ResetLayouts();
        // Set only when filling succeeds; until then, edits on this panel are ignored.
        configOpenChecked = true;
    }
    /// <summary>
    /// The config object is shown before the rows are rebuilt, and rebuilding happens only on
    /// opening.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);
        if (IsOpen == true)
        {
            OnComponentConfigPartOpen();
        }

    }



    /// <summary>
    /// The component is removed first, and then the attached component panels are rebuilt.
    /// </summary>
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }
    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }
    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    /// <summary>
    /// A custom name wins; otherwise the name is the type's enum name, then "#", then orderName.
    /// </summary>
    void UpdateFieldName()
    {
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
