using UnityEngine;

/// <summary>
/// Opens the game menu ("Press M for menu"): M spawns the menu popup under the scene's "Canvas" as the
/// current popup, which GameMenu's teleport and close calls hand control back from. While the minimap is
/// enlarged the map counts as open (its search runs and chat keys wait).
/// </summary>
public class GameMenuOpener : Ricimi.PopupOpener
{
    void Update()
    {
        InGamePermissionManager.Instance.mapIsOpen = ReferenceManager.Instance.BLMiniMap.isFullScreen;
        if (Input.GetKeyDown(KeyCode.M) && !InGamePermissionManager.Instance.MenuIsOpen && !InGamePermissionManager.Instance.Chatting
            && InGamePermissionManager.Instance.CanOpenMenu())
        {
            OpenPopup();
        }
    }

    public override void OpenPopup()
    {
        var menu = Instantiate(popupPrefab, m_canvas.transform, false);
        gamemanager.Instance.curentOpenPopup = menu;
        InGamePermissionManager.Instance.MenuIsOpen = true;
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        CursorManager.VisibleCursor();
        CursorManager.UnLockCursor();
        gamemanager.Instance.miniMap.SetActive(false);
        gamemanager.Instance.MforMenu.SetActive(false);
        PlayerPrefs.SetInt("MenuUsed", 1);
    }
}
