/*
 * Counts ShowLoginUpdate calls and activates debuggerObj from the seventh call onward.
 */
using UnityEngine;

public class LoginDebugManager : MonoBehaviour
{
    public int totalTabs;

    public GameObject debuggerObj;

    public void ShowLoginUpdate()
    {
        totalTabs++;

        if (totalTabs >= 7)
        {
            debuggerObj.SetActive(true);
        }
    }
}
