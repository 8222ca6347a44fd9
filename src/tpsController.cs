/*
 * Closes the open popup: it plays the billboard sound, locks and hides the cursor, clears the
 * in-action flag, deactivates and forgets the current popup, and removes the popup background.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class tpsController : MonoBehaviour
{
    public void hidePopup()
    {
        gamemanager.Instance.popupBillboard.GetComponent<AudioSource>().Play();
        CursorManager.LockCursor();
        CursorManager.InvisibleCursor();
        InGamePermissionManager.Instance.inAction = false;
        gamemanager.Instance.curentOpenPopup.SetActive(false);
        // Clearing this reference also stops setCurrentSetting's per-step updates, since they
        // check for an open popup.
        gamemanager.Instance.curentOpenPopup = null;
        Destroy(GameObject.Find("PopupBackground"));
        gamemanager.Instance.clicked = false;
        // Mobile builds hide their touch UI while a popup is open, so it is shown again here.
        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);

        }
    }
}
