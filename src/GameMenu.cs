using UnityEngine;
using Mirror;
using UnityEngine.EventSystems;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{
    public static GameMenu Instance;

    public GameObject[] placesMask;
    public GameObject[] places;

    public GameObject[] teleportButtons;

    private void Awake()
    {
        Instance = this;
        QualitySettings.antiAliasing = 2;
    }

    private void OnDisable()
    {
        Instance = null;
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void TeleportToPlace(string placeName)
    {
        if (InGamePermissionManager.Instance.inZombieGame)
        {
            return;
        }
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.MenuIsOpen = false;
        Destroy(GameObject.Find("PopupBackground"));
        CursorManager.InvisibleCursor();   
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.inAction = false;
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            gamemanager.Instance.curentOpenPopup.SetActive(false);
            gamemanager.Instance.curentOpenPopup = null;
        }
#if UNITY_WEBGL
        gamemanager.Instance.uniClipboard.GetComponent<UniClipboard>().StopRecord();
#endif
        gamemanager.Instance.spiner.SetActive(true);
        gamemanager.Instance.miniMap.SetActive(true);
        var pos = LocationManager.Instance.FindLandObjectByString(placeName).transform.GetChild(0);

        PlayerFeaturesManager.Instance.TeleportToPosition(pos.position);
        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
        }
    }

    public void TeleportToLand(Vector3 pos)
    {
        if (InGamePermissionManager.Instance.inZombieGame)
        {
            return;
        }
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.MenuIsOpen = false;
        InGamePermissionManager.Instance.canMove = true;
        InGamePermissionManager.Instance.canRotate = true;
        InGamePermissionManager.Instance.canJump = true;
        InGamePermissionManager.Instance.canSprint = true;

        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
        }

        Destroy(GameObject.Find("PopupBackground"));
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.inAction = false;
        if (gamemanager.Instance.curentOpenPopup != null)
        {
            gamemanager.Instance.curentOpenPopup.SetActive(false);
            gamemanager.Instance.curentOpenPopup = null;
        }
#if UNITY_WEBGL
        gamemanager.Instance.uniClipboard.GetComponent<UniClipboard>().StopRecord();
#endif
        gamemanager.Instance.spiner.SetActive(true);
        gamemanager.Instance.miniMap.SetActive(true);

        PlayerFeaturesManager.Instance.TeleportToPosition(pos);
    }

    public void ShowPathToPlace(string placeName)
    {
        if (InGamePermissionManager.Instance.inZombieGame)
        {
            return;
        }
        ReferenceManager.Instance.playerMovments.ShowPathToLocation(placeName);
    }

    public void CloseMenu()
    {
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.MenuIsOpen = false;
        gamemanager.Instance.popupBillboard.GetComponent<AudioSource>().Play();
        CursorManager.InvisibleCursor();   
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.inAction = false;
        gamemanager.Instance.curentOpenPopup.SetActive(false);
        gamemanager.Instance.curentOpenPopup = null;
        Destroy(GameObject.Find("PopupBackground"));
#if UNITY_WEBGL
        gamemanager.Instance.uniClipboard.GetComponent<UniClipboard>().StopRecord();
#endif
        gamemanager.Instance.spiner.SetActive(true);
        gamemanager.Instance.qrImage.sprite = null;
        
        
        bool wasLobby = ZombieEvent.Instance && ZombieEvent.Instance.enteredLobby;
        if (wasLobby == true)
        {
            return;
        }

        gamemanager.Instance.miniMap.SetActive(true);
        
        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
        }
    }
}
