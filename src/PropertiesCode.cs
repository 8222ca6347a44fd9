/*
 * Drives the properties panel for the object being edited in the builder: it shows and edits that
 * object's name and active flag, lists the components attached to it, and runs a two-level
 * add-component menu with a live search box. The edited object is read through SelectedObejct from
 * builder.currentEditingObject, so OnActive has to run whenever a new object is selected to
 * refresh the name field and rebuild the component rows. Adding a component checks a per-object
 * and a land-wide limit from BuilderData, attaches the component, and then rebuilds every
 * component UI row from the object's attachedComponents list. Duplication takes two calls: a
 * component UI stores a source first, and DuplicateStoredComponentCode later attaches a copy of
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PropertiesCode : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; component UI classes such as ResetComponentCodeUI
    /// reach the panel and the selected object through it.
    /// </summary>
    public static PropertiesCode Instance = null;

    public Builder builder;
    public bool addComponentMenuIsOpen = false;
    /// <summary>
    /// Categories of the add menu, each holding template rows; it is also the lookup table that
    /// ReturnComponentByTypeFromListOfComponents searches to find the UI template for a component
    /// type.
    /// </summary>
    public List<ComponentsByListType> componentsByListTypes = new List<ComponentsByListType>();
    /// <summary>
    /// Category buttons cloned from sampleListComponentTypeObject; they are built only once,
    /// guarded by componentsListTypesCreated.
    /// </summary>
    public List<GameObject> firstPartCreatedListComponents = new List<GameObject>();
    /// <summary>
    /// Records whether a category's component list is showing, so that clearing the search box can
    /// return to the same menu level.
    /// </summary>
    public bool secondPartComponentsAreOpen;

    public GameObject addComponentsMainObject;
    public GameObject BlockerComponentsCloser;
    public GameObject sampleListComponentTypeObject;
    public GameObject topMenuBar1, topMenuBar2;
    public TMP_Text textTopMenuBar2;
    public TMP_InputField searchField;
    [SerializeField] 
    public List<GameObject> createdComponentUiObjects = new List<GameObject>();
    [SerializeField] 
    public GameObject contentObject;

    public GameObject helpParentObject;
    [SerializeField] 
    public List<HelpObjects> helpObjectsList=new List<HelpObjects>();

    public GameObject mainNamingObject;
    public TMP_InputField nameTextFiled;
    public GameObject activeTikObject;
    public bool isObjectActive = true;

    public ComponentType componentTypeToDuplicate;
    /// <summary>
    /// Stays null until a component UI stores a source, and a duplicate request is ignored while it
    /// is null.
    /// </summary>
    public IComponentCode componentCodeToDuplicate;
    private string lastOpenedSecondPart="";
    /// <summary>
    /// True once the empty-search state has been restored; search input sets it to false so the
    /// menu is restored only once after the field is cleared, not every physics step.
    /// </summary>
    bool filedEmptyChecked = true;
    void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Instance = null;
    }
    void Start()
    {
        // When editing of the name field ends, the text is written to the selected model's
        // modelName.
        nameTextFiled.onEndEdit.AddListener(SetChangedName);
    }

    public void OnActive()
    {
        // The category buttons must exist and the menu must be closed before the attached rows and
        // the name are refreshed for the newly selected object.
        CreateFirstListComponentObjects();
        CloseAddComponentsMenu();
        ReAssignAttachedComponentUiObjects();
        SetNamingDetails();
    }

    /// <summary>
    /// Shows the name block and copies the object's active state into the check mark. When
    /// modelName is empty, the game object's name becomes the default and is saved back:
    /// "Tree(Clone)" is lowercased to "tree(clone)" first, so the lowercase "(clone)" is removed
    /// and "tree" is stored.
    /// </summary>
    private void SetNamingDetails()
    {
        mainNamingObject.SetActive(true);
        isObjectActive =
            PropertiesCode.Instance.SelectedObejct().gameObject.activeInHierarchy;
        activeTikObject.SetActive(isObjectActive);
        string objectDefaultName=
             PropertiesCode.Instance.SelectedObejct().modelName;
        if (string.IsNullOrEmpty(objectDefaultName))
        {
            objectDefaultName= PropertiesCode.Instance.SelectedObejct().gameObject.name.ToLower().Replace("(clone)","");
            PropertiesCode.Instance.SelectedObejct().modelName = objectDefaultName;

        }
        nameTextFiled.text = PropertiesCode.Instance.SelectedObejct().modelName;


    }
    /// <summary>
    /// Flips the cached isObjectActive flag without reading the object again; it depends on
    /// SetNamingDetails having synced the flag for the current selection.
    /// </summary>
    public void ToggleActivation()
    {
        isObjectActive = !isObjectActive;
        PropertiesCode.Instance.SelectedObejct().gameObject.SetActive(isObjectActive);
        activeTikObject.SetActive(isObjectActive);
    }
    public void StartEditingName()
    {
        nameTextFiled.interactable = true;
        nameTextFiled.ActivateInputField();
    }
    public void SetChangedName(string text)
    {
        PropertiesCode.Instance.SelectedObejct().modelName = text;
        // The field stays interactable for 0.15 seconds after the edit ends before it is locked
        // again.
        Invoke("DisableInteractWithNameField", 0.15f);
    }
    public void DisableInteractWithNameField()
    {
        nameTextFiled.interactable = false;
    }
    public void GoToHieracheyForSelectedObject()
    {
        HomeBuilder.Instance.SelectHierarchey();
    }
    /// <summary>
    /// Hides every help object, then shows the one for the given type; each type passed in needs an
    /// entry in helpObjectsList.
    /// </summary>
    public void EnableHelpObject(ComponentType componentType)
    {
        for (int i = 0; i < helpObjectsList.Count; i++)
        {
            helpObjectsList[i].helpObj.SetActive(false);
        }
        helpParentObject.SetActive(true);
        helpObjectsList.Find(x=>x.componentType==componentType).helpObj.SetActive(true);

    }

    /// <summary>
    /// Only records the source and its type; nothing is attached until DuplicateStoredComponentCode
    /// is called.
    /// </summary>
    public void StoreThisComponentToBeDuplicatedLater(ComponentType componentType, IComponentCode sourceComponentToDuplicate)
    {
        componentTypeToDuplicate = componentType;
        componentCodeToDuplicate = sourceComponentToDuplicate;
        
    }
    public void DuplicateStoredComponentCode()
    {
        // ComponentType.Default is only a placeholder here, because the duplicate path replaces it
        // with componentTypeToDuplicate.
        AddNewComponentToSelectedObject(ComponentType.Default,true);
    }

    /// <summary>
    /// Returns early without a stored source on the duplicate path. A limit of -1 disables a check.
    /// The per-object limit is checked before the land-wide one, and either one being reached shows
    /// the exceed pop-up and stops. The new component gets the stored values when duplicating, then
    /// its basic information, and all rows are rebuilt.
    /// </summary>
    public void AddNewComponentToSelectedObject(ComponentType componentType,bool isDuplicate=false)
    {
        if (isDuplicate && componentCodeToDuplicate == null)
        {
            return;
        }

        if (isDuplicate)
        {
            componentType = componentTypeToDuplicate;
        }

        ComponentsConfig componentConfig= BuilderData.Get().ReturnComponentConfigByType(componentType);
        ComponentSelector currentSelector =
            ReturnComponentByTypeFromListOfComponents(componentType);
        if (componentConfig.limitToAttach != -1)
        {
            if (SelectedObejct().HasReachedLimitOnComponentsAttached(componentType,
                    componentConfig.limitToAttach))
            {

                builder.componentExceedPupUp.SetActive(true);
                return;
            }
            
        }
        if (componentConfig.overallLimit != -1)
        {
            if (HomeBuilder.Instance.currentBuildingLand
                    .HasReachedComponentLimitOnLand(componentType,componentConfig.overallLimit))
            {
                builder.componentExceedPupUp.SetActive(true);
                return;
            }

        }

        IComponentCode attachedComponentCode=SelectedObejct().AttachNewComponentToThisObject(componentType);
        if (isDuplicate)
        {
            attachedComponentCode.ApplyDuplication(componentCodeToDuplicate);
        }
        HomeBuilder.CheckAndSetComponentBasicInformation(attachedComponentCode,SelectedObejct().gameObject);
        // The add menu is closed only after a normal add, so duplicating leaves the menu as it is.
        if (addComponentMenuIsOpen&&!isDuplicate)
        {
            CloseAddComponentsMenu();
        }
        ReAssignAttachedComponentUiObjects();
        // Adding a Prize also adds a GameStarter to the same object when none exists on the land;
        // that call goes through the same limit checks and can be blocked by them.
        if (componentType == ComponentType.Prize)
        {
            if (!HomeBuilder.Instance.currentBuildingLand.ComponentExistsOnLand(ComponentType.GameStarter))
            {
                AddNewComponentToSelectedObject(ComponentType.GameStarter,false);

            }
        }
        
    }

    public void AttachComponentDirectlyToObject(ComponentType componentType)
    {
        AddNewComponentToSelectedObject(componentType, false);
        
    }
    
    void FixedUpdate()
    {
        // Search is polled every physics step instead of through an input-field event.
        CheckSearchComponents();
    }
    public void CreateFirstListComponentObjects()
    {

        if (componentsListTypesCreated)
        {
            return;
        }
        for (int i = 0; i < componentsByListTypes.Count; i++)
        {
            if (!componentsByListTypes[i].isHidden)
            {
                GameObject newListObject=Instantiate(sampleListComponentTypeObject,sampleListComponentTypeObject.transform.parent);
                newListObject.SetActive(true);
                string typeName = componentsByListTypes[i].listTypeName;
                newListObject.transform.GetChild(0).GetComponent<TMP_Text>().text = typeName;
                // typeName is a fresh local in each iteration, so each button's listener opens its
                // own category.
                newListObject.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OpenSecondPartComponentsList(typeName);
                });
                firstPartCreatedListComponents.Add(newListObject);
            }
           
        }

        componentsListTypesCreated = true;
    }

    /// <summary>
    /// Hides the category buttons, then every component row, then shows only the rows of the
    /// category whose name matches partName and whose config has isEnable set. The name is
    /// remembered so the view can be restored after a search.
    /// </summary>
    public void OpenSecondPartComponentsList(string partName)
    {
        lastOpenedSecondPart = partName;
        textTopMenuBar2.text = partName;
        SetActivationAllComponentsPartsList(false);
        topMenuBar1.SetActive(false);
        topMenuBar2.SetActive(true);
        for (int index = 0; index < componentsByListTypes.Count; index++)
        {
            for (int i = 0; i < componentsByListTypes[index].myComponents.Count; i++)
            {
                componentsByListTypes[index].myComponents[i].gameObject.SetActive(false);
            }
        }
        for (int index = 0; index < componentsByListTypes.Count; index++)
        {

            if (componentsByListTypes[index].listTypeName==partName)
            {
                for (int i = 0; i < componentsByListTypes[index].myComponents.Count; i++)
                {
                    if (BuilderData.Get().ReturnComponentConfigByType(componentsByListTypes[index].myComponents[i].componentType).isEnable)
                    {
                        componentsByListTypes[index].myComponents[i].gameObject.SetActive(true);

                    }

                }
            }
        }
        secondPartComponentsAreOpen = true;

    }

    /// <summary>
    /// Shows the category buttons again and hides every component row.
    /// </summary>
    public void OpenFirstPartComponentsList()
    {
        SetActivationAllComponentsPartsList(true);
        topMenuBar1.SetActive(true);
        topMenuBar2.SetActive(false);
        for (int index = 0; index < componentsByListTypes.Count; index++)
        {
            for (int i = 0; i < componentsByListTypes[index].myComponents.Count; i++)
            {
               
                    componentsByListTypes[index].myComponents[i].gameObject.SetActive(false);

               
            }
        }
        secondPartComponentsAreOpen = false;


    }

    private void SetActivationAllComponentsPartsList(bool _active)
    {
        for (int i = 0; i < firstPartCreatedListComponents.Count; i++)
        {
            firstPartCreatedListComponents[i].SetActive(_active);
        }
    }
    /// <summary>
    /// Returns the first selector with a matching type across all categories, including hidden
    /// ones, or null if none matches.
    /// </summary>
    public ComponentSelector ReturnComponentByTypeFromListOfComponents(ComponentType componentType)
    {
        for (int index = 0; index < componentsByListTypes.Count; index++)
        {
            for (int i = 0; i < componentsByListTypes[index].myComponents.Count; i++)
            {
                if (componentsByListTypes[index].myComponents[i].componentType==componentType)
                {
                    return componentsByListTypes[index].myComponents[i];

                }

            }
        }

        return null;
    }

    /// <summary>
    /// Rows are cloned from each type's template under the template's own parent, in
    /// attachedComponents order, so the order set by MoveComponentInUiList is what appears. Each
    /// attached type needs a selector in componentsByListTypes.
    /// </summary>
    public void ReAssignAttachedComponentUiObjects()
    {
        for (int i = 0; i < createdComponentUiObjects.Count; i++)
        {
            Destroy(createdComponentUiObjects[i]);
        }
        createdComponentUiObjects.Clear();
        for (int i = 0; i < SelectedObejct().attachedComponents.Count; i++)
        {
            ComponentType tempType = SelectedObejct().attachedComponents[i].ComponentType;
            ComponentSelector componentSelectorByType = ReturnComponentByTypeFromListOfComponents(tempType);
            GameObject newComponentUi=Instantiate(componentSelectorByType.componentObject,
                componentSelectorByType.componentObject.transform.parent);
            IComponentCodeUI iCcUI = newComponentUi.GetComponent<IComponentCodeUI>();
            iCcUI.relatedCodeComponent=SelectedObejct().attachedComponents[i];
            iCcUI.SetInitialValues();
            newComponentUi.SetActive(true);
            createdComponentUiObjects.Add(newComponentUi);

        }


    }

    /// <summary>
    /// While the field has text, the category buttons are hidden and each component row is shown if
    /// its config name contains the trimmed, lowercased text. For example, "  reset " matches a
    /// config named "Reset Land". Once the field is empty, the previous menu level is restored a
    /// single time.
    /// </summary>
    void CheckSearchComponents()
    {
        if (!string.IsNullOrEmpty(searchField.text))
        {
            SetActivationAllComponentsPartsList(false);
            filedEmptyChecked = false;
            string searchText = searchField.text.Trim().ToLower();
             for (int parentIndex = 0; parentIndex < componentsByListTypes.Count; parentIndex++)
        {
            for (int i = 0; i < componentsByListTypes[parentIndex].myComponents.Count; i++)
            {
                ComponentsConfig currentConfig =
                    BuilderData.Get().ReturnComponentConfigByType(componentsByListTypes[parentIndex]
                        .myComponents[i].componentType);
                string compName = currentConfig.componentName.ToLower();
                // Text made only of whitespace trims to empty, so every row counts as a match.
                bool isActive = string.IsNullOrEmpty(searchText);
                if (!isActive)
                {
                    isActive = (compName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0);
                }
                
                componentsByListTypes[parentIndex].myComponents[i].gameObject.SetActive(isActive);
                // Disabled configs and the Default type are hidden whatever the search matched.
                if (!currentConfig.isEnable
                    ||componentsByListTypes[parentIndex].myComponents[i].componentType==ComponentType.Default)
                {
                    componentsByListTypes[parentIndex].myComponents[i].gameObject.SetActive(false);

                }
            }
        }

        }
        else
        {

            if (!filedEmptyChecked)
            {
                filedEmptyChecked = true;
                if (secondPartComponentsAreOpen)
                {
                    OpenSecondPartComponentsList(lastOpenedSecondPart);
                }
                else
                {
                    OpenFirstPartComponentsList();
                }
            }
        }

    }
    public void OpenAddComponentsMenu()
    {
        addComponentMenuIsOpen = true;
        addComponentsMainObject.SetActive(true);
        BlockerComponentsCloser.SetActive(true);
        topMenuBar1.SetActive(true);
        topMenuBar2.SetActive(false);
        OpenFirstPartComponentsList();
    }
    public void CloseAddComponentsMenu()
    {
        addComponentMenuIsOpen = false;
        addComponentsMainObject.SetActive(false);
        // The blocker is turned off 0.2 seconds after the menu closes.
        Invoke(nameof(DisableBlockerComponentsCloserWithDelay),0.2f);
    }

    void DisableBlockerComponentsCloserWithDelay()
    {
        BlockerComponentsCloser.SetActive(false);
    }

    public BuilderCreatedModel SelectedObejct()
    {
        return builder.currentEditingObject.GetComponent<BuilderCreatedModel>();
    }

    /// <summary>
    /// Swaps the related component with its neighbour in the model's attachedComponents list, then
    /// rebuilds the rows. Default rows are never moved, a row at index 1 is not moved up, and the
    /// last row is not moved down.
    /// </summary>
    public void MoveComponentInUiList(IComponentCodeUI icoUI, bool moveUp)
    {
        if (icoUI is DefaultComponentUI)
        {
            return;
        }
        for (int i = 0; i < SelectedObejct().attachedComponents.Count; i++)
        {
            if (icoUI.relatedCodeComponent==SelectedObejct().attachedComponents[i])
            {
                if (moveUp)
                {
                    if (i==1)
                    {
                        return;
                    }
                    IComponentCode tempCode = SelectedObejct().attachedComponents[i - 1];
                    SelectedObejct().attachedComponents[i - 1] = SelectedObejct().attachedComponents[i];
                    SelectedObejct().attachedComponents[i] = tempCode;

                }
                else
                {
                    if (i>=SelectedObejct().attachedComponents.Count-1)
                    {
                        return;
                    }
                    IComponentCode tempCode = SelectedObejct().attachedComponents[i + 1];
                    SelectedObejct().attachedComponents[i + 1] = SelectedObejct().attachedComponents[i];
                    SelectedObejct().attachedComponents[i] = tempCode;
                   }
                break;
            }
        }
        ReAssignAttachedComponentUiObjects();
    }

    /// <summary>
    /// Reads from the current UI rows, not from the model, so it reflects the last rebuild.
    /// </summary>
    public List<IComponentCodeUI> ReturnAttachedComponentsByType(ComponentType componentType)
    {
        List<IComponentCodeUI> retList = new List<IComponentCodeUI>();
        for (int i = 0; i < createdComponentUiObjects.Count; i++)
        {
            retList.Add(createdComponentUiObjects[i].GetComponent<IComponentCodeUI>());
        }

        return retList.FindAll(x => x.ComponentType == componentType);
    }

    public void ResetLayouts()
    {
        StartCoroutine(RestLayoutIE());
    }

    /// <summary>
    /// Inactive layout groups are dropped from the list. The rest are disabled for one frame and
    /// then re-enabled so their layout is rebuilt. For the next ten frames, scrolling is turned
    /// off, velocity is zeroed and the content's y position is pinned to its value from before the
    /// rebuild, after which vertical scrolling is turned back on.
    /// </summary>
    public IEnumerator RestLayoutIE()
    {
        var layoutGroups = GetComponentsInChildren<LayoutGroup>().ToList();
        for (int i = 0; i < layoutGroups.Count; i++)
        {
            if (!layoutGroups[i].gameObject.activeSelf)
            {
                layoutGroups.RemoveAt(i);
                i--;
            }
        }

        float yPosContent = contentObject.GetComponent<RectTransform>().anchoredPosition.y;

        for (int i = 0; i < layoutGroups.Count; i++)
        {
            if (layoutGroups[i] == null)
                continue;
            layoutGroups[i].enabled = false;
        }

        yield return null;

        for (int i = 0; i < layoutGroups.Count; i++)
        {
            if (layoutGroups[i] == null)
                continue;
            layoutGroups[i].enabled = true;
        }
        for (int i = 0; i < 10; i++)
        {
            contentObject.transform.parent.parent.GetComponent<ScrollRect>().vertical = false;
            contentObject.transform.parent.parent.GetComponent<ScrollRect>().velocity = Vector3.zero;
            var pos = contentObject.GetComponent<RectTransform>().anchoredPosition;
            pos.y = yPosContent;
            contentObject.GetComponent<RectTransform>().anchoredPosition = pos;
            yield return null;
        }

        contentObject.transform.parent.parent.GetComponent<ScrollRect>().vertical = true;
    }
    /// <summary>
    /// Set after the first CreateFirstListComponentObjects run, so later OnActive calls do not
    /// create duplicate category buttons.
    /// </summary>
    bool componentsListTypesCreated;
}

/// <summary>
/// A category of the add menu; isHidden only stops its button from being created, while its
/// components are still searched and used for type lookups.
/// </summary>
[System.Serializable]
public class ComponentsByListType
{
    public string listTypeName;
    public bool isHidden;
    public List<ComponentSelector> myComponents = new List<ComponentSelector>();
}

/// <summary>
/// Pairs a component type with the help panel that EnableHelpObject shows for it.
/// </summary>
[System.Serializable]
public class HelpObjects
{ 
    public ComponentType componentType;
    public GameObject helpObj;
}
