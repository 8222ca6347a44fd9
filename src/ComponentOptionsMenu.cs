/*
 * A popup menu for one component panel. Each action hands off to the panel or to PropertiesCode
 * and then destroys the menu. iComponentCodeUI must be assigned before Start runs.
 */
using UnityEngine;

public class ComponentOptionsMenu : MonoBehaviour
{
    [HideInInspector]
    public IComponentCodeUI iComponentCodeUI;

    public void Close()
    {
        Destroy(gameObject);
    }

    public void Help()
    {
  

        PropertiesCode.Instance.EnableHelpObject(iComponentCodeUI.relatedCodeComponent.ComponentType);
        Close();
    }
    public void Duplicate()
    {

        iComponentCodeUI.DuplicateThisComponent();
        Close();
    }
    public void MoveUp()
    {

        PropertiesCode.Instance.MoveComponentInUiList(iComponentCodeUI, true);
        Close();
    }
    public void MoveDown()
    {

        PropertiesCode.Instance.MoveComponentInUiList(iComponentCodeUI, false);
        Close();
    }
    private void Start()
    {
        // Links the name field's focuser back to this panel, so iComponentCodeUI must already be
        // set when the menu is created.
        iComponentCodeUI.nameFiled.GetComponent<InputFiledFocuser>().relatedComponentForNameFiled = iComponentCodeUI;
    }
    /// <summary>
    /// Makes the name field accept raycasts and input, then focuses it. Unlike the other actions,
    /// this does not close the menu.
    /// </summary>
    public void EditName()
    {
        iComponentCodeUI.nameFiled.GetComponent<CanvasGroup>().blocksRaycasts = true;
        iComponentCodeUI.nameFiled.GetComponent<CanvasGroup>().interactable = true;
        iComponentCodeUI.nameFiled.Select();
        iComponentCodeUI.nameFiled.ActivateInputField();
    }
    public void Delete()
    {

        iComponentCodeUI.DeleteThisComponent();
        Close();
    }
}
