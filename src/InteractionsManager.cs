/*
 * Handles the local player's pointing and clicking at objects in the world. Each frame Update lets
 * the L key toggle kick mode and calls HandleInteractions. HandleInteractions stores a click in
 * gamemanager.Instance.clicked. Every 0.25 s it casts a ray from the screen centre and runs one
 * handler for each component type found on the hit collider. The handlers share the prompt, the
 * crosshair sprite and the popups owned by gamemanager. Depending on the target, a handler opens
 * billboard or NFTdetails popups, seats the player at an arcade console, sends a jackpot request,
 * zooms a board, starts land editing, opens an NtfInteract image, fires a builder click event or
 * prepares a kick confirmation. Buying goods and kicking a player go through authenticated web
 * request coroutines, and InGamePermissionManager.inAction keeps a second popup from opening over
 * the first.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class InteractionsManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
    /// it is destroyed.
    /// </summary>
    public static InteractionsManager Instance;

    /// <summary>
    /// Billboard that ShowBillBoard opens and BuyGoods reads the goods id from. It is set by the
    /// billboard handler, then cleared by ShowBillBoard after the popup opens, and again when a
    /// pass hits nothing.
    /// </summary>
    public billBoardDetail lastBillDetail;
    public NFTdetails lastNftDetails;
    public ArcadeConsole lastArcadeConsole;
    /// <summary>
    /// Player chosen as the kick candidate. It stays set across raycast passes until a click opens
    /// the confirmation window or a pass finds no relevant target.
    /// </summary>
    public StarterAssets.PlayerMovments LastPlayerMovments;
    private SceneContent _sceneContent;
    public JakpotCode lastJakpotCode;
    public NtfInteract lastNtfInteract;
    public LayerMask targetLayerInteracitble;
    private int targetLayerMaskInteracitble;
    /// <summary>
    /// Collects Time.deltaTime between raycasts. A raycast runs once the total reaches 0.25 s, and
    /// the total then restarts at zero.
    /// </summary>
    private float rayTimer = 0;
    /// <summary>
    /// Copied from the candidate when the confirmation window opens and read later by
    /// KickUserFromServerIE. It keeps its value after the request.
    /// </summary>
    private string lastUserToKickId;
    /// <summary>
    /// Filled lazily on the first HandleInteractions call that gets past the permission check.
    /// </summary>
    private GameConfig _gameConfig;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Start()
    {
        // Destroy removes the component only after the current frame, so the two lines below still
        // run once on a server.
        if (GameConfig.Get().IsServer())
        {
            Destroy(this);
        }

        _sceneContent = SceneContent.Get();
        targetLayerMaskInteracitble = 1 << targetLayerInteracitble;
    }
    private void Update()
    {
        // The toggle is ignored while chatting, so typing L into chat does not flip kick mode.
        if (Input.GetKeyDown(KeyCode.L) && !InGamePermissionManager.Instance.Chatting)
        {
            InGamePermissionManager.Instance.allowKick = !InGamePermissionManager.Instance.allowKick;
        }

        HandleInteractions();
    }

    public void HandleInteractions()
    {
        // Leaving here skips the whole pass, including the reset of gamemanager.Instance.clicked
        // at the end.
        if (!InGamePermissionManager.Instance.CanInteract() || ReferenceManager.Instance.playerMovments == null)
        {
            return;
        }

        if (_gameConfig == null)
            _gameConfig = GameConfig.Get();

        // On desktop a click is the frame the left mouse button goes down. On mobile it is the
        // Action input flag. Either way the click is stored in gamemanager.Instance.clicked for
        // the handlers below.
        if ((Input.GetMouseButtonDown(0) && !_gameConfig.IsMobilePlatform()) ||
            (_gameConfig.IsMobilePlatform() &&
             ReferenceManager.Instance.playerMovments._input.Action))
        {
            // Clearing the mobile Action flag makes one tap count as one click, instead of staying
            // true on later frames.
            ReferenceManager.Instance.playerMovments._input.Action = false;     
            gamemanager.Instance.clicked = true;
        }

        rayTimer += Time.deltaTime;
        // This early return skips the final reset, so a click stays stored until the next raycast.
        // At 60 fps about 15 frames pass between raycasts, and a click in any of them is handled
        // by the next pass.
        if (rayTimer < 0.25f)
        {
            return;
        }
        rayTimer = 0;
        // Rays go through the screen centre, where the crosshair sits. Camera.main must exist.
        Vector2 screenCenterPoint = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Ray ray = Camera.main.ScreenPointToRay(screenCenterPoint);

        int layerMask = -2145910655;

        // Hits are limited to 80 world units along the ray and to the layers in layerMask. With no
        // hit, the else branch at the end clears the prompt and the remembered targets.
        if (Physics.Raycast(ray, out RaycastHit hit, 80, layerMask))
        {
            // PlayerMovments and LandCode are read from the collider's parent, and every other
            // component from the collider itself. Several handlers below can match one hit and
            // they run in order, so a later handler can overwrite the prompt and crosshair set by
            // an earlier one.
            billBoardDetail _billDetail = hit.collider.GetComponent<billBoardDetail>();
            NFTdetails _nftDetails = hit.collider.GetComponent<NFTdetails>();
            StarterAssets.PlayerMovments _PlayerMovments = null;
            if (hit.collider.transform.parent != null)
            {
                _PlayerMovments = hit.collider.transform.parent.GetComponent<StarterAssets.PlayerMovments>();
            }
            ArcadeConsole _ArcadeConsole = hit.collider.GetComponent<ArcadeConsole>();
            PublicBoardGameCenter _PublicBoardGameCenter = hit.collider.GetComponent<PublicBoardGameCenter>();
            JakpotCode _jakpotCode = hit.collider.GetComponent<JakpotCode>();
            LandCode landCode = null;
            if (hit.collider.transform.parent != null)
            {
                landCode = hit.collider.transform.parent.GetComponent<LandCode>();
            }

            NtfInteract ntfInteract = hit.collider.GetComponent<NtfInteract>();

            BuilderCreatedModel builderCreatedModel = hit.collider.GetComponent<BuilderCreatedModel>();

            // The prompt shows only for billboards with a non-empty title. A click opens the popup
            // through ShowBillBoard, which also clears the click.
            if (_billDetail != null)
            {
                lastBillDetail = _billDetail;
                if (!string.IsNullOrEmpty(_billDetail.title))
                {
                    gamemanager.Instance.placeholder.SetActive(true);
                    gamemanager.Instance.placeholderTitle.text = _billDetail.title;
                    gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                    if (gamemanager.Instance.clicked)
                    {
                        ShowBillBoard();
                    }
                }
                else
                {
                    gamemanager.Instance.placeholder.SetActive(false);
                    gamemanager.Instance.placeholderTitle.text = "";
                    gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                }
                
            }

            // Sets only the pointer cursor and leaves the prompt text as it was. A click opens the
            // popup via ShowNftDetails.
            if (_nftDetails != null)
            {
                lastNftDetails = _nftDetails;
                gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                if (gamemanager.Instance.clicked)
                {
                    ShowNftDetails();
                }
            }

            if (_ArcadeConsole != null)
            {
                if (ReferenceManager.Instance.playerMovments == null)
                {
                    return;
                }
                // Distance is measured between the player's position and the console's position,
                // not the hit point. Beyond 2 units the prompt is hidden.
                if (Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position,
                        _ArcadeConsole.transform.position) <= 2f)
                {
                    lastArcadeConsole = _ArcadeConsole;
                    if (!lastArcadeConsole.isOccupide)
                    {
                        gamemanager.Instance.placeholder.SetActive(true);
                        gamemanager.Instance.placeholderTitle.text = "Play " + lastArcadeConsole.gameName;
                        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                        if (gamemanager.Instance.clicked)
                        {
                            lastArcadeConsole.SitOnConsole();
                            // Clearing the click after an action stops later handlers in this same
                            // pass from acting on that click too.
                            gamemanager.Instance.clicked = false;
                        }
                    }
                    else
                    {
                        gamemanager.Instance.placeholder.SetActive(false);
                        gamemanager.Instance.placeholderTitle.text = "";
                        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                    }
                }
                else
                {
                    gamemanager.Instance.placeholder.SetActive(false);
                    gamemanager.Instance.placeholderTitle.text = "";
                    gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                }
            }

            if (_jakpotCode != null)
            {
                // Returning here skips every remaining handler and the final click reset for this
                // pass. That happens whenever the scene's access points contain the jackpotOff
                // entry.
                if (ReferenceManager.Instance.playerMovments == null ||
                    SceneContent.Get().accessPoints.Contains("jackpotOff"))
                {
                    return;
                }
                if (Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position,
                        _jakpotCode.transform.position) <= 2f)
                {
                    lastJakpotCode = _jakpotCode;
                    if (!lastJakpotCode.isOccupide)
                    {
                        // During a mini game the prompt is hidden and clicks on the jackpot are
                        // not acted on.
                        if (InGamePermissionManager.Instance.playingMiniGame)
                        {
                            gamemanager.Instance.placeholder.SetActive(false);
                            gamemanager.Instance.placeholderTitle.text = "";
                            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                        }
                        else
                        {
                            if (gamemanager.Instance.clicked)
                            {
                                // The click triggers the jackpot's own request and hides the
                                // prompt at once. Otherwise the prompt below shows the play label.
                                _jakpotCode.SendRequestApiToPlayJackpotOnServer();
                                gamemanager.Instance.clicked = false;
                                gamemanager.Instance.placeholder.SetActive(false);
                                gamemanager.Instance.placeholderTitle.text = "";
                                gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                            }
                            else
                            {
                                gamemanager.Instance.placeholder.SetActive(true);
                                // The label is one of two fixed strings, chosen only by
                                // isBigJakpot.
                                string title = "Play " + (_jakpotCode.isBigJakpot
                                               ? "Spider King(50 $BABA)"
                                               : "Hot Fire(25 $BABA)");
                                gamemanager.Instance.placeholderTitle.text = title;
                                gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                            }
                        }
                    }
                    else
                    {
                        gamemanager.Instance.placeholder.SetActive(false);
                        gamemanager.Instance.placeholderTitle.text = "";
                        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                    }
                }
                else
                {
                    gamemanager.Instance.placeholder.SetActive(false);
                    gamemanager.Instance.placeholderTitle.text = "";
                    gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                }
            }

            if (_PublicBoardGameCenter != null)
            {
                // A click while the board is already zoomed does nothing, and the click is left
                // for the handlers below.
                if (gamemanager.Instance.clicked)
                {
                    if (!_PublicBoardGameCenter.zoomedOnMe)
                    {
                        _PublicBoardGameCenter.DoZoom();
                        gamemanager.Instance.clicked = false;
                        gamemanager.Instance.placeholder.SetActive(false);
                        gamemanager.Instance.placeholderTitle.text = "";
                        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                    }
                }
                else
                {
                    gamemanager.Instance.placeholder.SetActive(true);
                    gamemanager.Instance.placeholderTitle.text = "Zoom";
                    gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                }
            }

            // True only when the hit has no LandCode on its parent while the player is inside some
            // land.
            bool showEnterLand =
                landCode == null &&
                ReferenceManager.Instance.mainPlayerEnteredLand != null;

            // When the target is not the player's own land, EnterLand still lets Ctrl plus left
            // mouse start editing the land the player stands in.
            if (landCode == null || !landCode.isMyLand)
            {
                EnterLand();
            }

            bool landHandled = false;
            // Own land, or any land when the scene's isEngineer flag is set, can be edited, unless
            // building is already in progress. Setting landHandled here keeps the NtfInteract and
            // builder handlers below from running.
            if (landCode != null && !InGamePermissionManager.Instance.IsBuildingOnLand)
            {
                var isEngineerEnabled = _sceneContent.isEngineer;
                if (landCode.isMyLand || isEngineerEnabled)
                {
                    landHandled = true;
                    // Editing needs the player within 4 units of the hit point on the land.
                    bool distance =
                        Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position,
                            hit.point) <= 4f;
                    if (distance)
                    {
                        // Desktop checks that Left Ctrl and the left mouse button are both held,
                        // not just pressed, so holding them starts editing on the next raycast.
                        // Mobile uses the stored click.
                        bool mouseClickWithKey = Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButton(0);
                        bool click = false;
                        if (GameConfig.Get().IsMobilePlatform())
                        {
                            if(gamemanager.Instance.clicked)
                                click = true;
                        }
                        else if (mouseClickWithKey)
                        {
                            click = true;
                        }
                        if (click)
                        {
                            gamemanager.Instance.clicked = false;
                            gamemanager.Instance.placeholder.SetActive(false);
                            gamemanager.Instance.placeholderTitle.text = "";
                            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                            // StartEditingLand takes over. landCode is then cleared so the
                            // fallback check at the end treats this land as not hit.
                            HomeBuilder.Instance.StartEditingLand(landCode);
                            landCode = null;
                        }
                        else if (!showEnterLand)
                        {
                            gamemanager.Instance.placeholder.SetActive(true);
                            // The prompt names the land by its GameObject name. Desktop replaces
                            // it with a key hint.
                            string txt = "Design : " + landCode.gameObject.name + "";
                            if (!GameConfig.Get().IsMobilePlatform())
                            {
                                txt = "Hold Left Click + Left Ctrl"
                                                                          + System.Environment.NewLine
                                                                          + "To design " +
                                                                          (landCode.gameObject.name + "");
                            }

                            gamemanager.Instance.placeholderTitle.text = txt;
                            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                        }
                    }
                    else
                    {
                        gamemanager.Instance.placeholder.SetActive(false);
                        gamemanager.Instance.placeholderTitle.text = "";
                        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                    }
                }
            }

            // Runs only when no land took this hit and building is not in progress. It uses the
            // same click rule as land editing.
            if (!landHandled && ntfInteract != null && !InGamePermissionManager.Instance.IsBuildingOnLand)
            {
                float distance =
                    Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position,
                        hit.point);

                bool mouseClickWithKey = Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButton(0);
                bool click = false;
                if (GameConfig.Get().IsMobilePlatform())
                {
                    if (gamemanager.Instance.clicked)
                        click = true;
                }
                else if (mouseClickWithKey)
                {
                    click = true;
                }
                
                // NtfInteract targets respond within 30 units of the hit point. Past that the
                // prompt is hidden, and lastNtfInteract keeps its earlier value.
                if (distance <= 30f)
                {
                    lastNtfInteract = ntfInteract;
                    if (click)
                    {
                        gamemanager.Instance.clicked = false;
                        gamemanager.Instance.placeholder.SetActive(false);
                        gamemanager.Instance.placeholderTitle.text = "";
                        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                        // The popup opens only if ParentHasInteraction returns true, but the click
                        // is consumed either way.
                        if (lastNtfInteract.ParentHasInteraction())
                        {
                            NftManager.Instance.OpenNftImagePupUp(lastNtfInteract);
                        }

                        // Clearing landCode lets the fallback check at the end ignore a non-owned
                        // land behind this target.
                        landCode = null;
                    }
                    else
                    {
                        if (lastNtfInteract.ParentHasInteraction())
                        {
                            gamemanager.Instance.placeholder.SetActive(true);
                            string txt = "Explore";
                            if (!GameConfig.Get().IsMobilePlatform())
                            {
                                txt = "Left Click + Left Ctrl"
                                                             + System.Environment.NewLine
                                                             + "To Explore ";
                            }

                            gamemanager.Instance.placeholderTitle.text = txt;
                            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                        }
                        else
                        {
                            gamemanager.Instance.placeholder.SetActive(false);
                            gamemanager.Instance.placeholderTitle.text = "";
                            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                        }
                    }
                }
                else
                {
                    gamemanager.Instance.placeholder.SetActive(false);
                    gamemanager.Instance.placeholderTitle.text = "";
                    gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                }
            }
            else if (!landHandled && builderCreatedModel != null && !InGamePermissionManager.Instance.IsBuildingOnLand)
            {
                float distance =
                    Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position,
                        hit.point);

                // Picks the first ClickInputComponentCode with isOn set, in GetComponents order.
                // If none is on, the model is inactive and the else branch hides the prompt.
                var componentCollider= builderCreatedModel.GetComponents<ClickInputComponentCode>().ToList().Find(x=>x.isOn);

                bool active = false;
                if (componentCollider != null)
                {
                    // distanceNeed picks a reach: 1 is 2 units, 2 is 4, 3 is 6, 4 is 10, 5 is 15,
                    // 6 is 20 and 7 is 50. Any other value keeps -1. For example, distanceNeed 4
                    // with the player 8 units from the hit point gives 8 ≤ 10, so the model is
                    // active.
                    int distanceNeed = componentCollider.distanceNeed;
                    float distanceIntieger = -1;
                    if (distanceNeed == 1)
                    {
                        distanceIntieger = 2f;
                    }
                    else if (distanceNeed == 2)
                    {
                        distanceIntieger = 4f;
                    }
                    else if (distanceNeed == 3)
                    {
                        distanceIntieger = 6f;
                    }
                    else if (distanceNeed == 4)
                    {
                        distanceIntieger = 10f;
                    }
                    else if (distanceNeed == 5)
                    {
                        distanceIntieger = 15f;
                    }
                    else if (distanceNeed == 6)
                    {
                        distanceIntieger = 20f;
                    }
                    else if (distanceNeed == 7)
                    {
                        distanceIntieger = 50f;
                    }


                    // -1 means no reach limit, so such a model is active at any distance the
                    // raycast reaches.
                    active = distanceIntieger == -1 || distance <= distanceIntieger;
                }

                if (active && componentCollider != null)
                {
                    if (gamemanager.Instance.clicked)
                    {
                        componentCollider.SendOnClickEvent();
                        gamemanager.Instance.clicked = false;
                    }
                    else
                    {
                        // The description prompt shows only when descriptionName is set, but the
                        // pointer cursor is set in both cases.
                        if (!string.IsNullOrEmpty(componentCollider.descriptionName))
                        {
                            gamemanager.Instance.placeholder.SetActive(true);
                            gamemanager.Instance.placeholderTitle.text = componentCollider.descriptionName;
                        }
                        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.pointerCursor;
                    }
                }
                else
                {
                    // Clearing the model reference lets the fallback check at the end treat this
                    // hit as having no target.
                    builderCreatedModel = null;
                    gamemanager.Instance.placeholder.SetActive(false);
                    gamemanager.Instance.placeholderTitle.text = "";
                    gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                }
            }

            if (_sceneContent.Security)
            {
                // A candidate is taken only when the scene has Security on and kick mode is on. No
                // candidate may already be held and the confirmation window must be closed. The
                // check below excludes the local player.
                if (InGamePermissionManager.Instance.allowKick)
                {
                    if (_PlayerMovments != null && LastPlayerMovments == null &&
                        !gamemanager.Instance.UserFinalKickWindow.activeInHierarchy)
                    {
                        if (_PlayerMovments.gameObject !=
                            ReferenceManager.Instance.playerMovments.gameObject)
                        {
                            LastPlayerMovments = _PlayerMovments;
                            gamemanager.Instance.userProfileHolder.SetActive(true);
                        }
                    }
                }
            }

            // Runs whether or not kick mode is still on: a click while a candidate is held opens
            // the confirmation window. The cursor is freed so its buttons can be used, and the
            // held candidate is dropped.
            if (LastPlayerMovments != null && gamemanager.Instance.clicked)
            {
                gamemanager.Instance.clicked = false;
                CursorManager.VisibleCursor();
                CursorManager.UnLockCursor();
                gamemanager.Instance.userProfileHolder.SetActive(false);
                gamemanager.Instance.UserFinalKickWindow.SetActive(true);

                lastUserToKickId = LastPlayerMovments.userId;
                gamemanager.Instance.UserFinalKickText.text = "Kick Player " + LastPlayerMovments.playerName + " from server ?";
                LastPlayerMovments = null;
            }

            // Fallback for a hit on nothing this file handles. It clears the click, the prompt and
            // the profile holder, makes the crosshair visible, and forgets the remembered targets.
            if (landCode == null && _billDetail == null && _nftDetails == null && _PlayerMovments == null &&
                _ArcadeConsole == null & _PublicBoardGameCenter == null && _jakpotCode == null &&
                lastNtfInteract == null && builderCreatedModel == null)
            {
                gamemanager.Instance.clicked = false;
                gamemanager.Instance.placeholder.SetActive(false);
                gamemanager.Instance.placeholderTitle.text = "";
                gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
                gamemanager.Instance.userProfileHolder.SetActive(false);
                gamemanager.Instance.CrossHair.gameObject.SetActive(true);

                LastPlayerMovments = null;
                lastNftDetails = null;
                lastBillDetail = null;
                lastArcadeConsole = null;
            }
        }
        else
        {
            // With no hit, EnterLand still lets Ctrl plus left mouse edit the land the player is
            // standing in.
            EnterLand();
            gamemanager.Instance.clicked = false;
            gamemanager.Instance.placeholder.SetActive(false);
            gamemanager.Instance.placeholderTitle.text = "";
            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
            gamemanager.Instance.userProfileHolder.SetActive(false);

            LastPlayerMovments = null;
            lastNftDetails = null;
            lastBillDetail = null;
            lastNtfInteract = null;
        }

        // Reached only after a raycast pass, so each stored click is handled by at most one pass.
        gamemanager.Instance.clicked = false;
    }

    /// <summary>
    /// Ctrl plus left mouse held starts editing the land recorded as the one the player entered. It
    /// only works when that land is the player's own and no building is in progress.
    /// </summary>
    public void EnterLand()
    {
        bool mouseClickWithKey = Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButton(0);
        if (Input.GetMouseButton(0) && mouseClickWithKey)
        {
            if (!InGamePermissionManager.Instance.IsBuildingOnLand)
            {
                if (ReferenceManager.Instance.mainPlayerEnteredLand != null && ReferenceManager.Instance.mainPlayerEnteredLand.isMyLand)
                {
                    HomeBuilder.Instance.StartEditingLand(ReferenceManager.Instance.mainPlayerEnteredLand);
                }
            }
        }
    }

    /// <summary>
    /// Hides the prompt and restores the normal crosshair without touching the click or the
    /// remembered targets.
    /// </summary>
    public void ForceDisablePointUi()
    {
        gamemanager.Instance.placeholder.SetActive(false);
        gamemanager.Instance.placeholderTitle.text = "";
        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
    }

    /// <summary>
    /// The cursor is hidden and locked as soon as the coroutine starts, without waiting for the
    /// request to finish.
    /// </summary>
    public void KickUserFromServer()
    {
        StartCoroutine(KickUserFromServerIE());
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
    }
    
    /// <summary>
    /// Sends a GET to the endpoint's index.aspx with the blockPlayer action and the id saved when
    /// the confirmation window opened. It authenticates with the player's access key as a bearer
    /// token.
    /// </summary>
    IEnumerator KickUserFromServerIE()
    {
        string getRequestUrl = GameConfig.Get().endPointBaseURL + "index.aspx";
        getRequestUrl += "?action=blockPlayer&playerid=" + lastUserToKickId;
        using (UnityWebRequest webRequest = UnityWebRequest.Get(getRequestUrl))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    break;
                case UnityWebRequest.Result.Success:
                    string result = webRequest.downloadHandler.text;
                    break;
            }
        }
    }
    /// <summary>
    /// Needs a remembered billboard, no other action in progress, and interaction allowed.
    /// Otherwise it returns without consuming the click.
    /// </summary>
    private void ShowBillBoard()
    {

        if (lastBillDetail == null || InGamePermissionManager.Instance.inAction || !InGamePermissionManager.Instance.CanInteract())
            return;

        gamemanager.Instance.clicked = false;

        // Setting inAction makes later ShowBillBoard and ShowNftDetails calls return early while
        // this popup is open.
        InGamePermissionManager.Instance.inAction = true;
        // The image download runs alongside the rest of this method. Its spinner stays visible
        // until the texture arrives.
        StartCoroutine(DownloadQR(lastBillDetail.assetID));
        
        int billBoardPrice = 0;
        int.TryParse(lastBillDetail.price, out billBoardPrice);
        gamemanager.Instance.bill_buyResultText.gameObject.SetActive(false);
        gamemanager.Instance.bill_title.text = lastBillDetail.title;

        gamemanager.Instance.bill_price.text = "Price : " + lastBillDetail.price;
        gamemanager.Instance.bill_desc.text = "Description : " + lastBillDetail.description;

        gamemanager.Instance.curentOpenPopup = gamemanager.Instance.popupBillboard;
        gamemanager.Instance.popupBillboard.SetActive(true);
        gamemanager.Instance.popupBillboard.GetComponent<AudioSource>().Play();
        // Scale starts at zero before the popup opens. Reparenting with worldPositionStays false
        // keeps the local transform values relative to the canvas.
        gamemanager.Instance.popupBillboard.transform.localScale = Vector3.zero;
        gamemanager.Instance.popupBillboard.transform.SetParent(gamemanager.Instance.m_canvas.transform, false);
        gamemanager.Instance.popupBillboard.GetComponent<Ricimi.Popup>().Open(null);
        CursorManager.VisibleCursor();
        CursorManager.UnLockCursor();
        gamemanager.Instance.placeholder.SetActive(false);
        gamemanager.Instance.placeholderTitle.text = "";

        // Clearing the reference makes a later ShowBillBoard call return early until the billboard
        // handler sets it again.
        lastBillDetail = null;
    }

    /// <summary>
    /// True while a purchase request is running. BuyCurrentGoods checks it so only one purchase
    /// runs at a time.
    /// </summary>
    private bool buying = false;

    public void BuyCurrentGoods()
    {
        if (buying)
        {
            return;
        }
        // StartCoroutine runs BuyGoods up to its first yield right away, so buying is already true
        // when this call returns. A second call in the same frame is refused.
        StartCoroutine(BuyGoods());
    }

    IEnumerator BuyGoods()
    {
        // The cursor stays locked while the request is in flight and is unlocked after the
        // response.
        CursorManager.LockCursor();
        buying = true;
        gamemanager.Instance.bill_buyResultText.gameObject.SetActive(false);
        string getRequestUrl = GameConfig.Get().endPointBaseURL + "index.aspx";
        getRequestUrl += "?action=buyGoods&goodsid=" + lastBillDetail.goods;
        string result = "";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(getRequestUrl))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    break;
                case UnityWebRequest.Result.Success:
                    result = webRequest.downloadHandler.text;
                    gamemanager.Instance.bill_buyResultText.gameObject.SetActive(true);
                    // The response body is checked by substring, not parsed. Any body containing
                    // success counts as a completed purchase.
                    if (result.Contains("success"))
                    {
                        gamemanager.Instance.bill_buyResultText.color = Color.green;
                        gamemanager.Instance.bill_buyResultText.text = "Congratulation!" + System.Environment.NewLine + "You will receive NFT in 72 hours";
                        GA_BUYSuccessEventSelector();
                    }
                    else
                    {
                        gamemanager.Instance.bill_buyResultText.color = Color.yellow;
                        // Checks run in order and the first match wins. For example, a body
                        // containing both zero and Soldout shows the zero-price message. A body
                        // matching none shows the generic failure text.
                        if (result.Contains("You don't have enough"))
                        {
                            result = "You don't have enough BABA token";
                        }
                        else if (result.Contains("zero"))
                        {
                            result = "Zero Price!";
                        }
                        else if (result.Contains("Soldout"))
                        {
                            result = "This item is Sold out!";
                        }
                        else if (result.Contains("O!"))
                        {
                            result = "You already have another order in process please wait for it to get completed first!";
                        }
                        else if (result.Contains("1!"))
                        {
                            result = "You haven't registered with your wallet or Metamask wallet is not to with your account";
                        }
                        else
                        {
                            result = "purchase Not Successful !";
                        }

                        gamemanager.Instance.bill_buyResultText.text = result;
                    }

                    break;
            }

            // Runs after every result, including connection and protocol errors. Those errors
            // leave the result text hidden.
            buying = false;
                    CursorManager.UnLockCursor();
        }
    }

    /// <summary>
    /// Guarded like ShowBillBoard and sets inAction the same way. lastNftDetails is handed to the
    /// popup and is not cleared here.
    /// </summary>
    private void ShowNftDetails()
    {
        if (InGamePermissionManager.Instance.inAction || !InGamePermissionManager.Instance.CanInteract())
            return;

        gamemanager.Instance.clicked = false;

        InGamePermissionManager.Instance.inAction = true;
        gamemanager.Instance.curentOpenPopup = gamemanager.Instance.popupNFT;
        gamemanager.Instance.popupNFT.SetActive(true);

        gamemanager.Instance.popupNFT.GetComponent<AudioSource>().Play();
        gamemanager.Instance.popupNFT.transform.localScale = Vector3.zero;
        gamemanager.Instance.popupNFT.transform.SetParent(gamemanager.Instance.m_canvas.transform, false);
        gamemanager.Instance.popupNFT.GetComponent<Ricimi.Popup>().Open(lastNftDetails, true);
        CursorManager.UnLockCursor();
        CursorManager.VisibleCursor();
    }
    /// <summary>
    /// Hides the image and shows the spinner first. The URL is assetBaseURL plus goods/ plus the
    /// asset id with a .jpg extension.
    /// </summary>
    private IEnumerator DownloadQR(string assetid)
    {

        gamemanager.Instance.qrImage.gameObject.SetActive(false);
        gamemanager.Instance.spiner.SetActive(true);
        string qrUrl = GameConfig.Get().assetBaseURL + "goods/";
        qrUrl += assetid + ".jpg";

        using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(qrUrl))
        {
            {

                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.DataProcessingError:
                        // On either error branch only a log is written, and the spinner stays
                        // visible.
                        Debug.LogError(": Error: " + webRequest.error);
                        break;

                    case UnityWebRequest.Result.ProtocolError:
                        Debug.LogError(": HTTP Error: " + webRequest.error);
                        break;

                    case UnityWebRequest.Result.Success:
                        Texture2D _spriteTex = DownloadHandlerTexture.GetContent(webRequest);
                        // The sprite covers the whole texture, and its pivot (0, 0) is the
                        // bottom-left corner.
                        gamemanager.Instance.qrImage.sprite = Sprite.Create(_spriteTex, new Rect(0, 0, _spriteTex.width, _spriteTex.height), new Vector2(0, 0));
                        gamemanager.Instance.qrImage.gameObject.SetActive(true);
                        gamemanager.Instance.spiner.SetActive(false);
                        break;
                }
            }
        }
    }

    private void GA_BUYSuccessEventSelector()
    {
        // Compares the billboard popup's title text, set by ShowBillBoard, against fixed item
        // names. The match is exact and case-sensitive.
        switch (gamemanager.Instance.bill_title.text)
        {
            case "Macarana Dance Elixir":
                break;
            case "Gangnam Style Elixir":
                break;
            case "Happy Walk Elixir":
                break;
            case "Jump Higher Elixir":
                break;
            case "Running Elixir":
                break;
            case "Catwalk Elixir":
                break;
            case "Breakdance elixir":
                break;
            case "Roller Skate":
                break;
            case "M4":
                break;
            case "Revolver":
                break;
            case "Shotgun":
                break;
            case "Uzi":
                break;
            default:
                break;
        }
    }
}
