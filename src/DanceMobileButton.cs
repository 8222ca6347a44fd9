/*
 * Drives a dance menu: one toggle shows or hides the panel, and each dance button asks the player
 * movement script to dance with a fixed number, then closes the panel. While the panel is open,
 * FixedUpdate enables three of the buttons only when the scene content level for that dance is
 * above zero and NftManager allows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DanceMobileButton : MonoBehaviour
{
    public bool isOpen = false;
    public GameObject dancesObjects;
    public Button danceMacaranaBtn;
    public Button danceBreakDanceBtn;
    public Button danceGangamStyleBtn;
    
    private SceneContent _sceneContent;

    void Start()
    {
        // Cached here because FixedUpdate reads it on every step while the menu is open.
        _sceneContent = SceneContent.Get();
    }

    public void ToggleOpen()
    {
        isOpen = !isOpen;
        dancesObjects.SetActive(isOpen);
    }

    public void Close()
    {
        isOpen = false;
        dancesObjects.SetActive(false);
    }

    public void NormalDance()
    {
        ReferenceManager.Instance.playerMovments.Dance(2);
        Close();
    }

    public void MacaranaDance()
    {
        ReferenceManager.Instance.playerMovments.Dance(3);
        Close();
    }

    public void BreakDance()
    {
        ReferenceManager.Instance.playerMovments.Dance(4);
        Close();
    }

    public void GangamStyleDance()
    {
        ReferenceManager.Instance.playerMovments.Dance(5);
        Close();
    }
    
    /// <summary>
    /// Button states are refreshed only while open, so a closed menu costs nothing per physics
    /// step.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isOpen)
        {
            return;
        }
        danceMacaranaBtn.interactable = _sceneContent.MacaranaDanceLevel>0 && NftManager.Instance.MacaranaDanceAllow;
        danceBreakDanceBtn.interactable = _sceneContent.BreakDanceLevel>0 && NftManager.Instance.BreakDanceAllow;
        danceGangamStyleBtn.interactable = _sceneContent.GangamStyleLevel>0 && NftManager.Instance.GangamStyleAllow;
    }
}
