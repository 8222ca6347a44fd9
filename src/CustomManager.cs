using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monitoring mode of a streaming account: hides or shows the screen UI (the HUD objects listed
/// here), and hides it while the land builder is open.
/// </summary>
public class CustomManager : MonoBehaviour
{
    public static CustomManager Instance;

    public bool isMonitoring;
    public List<GameObject> screenUiObjects = new List<GameObject>();

    private bool screenUiVisible = true;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ToggleScreenUi()
    {
        SetScreenUi(!screenUiVisible);
    }

    public void CloseScreenUiForHomeBuilder()
    {
        SetScreenUi(false);
    }

    public void OpenScreenUIForHomeBuilder()
    {
        SetScreenUi(true);
    }

    private void SetScreenUi(bool visible)
    {
        screenUiVisible = visible;
        for (int i = 0; i < screenUiObjects.Count; i++)
        {
            screenUiObjects[i].SetActive(visible);
        }
    }
}
