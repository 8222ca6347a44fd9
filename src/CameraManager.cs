using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that switches post-process effects, fades interface canvases for cinematics and
/// toggles the main canvas and mini map.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;
    //All the post processes we want to store
    public List<CameraPostProcessConfig> CameraPostProcessConfigs = new();
    public Animation cinematicObject;
    public CanvasGroup mainCanvasObject;
    public GameObject miniMap;
    //Canvas groups which we want to fade out while playing a cinematic
    public List<CanvasGroup> fadeOutCanvasGroups = new();
    //top left detail shower
    public CanvasGroup topLeftDetailShower;
    private Transform topLeftDataShowerParent;
    /// <summary>
    /// Remembers the detail panel's original parent so it can be restored when null is passed
    /// later.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        topLeftDataShowerParent = topLeftDetailShower.transform.parent;
    }
    private void OnDestroy()
    {
        Instance = null;
    }
    /// <summary>
    /// Activates the selected post processing effect
    /// </summary>
    /// <param name="cameraPostProcessType"></param>
    public void ActivatePostProcess(CameraPostProcessType cameraPostProcessType)
    {
        // Only the first config of a given type is used; unknown types change nothing, leaving
        // current effects on.
        var index = CameraPostProcessConfigs.FindIndex(x => x.cameraPostProcessType == cameraPostProcessType);
        if (index<0)
        {
            return;
        }
        // At most one post-process effect is active at a time.
        DisableAllPostProcesses();
        if (CameraPostProcessConfigs[index].MobilePostProcessing!=null)
        {
            CameraPostProcessConfigs[index].MobilePostProcessing.enabled = true;
        }
        
    }
    /// <summary>
    /// Disable every post process
    /// </summary>
    private void DisableAllPostProcesses()
    {
        for (int postProcessIndex = 0; postProcessIndex < CameraPostProcessConfigs.Count; postProcessIndex++)
        {
            if (CameraPostProcessConfigs[postProcessIndex].MobilePostProcessing != null)
            {
                CameraPostProcessConfigs[postProcessIndex].MobilePostProcessing.enabled = false;
            }
        }
    }

    /// <summary>
    /// Fadesout all canvases
    /// </summary>
    public void EnableCinematicUi()
    {
        StartCoroutine(FadeOutAllCanvases());
    }
    /// <summary>
    /// Fadesin all canvases
    /// </summary>
    public void DisableCinematicUi()
    {
        StartCoroutine(FadeInAllCanvases());
    }

    /// <summary>
    /// A method that fadesout all canvases
    /// </summary>
    /// <returns></returns>
    private IEnumerator FadeOutAllCanvases()
    {
        cinematicObject.gameObject.SetActive(true);
        // Loop only checks the first two groups, so fadeOutCanvasGroups needs at least two
        // entries; further groups fade only while those two are still visible.
        while (fadeOutCanvasGroups[0].alpha > 0 || fadeOutCanvasGroups[1].alpha > 0)
        {
            for (int i = 0; i < fadeOutCanvasGroups.Count; i++)
            {
                // Yields after each group, so groups are stepped one per frame in turn rather than
                // all together.
                fadeOutCanvasGroups[i].alpha -= Time.deltaTime*8;
                yield return null;
            }
            
        }
    }
    /// <summary>
    /// A method that fadesin all canvases
    /// </summary>
    /// <returns></returns>
    private IEnumerator FadeInAllCanvases()
    {
        // Plays the end animation and waits one second before the interface begins to fade back
        // in.
        cinematicObject.Play("CinematicEnd");
        yield return new WaitForSeconds(1f);
        while (fadeOutCanvasGroups[0].alpha < 1 || fadeOutCanvasGroups[1].alpha < 1)
        {
            for (int i = 0; i < fadeOutCanvasGroups.Count; i++)
            {
                // Fade-in steps by deltaTime*2, four times slower per step than the fade-out's
                // deltaTime*8.
                fadeOutCanvasGroups[i].alpha += Time.deltaTime*2;
                yield return null;
            }

        }
    }
    /// <summary>
    /// Disable the main canvas
    /// </summary>
    /// <param name="SetEnable"></param>
    public void SetMainCanvas(bool SetEnable)
    {
        // Hides the canvas by alpha and blocks input instead of deactivating it, so its objects
        // keep running.
        mainCanvasObject.alpha = SetEnable ? 1 : 0;
        mainCanvasObject.blocksRaycasts = SetEnable;
        mainCanvasObject.interactable = SetEnable;
        SetMiniMap(SetEnable);
    }
    /// <summary>
    /// Change the parent of the top left detail shower
    /// </summary>
    /// <param name="newParent"></param>
    public void ChangeTopLeftDetailsParent(Transform newParent)
    {
        if (newParent == null)
        {
            // Null restores the original parent; worldPositionStays false keeps the panel's local
            // layout.
            topLeftDetailShower.transform.SetParent(topLeftDataShowerParent,false);
            return;
        }
        topLeftDetailShower.transform.SetParent(newParent, false);
    }

    public void SetMiniMap(bool SetEnable)
    {
        miniMap.SetActive(SetEnable);
    }
}
/// <summary>
/// All the data we want to store for configs
/// </summary>
[System.Serializable]
public class CameraPostProcessConfig
{
    //the type of the config
    public CameraPostProcessType cameraPostProcessType;
    
    //Mobile post processing config
    public MobilePostProcessing MobilePostProcessing;
}
