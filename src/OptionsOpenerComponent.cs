/*
 * Opens a component options menu by cloning a template and passing it the IComponentCodeUI found
 * on this object's grandparent in Start. The clone is then reparented under PropertiesCode.
 */
using UnityEngine;

public class OptionsOpenerComponent : MonoBehaviour
{
    private IComponentCodeUI iComponentCodeUI;
    public GameObject OptionsMenuObejct;
    void Start()
    {
        iComponentCodeUI = transform.parent.parent.GetComponent<IComponentCodeUI>();
    }

    public void OpenOptionsMenu()
    {
        var newObj = Instantiate(OptionsMenuObejct, OptionsMenuObejct.transform.parent);
        newObj.GetComponent<ComponentOptionsMenu>().iComponentCodeUI = iComponentCodeUI;
        newObj.transform.parent = PropertiesCode.Instance.transform;
        newObj.SetActive(true);
    }
}
