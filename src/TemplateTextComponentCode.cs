/*
 * Builder component that plays a template when a matching event is raised, and saves its settings
 * with the land data. Start binds it to the nearest LandCode above it and removes it again if the
 * land's limit for this component type is reached. PlayTemplate asks the HUD manager for the
 * template object, and OnDestroy destroys every object it collected that still exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class TemplateTextComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    public EventComponent eventToPlay;
    /// <summary>
    /// category and selection together pick the template name through GameConfig; data is the
    /// settings string built by TemplateOnUiRefs and read by TemplatePlayer.
    /// </summary>
    public int category;
    public int selection;
    public string data;
    public List<GameObject> templateObjects = new List<GameObject>();

    public void Start()
    {
        if (landCode == null)
        {
            // Walks up the parents and stops at the first one that has a LandCode.
            for (Transform currentParent = this.transform.parent; currentParent != null && landCode == null; currentParent = currentParent.parent)
            {
                landCode = currentParent.GetComponent<LandCode>();
            }
        }
        // When over the limit, the component first takes itself off its BuilderCreatedModel's
        // list, then removes itself at once.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel createdModel = GetComponent<BuilderCreatedModel>();
            if (createdModel.attachedComponents.Contains(this))
            {
                createdModel.attachedComponents.Remove(this);
            }

            DestroyImmediate(this);
        }
    }
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        TemplateTextComponentCode temp = icomComponentCode as TemplateTextComponentCode;
        eventToPlay = HomeBuilder.DuplicateEventFromSource(temp.eventToPlay);
        category = temp.category;
        selection = temp.selection;
        data = temp.data;
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToPlay))
        {
            PlayTemplate();
        }
    }
    public void PlayTemplate()
    {
        string templateName = GameConfig.Get().ReturnTemplateNameByValues(category, selection);
        templateObjects.Add(ReferenceManager.Instance.templateHudManager.PlayTemplate(templateName, data));
    }
    public void OnPlayerEnterTheLand()
    {
    }
    public void OnDestroy()
    {
        for (int i = 0; i < templateObjects.Count; i++)
        {
            if (templateObjects[i] != null)
            {
                Destroy(templateObjects[i]);
            }
        }
    }
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() { eventToPlay };
    }
    /// <summary>
    /// Each field ends with '{'. LoadValuesFromStringData reads the event, category, selection and
    /// data from indices 1 to 4, so index 0 is the type information block, and this order must be
    /// kept.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string values = "" + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{" +
            HomeBuilder.EventToString(eventToPlay) + "{" +
            category + "{" +
            selection + "{" +
            data + "{";

        return values;
    }
    public void LoadValuesFromStringData(string[] _data)
    {
        eventToPlay = HomeBuilder.StringToEvent(_data[1]); category = int.Parse(_data[2]); selection = int.Parse(_data[3]); data = _data[4];
    }
    public void SetInitialValuesForObject()
    {

    }
    public void LoadObjectBackToInitialValues()
    {

    }
}
