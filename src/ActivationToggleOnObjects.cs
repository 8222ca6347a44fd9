/*
 * Toggles the active state of each listed object, then asks PropertiesCode to reset its layouts.
 */
using UnityEngine;

 
public class ActivationToggleOnObjects:MonoBehaviour
{
    public GameObject [] objects;
    public void ToggleObjectActivations()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            // This reads activeInHierarchy, so an object hidden only by an inactive parent is
            // switched on rather than off.
            objects[i].SetActive(!objects[i].activeInHierarchy);
        }
        PropertiesCode.Instance.ResetLayouts();
    }
}
