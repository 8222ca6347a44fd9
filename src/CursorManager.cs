/*
 * Static helpers that switch cursor visibility and lock state on desktop builds. They mirror each
 * change in the crosshair objects and in two other components' lock flags. Every setter returns at
 * once on mobile platforms.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public static void VisibleCursor()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            return;
        }

        Cursor.visible = true;
        ReferenceManager.Instance.crosshairObject.SetActive(false);
        // Showing the cursor hides both the crosshair and its placeholder, while InvisibleCursor
        // turns only the crosshair back on.
        ReferenceManager.Instance.crosshairPlaceHolderObject.SetActive(false);
    }

    public static void InvisibleCursor()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            return;
        }
        Cursor.visible = false;
        ReferenceManager.Instance.crosshairObject.SetActive(true);
    }

    public static bool IsUnLocked()
    {
        // Only CursorLockMode.None counts as unlocked, so Confined returns false.
        return Cursor.lockState == CursorLockMode.None;
    }

    public static void LockCursor()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            return;
        }
        Cursor.lockState = CursorLockMode.Locked;

        // Keeps the permission manager and the input component's flag in step with
        // Cursor.lockState.
        InGamePermissionManager.Instance.CursorIsLocked = true;
        gamemanager.Instance.starterAssetsInputs.cursorLocked = true;
    }

    public static void UnLockCursor()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            return;
        }

        Cursor.lockState = CursorLockMode.None;
        InGamePermissionManager.Instance.CursorIsLocked = false;
        gamemanager.Instance.starterAssetsInputs.cursorLocked = false;
    }
}
