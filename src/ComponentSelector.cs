/*
 * A button handler that asks PropertiesCode to add a component of the configured type to the
 * selected object.
 */
using UnityEngine;

public class ComponentSelector : MonoBehaviour
{

    public ComponentType componentType;
    public GameObject componentObject;
    public void AddNewComponentToSelectedObject()
    {

        PropertiesCode.Instance.AddNewComponentToSelectedObject(componentType);
    }
}
