/*
 * Clears the session on start: it destroys every active GameObject except itself and the debug
 * console, then loads the login scene. Exit quits instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using IngameDebugConsole;
using TMPro;
public class DisconnectManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GoToLogin();
    }

    public void GoToLogin()
    {

        GameObject[] rootObjs = FindObjectsOfType<GameObject>();
        for (int i = 0; i < rootObjs.Length; i++)
        {
            var logger = rootObjs[i].GetComponentInParent<DebugLogManager>();
            // Objects under a DebugLogManager are kept only while DebugLogManager.Instance exists.
            if (
                (rootObjs[i] == this.gameObject) ||
                (DebugLogManager.Instance != null && 
                    (DebugLogManager.Instance.gameObject == rootObjs[i] ||
                    logger))
            )
                continue; // Skip this GameObject
            Destroy(rootObjs[i]);
        }
        Application.LoadLevel("0-Login");
    }

    public void Exit()
    {
        Application.Quit();
    }
}
