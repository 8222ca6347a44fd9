/*
 * Runs a first-time walkthrough as a step machine driven by tutorialCounter. ShowTutorials shows
 * the popup and animator state for the current step, and when that step is already satisfied it
 * advances and calls itself again. Update polls the camera, position, running, grounded and menu
 * state and calls back into ShowTutorials when a step's condition is met. Completion is saved in
 * PlayerPrefs under the nickname plus a fixed suffix. A saved completion or the skip flag hides
 * the tutorial UI, restores the HUD and deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Indices 0 to 7 are used, so the list needs at least eight entries; PopUps[0]'s parent is
    /// what the skip path hides.
    /// </summary>
    [SerializeField] private List<GameObject> PopUps = new List<GameObject>();
    [SerializeField] private Animator animator;

    [SerializeField] private TMP_Text UserNameText;
    [SerializeField] private GameObject MiniMap;
    [SerializeField] private GameObject TopLeftHUD;

    #region Basic controller tutorial

    public GameObject SkipButton;

    private Camera MainCamera;

    private GameObject MenuObject;

    /// <summary>
    /// Step 0 greets and waits, 1 needs a camera turn, 2 a move, 3 both running and being airborne,
    /// 4 and 5 opening and then closing the menu, 6 shows a popup, 7 needs the menu again, 8 shows
    /// the last popup and 9 saves completion.
    /// </summary>
    public int tutorialCounter;


    public bool Blinking;

    public bool lookAroundPassed;
    public bool MoveAroundPassed;
    public bool RunPassed;
    public bool JumpPassed;

    public bool TutorialCountinuing;

    public bool isTutorialEnd;

    public GameObject player;
    /// <summary>
    /// Horizontal start position recorded when step 2 is shown; MoveAroundChecking measures from
    /// it.
    /// </summary>
    private float playerMoveX;
    private float playerMoveZ;

    public GameObject[] MenuPlacesMask;

    #endregion

    #region Skip tutorial

    public static TutorialManager Instance;
    public bool skip;

    #endregion

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Always starts at step 0; if completion is already saved, Update ends the tutorial on the
    /// first frame that has a player.
    /// </summary>
    void Start()
    {
        Play_or_Not();
    }

    void Update()
    {
        if (ReferenceManager.Instance.playerMovments != null)
        {
            #region Skip tutorial

            // Hides the tutorial UI, brings the HUD back, unmasks the menu places, saves
            // completion and deactivates this object, so Update stops running.
            if (skip)
            {
                Blinking = false;
                SkipButton.SetActive(false);

                PopUps[0].transform.parent.gameObject.SetActive(false);
                TopLeftHUD.SetActive(true);

                if (MenuObject != null)
                {
                    for (int i = 0; i < MenuObject.GetComponent<GameMenu>().placesMask.Length; i++)
                    {
                        MenuObject.GetComponent<GameMenu>().placesMask[i].SetActive(false);
                    }
                }


                TutorialCountinuing = false;


                // For a nickname of "Player1" the key is "Player1TutorialPassed2"; a value of 1
                // marks the tutorial as done.
                PlayerPrefs.SetInt(gamemanager.Instance.player_nickname + "TutorialPassed2", 1);
                isTutorialEnd = true;
                gameObject.SetActive(false);
            }

            #endregion

            // GetInt returns 0 for a missing key, so a new nickname gets the tutorial. Once the
            // value is 1, the else branch calls SkipTutorial a single time (isTutorialEnd guards
            // it), and the skip is applied on the next frame.
            if (PlayerPrefs.GetInt(gamemanager.Instance.player_nickname + "TutorialPassed2") == 0)
            {
                if (InGamePermissionManager.Instance.MenuIsOpen)
                {
                    // The menu is looked up by its clone name each frame while it is open; steps
                    // 4, 5 and 7 index into its GameMenu.
                    MenuObject = GameObject.Find("Setting Menu(Clone)");
                }

                // The cursor is unlocked every frame while the tutorial runs. Each check acts only
                // on its own step, so calling all three each frame is harmless.
                if (TutorialCountinuing)
                {
                    CursorManager.UnLockCursor();
                    LookAroundChecking();
                    MoveAroundChecking();
                    Runing_JumpingChecking();
                    #region Enter to the Menu


                    if (InGamePermissionManager.Instance.MenuIsOpen)
                    {
                        // The step 4 branch of ShowTutorials advances to 5 before its first yield,
                        // so this fires only once even though Update runs every frame.
                        if (tutorialCounter == 4)
                        {
                            StartCoroutine(ShowTutorials());
                        }

                        // While the menu stays open at step 5, this repeats each frame: popup 5
                        // stays shown and only place 4 accepts clicks.
                        if (tutorialCounter == 5)
                        {
                            PopUps[5].SetActive(true);
                            for (int i = 0; i < MenuObject.GetComponent<GameMenu>().places.Length; i++)
                            {
                                if (i != 4)
                                {
                                    MenuObject.GetComponent<GameMenu>().places[i].GetComponent<Image>()
                                        .raycastTarget = false;
                                }
                            }

                            animator.SetBool("p8", true);
                        }

                        // Only teleport button 6 stays interactable. The loop is bounded by
                        // places.Length, so teleportButtons needs at least as many entries.
                        if (tutorialCounter == 7)
                        {
                            for (int i = 0; i < MenuObject.GetComponent<GameMenu>().places.Length; i++)
                            {
                                if (i != 6)
                                {
                                    MenuObject.GetComponent<GameMenu>().teleportButtons[i].GetComponent<Button>()
                                        .interactable = false;
                                }
                            }

                            StartCoroutine(ShowTutorials());
                        }
                    }
                    else
                    {
                        // Closing the menu at step 5 lets ShowTutorials advance to step 6.
                        if (tutorialCounter == 5)
                        {
                            StartCoroutine(ShowTutorials());
                        }
                    }

                    #endregion

                    if (!TutorialCountinuing && InGamePermissionManager.Instance.MenuIsOpen)
                    {
                        for (int i = 0; i < MenuObject.GetComponent<GameMenu>().places.Length; i++)
                        {
                            MenuObject.GetComponent<GameMenu>().places[i].GetComponent<Image>().raycastTarget = true;
                            MenuObject.GetComponent<GameMenu>().teleportButtons[i].GetComponent<Button>().interactable =
                                true;
                        }
                    }
                }
            }
            else if (!isTutorialEnd)
            {
                SkipTutorial();
            }
        }
    }

    /// <summary>
    /// Hides the HUD and minimap, marks the cursor unlocked, caches the main camera and starts at
    /// step 0.
    /// </summary>
    public void Play_or_Not()
    {
        TutorialCountinuing = true;
        TopLeftHUD.SetActive(false);
        MiniMap.SetActive(false);
        InGamePermissionManager.Instance.CursorIsLocked = false;
        MainCamera = Camera.main;

        tutorialCounter = 0;
        StartCoroutine(ShowTutorials());
    }

    public void LookAroundChecking()
    {
        if (tutorialCounter == 1)
        {
            // rotation.y is a quaternion component, not degrees; for a pure yaw, |y| above 0.2
            // means a turn of more than about 23 degrees from forward.
            if (MainCamera.transform.rotation.y > 0.2f || MainCamera.transform.rotation.y < -0.2f)
            {
                lookAroundPassed = true;
                StartCoroutine(ShowTutorials());
            }
        }
    }

    public void MoveAroundChecking()
    {
        if (tutorialCounter == 2)
        {
            // Each axis is checked on its own, so moving 2.1 units along x passes. A diagonal move
            // of 1.5 on both x and z does not pass, although it covers about 2.12 units.
            if (player.transform.position.x > playerMoveX + 2 || player.transform.position.x < playerMoveX - 2 ||
                player.transform.position.z > playerMoveZ + 2 || player.transform.position.z < playerMoveZ - 2)
            {
                MoveAroundPassed = true;
                StartCoroutine(ShowTutorials());
            }
        }
    }

    /// <summary>
    /// Running and airborne are tested with else-if, so one frame can set only one of them; both
    /// flags can be earned in any order at step 3. This method then advances the counter itself and
    /// shows step 4.
    /// </summary>
    public void Runing_JumpingChecking()
    {
        if (InGamePermissionManager.Instance.isRunning)
        {
            if (tutorialCounter == 3)
            {
                RunPassed = true;
            }
        }
        else if (!InGamePermissionManager.Instance.Grounded)
        {
            if (tutorialCounter == 3)
            {
                JumpPassed = true;
            }
        }

        if (RunPassed && JumpPassed)
        {
            if (tutorialCounter == 3)
            {
                tutorialCounter++;
                StartCoroutine(ShowTutorials());
            }
        }
    }

    /// <summary>
    /// Returns at once if this object is inactive in the hierarchy, so calls made while it is
    /// hidden do nothing.
    /// </summary>
    public IEnumerator ShowTutorials()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            yield break;
        }

        // Step 0 is the only step that advances on a timer alone: four seconds, then step 1.
        if (tutorialCounter == 0)
        {
            CursorManager.VisibleCursor();
            UserNameText.text = gamemanager.Instance.player_nickname;
            PopUps[0].SetActive(true);
            animator.SetBool("p1", true);

            yield return new WaitForSeconds(4);
            tutorialCounter++;
            StartCoroutine(ShowTutorials());
        }
        else if (tutorialCounter == 1)
        {
            CursorManager.VisibleCursor();
            if (!lookAroundPassed)
            {
                animator.SetBool("p1", false);
                PopUps[0].SetActive(false);
                PopUps[1].SetActive(true);
                animator.SetBool("p2", true);
            }
            else
            {
                tutorialCounter++;
                StartCoroutine(ShowTutorials());
            }
        }
        else if (tutorialCounter == 2)
        {
            InGamePermissionManager.Instance.canMove = true;
            CursorManager.VisibleCursor();
            if (!MoveAroundPassed)
            {
                player = ReferenceManager.Instance.playerMovments.gameObject;
                playerMoveX = player.transform.position.x;
                playerMoveZ = player.transform.position.z;

                animator.SetBool("p2", false);
                animator.SetBool("p3", true);
                PopUps[1].SetActive(false);
                PopUps[2].SetActive(true);
            }
            else
            {
                tutorialCounter++;
                StartCoroutine(ShowTutorials());
            }
        }
        else if (tutorialCounter == 3)
        {
            InGamePermissionManager.Instance.canSprint = true;
            CursorManager.VisibleCursor();
            if (!RunPassed || !JumpPassed)
            {
                animator.SetBool("p3", false);
                PopUps[2].SetActive(false);
                PopUps[3].SetActive(true);
                animator.SetBool("p5", true);
            }
            else
            {
                tutorialCounter++;
                StartCoroutine(ShowTutorials());
            }
        }
        else if (tutorialCounter == 4)
        {
            CursorManager.VisibleCursor();
            if (!InGamePermissionManager.Instance.MenuIsOpen)
            {
                TopLeftHUD.SetActive(true);
                MiniMap.SetActive(true);
                animator.SetBool("p5", false);
                PopUps[3].SetActive(false);
                PopUps[4].SetActive(true);
                animator.SetBool("p4", true);
            }

            // Both menu tests are evaluated, so opening the menu on the same frame skips the
            // prompt. The menu places other than 4 are masked and the step moves to 5 without a
            // yield.
            if (InGamePermissionManager.Instance.MenuIsOpen)
            {
                for (int i = 0; i < MenuObject.GetComponent<GameMenu>().placesMask.Length; i++)
                {
                    if (i != 4)
                    {
                        MenuObject.GetComponent<GameMenu>().placesMask[i].SetActive(true);
                    }
                }

                animator.SetBool("p4", false);
                PopUps[4].SetActive(false);

                // Swaps the sibling indices of this object and the menu, which swaps their UI draw
                // order when both share a parent.
                var transform4 = this.transform;
                var transform5 = MenuObject.transform;

                var sibling = transform4.GetSiblingIndex();
                var sibling1 = transform5.GetSiblingIndex();


                transform4.SetSiblingIndex(sibling1);
                transform5.SetSiblingIndex(sibling);

                Blinking = true;
                tutorialCounter++;
            }
        }
        else if (tutorialCounter == 5)
        {
            CursorManager.VisibleCursor();
            // Advances only once the menu is closed, then hides popup 5 after a one-second delay.
            if (!InGamePermissionManager.Instance.MenuIsOpen)
            {
                tutorialCounter++;
                animator.SetBool("p8", false);
                yield return new WaitForSeconds(1);
                PopUps[5].SetActive(false);
            }
        }
        else if (tutorialCounter == 6)
        {
            // Shows popup 6 and moves to step 7 without waiting; Update then waits for the menu to
            // be opened again.
            CursorManager.VisibleCursor();
            PopUps[6].SetActive(true);
            animator.SetBool("p6", true);
            Blinking = true;

            tutorialCounter++;
        }
        else if (tutorialCounter == 7)
        {
            CursorManager.VisibleCursor();
            if (InGamePermissionManager.Instance.MenuIsOpen)
            {
                for (int i = 0; i < MenuObject.GetComponent<GameMenu>().placesMask.Length; i++)
                {
                    if (i != 6)
                    {
                        MenuObject.GetComponent<GameMenu>().placesMask[i].SetActive(true);
                    }
                }


                animator.SetBool("p6", false);

                Blinking = true;

                tutorialCounter++;

                yield return new WaitForSeconds(1);
                PopUps[6].SetActive(false);
            }
        }
        else if (tutorialCounter == 8)
        {
            // Shows the final popup, hides the skip button and goes straight on to step 9.
            CursorManager.VisibleCursor();
            PopUps[7].SetActive(true);
            animator.SetBool("p7", true);
            SkipButton.SetActive(false);
            tutorialCounter++;
            StartCoroutine(ShowTutorials());
        }
        else if (tutorialCounter == 9)
        {
            CursorManager.InvisibleCursor();
            // Completion is saved and the cursor hidden right away; TutorialCountinuing stays true
            // for five more seconds, so Update's checks keep running until then.
            PlayerPrefs.SetInt(gamemanager.Instance.player_nickname + "TutorialPassed2", 1);
            isTutorialEnd = true;
            yield return new WaitForSeconds(5);
            TutorialCountinuing = false;
            animator.SetBool("p7", false);
        }
    }

    /// <summary>
    /// Only sets the flag and shows the minimap; Update applies the rest on the next frame that has
    /// a player.
    /// </summary>
    public void SkipTutorial()
    {
        skip = true;
        MiniMap.SetActive(true);
    }
}
