/*
 * A popup that shows and frees the cursor when it starts. Opening the URL or closing hides and
 * locks the cursor again; closing does this through the "closePoup" animator bool instead of
 * deactivating the object.
 */
using UnityEngine;

public class CreateAvatar_Handler : MonoBehaviour
{
    public Animator creatavatarAnimator;
    void Start()
    {
        CursorManager.VisibleCursor();
        CursorManager.UnLockCursor();

        // Overwrites any Animator assigned in the inspector with the one on this object.
        creatavatarAnimator = gameObject.GetComponent<Animator>();
    }
    public void Go_ReadyplayerMe(string url)
    {
        Application.OpenURL(url);
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
        gameObject.SetActive(false);
    }
    public void close_popUp()
    {
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();

        creatavatarAnimator.SetBool("closePoup", true);
    }
}
