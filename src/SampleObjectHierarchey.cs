/*
 * One row of the object hierarchy list, tied to a BuilderCreatedModel. It renames, selects, shows
 * or hides, opens properties for, and deletes that model. Its name field becomes editable only
 * through EditName.
 */
using TMPro;
using UnityEngine;

public class SampleObjectHierarchey : MonoBehaviour
{
    public bool isBeingUsed;
    public bool isObjectActive = true;
    public BuilderCreatedModel relatedBcm;
    public TMP_InputField nameTextFiled;
    public GameObject activeTikObject;

    private void Start()
    {
        nameTextFiled.onEndEdit.AddListener(OnEditEnd);
    }

    private void OnEditEnd(string text)
    {
        relatedBcm.modelName = text;

        // The name is stored at once; the field locks 0.15 s later and stays locked until EditName
        // runs again.
        Invoke("DisableInteract", 0.15f);
    }

    private void DisableInteract()
    {
        nameTextFiled.interactable = false;
    }

    public void SelectObject()
    {
        HierarcheyCode.Instance.ModifySelectionOnThisObject(relatedBcm);
    }

    public void ToggleActivation()
    {
        isObjectActive = !isObjectActive;

        relatedBcm.gameObject.SetActive(isObjectActive);
        activeTikObject.SetActive(isObjectActive);
    }

    public void GoToProperties()
    {
        // Clearing first means the selection change for this model starts from an empty selection
        // before the properties panel opens.
        Builder.Instance.ClearAllSelectedModels();
        SelectObject();

        HomeBuilder.Instance.SelectProperties();
        Builder.Instance.ShowPropertiesPanel(1);
    }

    public void EditName()
    {
        nameTextFiled.interactable = true;
        nameTextFiled.ActivateInputField();
    }

    public void DeleteObject()
    {
        // Uses the same clear-then-select order, so Delete acts on a selection built from this
        // model alone; the list is rebuilt 0.25 s later.
        Builder.Instance.ClearAllSelectedModels();

        SelectObject();
        Builder.Instance.Delete();

        Invoke("CreateListWithInvoke", 0.25f);
    }
    private void CreateListWithInvoke()
    {
        HierarcheyCode.Instance.CreateObjectLists();
    }
}
