/*
 * Moves the local player around the world, attaches and removes jetpacks, and reports mini-game
 * results to a server. Teleports run as coroutines: the player is unparented and the
 * CharacterController disabled. The transform is written each frame until the player ends up
 * within 10 units of the target, then the controller and the movement permissions on
 * InGamePermissionManager are restored. Jetpack changes wait for the needed singletons and spine
 * transform, destroy any current jetpack, then build one from GameConfig's jetpack list or return
 * the local player to walking. Instance is set in Awake and cleared in OnDestroy, and most methods
 * also need ReferenceManager.Instance to be live.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using StarterAssets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerFeaturesManager : MonoBehaviour
{
    public static PlayerFeaturesManager Instance;
    public GameObject loadingObject;
    public AudioClip jetPackEnableSound, jetPackRemovalSound;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Does nothing during a skating match, while inBloon is set, or once the ZombieEvent lobby has
    /// been entered. Otherwise the player is unparented before the coroutine starts, so the later
    /// position write is in world space rather than relative to an old parent.
    /// </summary>
    public void TeleportToPosition(Vector3 targetPosition, bool showLoadingMenu = true)
    {
        if (InGamePermissionManager.Instance.IsSkatingMatchStarted())
        {
            return;
        }

        if (InGamePermissionManager.Instance.inBloon)
        {
            return;
        }

        if (ZombieEvent.Instance && ZombieEvent.Instance.enteredLobby)
        {
            return;
        }

        ReferenceManager.Instance.playerMovments.transform.parent = null;
        StartCoroutine(TeleportPalyerToPositionIE(targetPosition, showLoadingMenu));
    }

    /// <summary>
    /// The optional overlay is created from loadingObject, with its text set before the wait, so it
    /// covers the whole move.
    /// </summary>
    public IEnumerator TeleportPalyerToPositionIE(Vector3 targetPosition, bool showLoadingMenu)
    {
        ReferenceManager.Instance.playerMovments.DisableOnPlatform();
        GameObject newLoadObject = null;
        if (showLoadingMenu)
        {
            newLoadObject = Instantiate(loadingObject);
            newLoadObject.GetComponent<Loadinger>().autoActivate = true;
            newLoadObject.SetActive(true);
            newLoadObject.GetComponent<Loadinger>().loadingText.text = "Teleporting ...";
        }

        // A random pause of 0.5 to 2 seconds before the player is moved.
        yield return new WaitForSeconds(Random.Range(0.5f, 2f));
        ReferenceManager.Instance.playerMovments.transform.parent = null;
        // insideUnitSphere * 2 gives an offset of up to 2 units, and restoring y keeps only its
        // horizontal part; for example, a target of (10, 5, 10) with an offset of (1.2, 0.7, -0.6)
        // lands at (11.2, 5, 9.4).
        Vector3 pos = targetPosition + Random.insideUnitSphere * 2f;
        pos.y = targetPosition.y;

        // The CharacterController is switched off because it would otherwise override direct
        // transform writes. The loop rewrites the position at least once and repeats each frame
        // until the player stays within 10 units of pos.
        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = false;
        do
        {
            ReferenceManager.Instance.playerMovments.transform.position = pos;
            yield return null;
        } while (Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position, pos) > 10);

        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = true;
        // Movement permissions and jetpack permission are granted after the controller is back on,
        // so the player cannot act while being placed.
        InGamePermissionManager.Instance.canMove = true;
        InGamePermissionManager.Instance.canRotate = true;
        InGamePermissionManager.Instance.canJump = true;
        InGamePermissionManager.Instance.canSprint = true;
        InGamePermissionManager.Instance.SetJetPackNftPermission(true);

        yield return null;
        // Alpha drops by deltaTime each frame, so the overlay fades from a full alpha of 1 to 0 in
        // about one second.
        if (showLoadingMenu)
        {
            while (newLoadObject.GetComponent<CanvasGroup>().alpha > 0)
            {
                newLoadObject.GetComponent<CanvasGroup>().alpha -= Time.deltaTime;
                yield return null;
            }
        }

        Destroy(newLoadObject);
    }

    /// <summary>
    /// Blocked during a skating match or the zombie game. Otherwise it unfreezes the player, clears
    /// the menu and action flags, grants all movement permissions, shows mobile controls on mobile,
    /// and hides and locks the cursor. It then hands off to TeleportToPosition, which applies its
    /// own checks and can still decline.
    /// </summary>
    public void TeleportToLand(Vector3 pos)
    {
        if (InGamePermissionManager.Instance.IsSkatingMatchStarted())
        {
            return;
        }

        if (InGamePermissionManager.Instance.inZombieGame)
        {
            return;
        }

        InGamePermissionManager.Instance.SetJetPackNftPermission(true);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.MenuIsOpen = false;
        InGamePermissionManager.Instance.canMove = true;
        InGamePermissionManager.Instance.canJump = true;
        InGamePermissionManager.Instance.canRotate = true;
        InGamePermissionManager.Instance.canSprint = true;
        InGamePermissionManager.Instance.SetJetPackNftPermission(true);
        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
        }

        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.inAction = false;
        TeleportToPosition(pos);
    }

    /// <summary>
    /// Turns the player after delay seconds; the default of 0 still defers the turn by one
    /// coroutine step rather than doing it immediately.
    /// </summary>
    public void LookAtPosWithDelay(Vector3 pos, float delay = 0)
    {
        StartCoroutine(LookAtPosWithDelayIE(pos, delay));
    }

    IEnumerator LookAtPosWithDelayIE(Vector3 pos, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        LookPlayerAtPos(pos);
    }

    /// <summary>
    /// Puts the camera target at a fixed pitch and yaw, then turns the body toward pos on the
    /// horizontal plane. Zeroing dir.y keeps the body from tilting.
    /// </summary>
    public void LookPlayerAtPos(Vector3 pos)
    {
        Vector3 dir = pos - ReferenceManager.Instance.playerMovments.transform.position;
        dir.y = 0;
        ReferenceManager.Instance.playerMovments.CinemachineCameraTarget.transform.eulerAngles = new Vector3(10.14f, 180.77f, 0);
        ReferenceManager.Instance.playerMovments._cinemachineTargetYaw = 180.7712f;
        ReferenceManager.Instance.playerMovments._cinemachineTargetPitch = 10.14396f;
        // When pos is directly above or below the player, dir is zero and LookRotation has no
        // direction, so the body rotation is left unchanged.
        if (dir != Vector3.zero)
        {
            var rotation = Quaternion.LookRotation(dir, Vector3.up);
            ReferenceManager.Instance.playerMovments.transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Unlike TeleportToPosition, this applies no skating, balloon or zombie checks and shows no
    /// loading overlay.
    /// </summary>
    public void TeleportToPosForLandGame(Vector3 targetPosition, Vector3 targetRot, EventComponent eventComponent)
    {
        ReferenceManager.Instance.playerMovments.transform.parent = null;
        StartCoroutine(TeleportPalyerToPositionOnLandIE(targetPosition, targetRot, eventComponent));
    }

    /// <summary>
    /// Places the player exactly at targetPosition with no random offset or delay. It uses the same
    /// per-frame placement loop, then may register eventComponent with the land the player entered,
    /// and finally sets a fixed camera angle and the body rotation from targetRot.
    /// </summary>
    public IEnumerator TeleportPalyerToPositionOnLandIE(Vector3 targetPosition, Vector3 targetRot,
        EventComponent eventComponent)
    {
        // The player is frozen for two frames and then unfrozen before any movement, so both
        // freeze transitions happen before the teleport.
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        yield return null;
        yield return null;
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        ReferenceManager.Instance.playerMovments.DisableOnPlatform();

        ReferenceManager.Instance.playerMovments.transform.parent = null;
        Vector3 pos = targetPosition;
        pos.y = targetPosition.y;


        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = false;
        do
        {
            ReferenceManager.Instance.playerMovments.transform.position = pos;
            yield return null;
        } while (Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position, pos) > 10);

        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = true;
        InGamePermissionManager.Instance.canMove = true;
        InGamePermissionManager.Instance.canJump = true;
        InGamePermissionManager.Instance.canRotate = true;
        InGamePermissionManager.Instance.canSprint = true;
        // The event is added only when the player is inside a land and HomeBuilder accepts the
        // event; otherwise it is dropped without notice.
        if (ReferenceManager.Instance.mainPlayerEnteredLand && HomeBuilder.EventIsValied(eventComponent))
        {
            ReferenceManager.Instance.mainPlayerEnteredLand.AddNewEventToList(eventComponent);
        }


        ReferenceManager.Instance.playerMovments.CinemachineCameraTarget.transform.eulerAngles =
            new Vector3(10.14f, 180.77f, 0);
        ReferenceManager.Instance.playerMovments._cinemachineTargetYaw = 180.7712f;
        ReferenceManager.Instance.playerMovments._cinemachineTargetPitch = 10.14396f;
        // targetRot is applied as world Euler angles after the camera reset, so the body faces
        // targetRot while the camera keeps its fixed pitch and yaw.
        ReferenceManager.Instance.playerMovments.transform.eulerAngles = targetRot;
        yield return null;
    }

    /// <summary>
    /// _baba is capped at 100 before sending (150 becomes 100); there is no lower bound, so
    /// negative values pass through unchanged.
    /// </summary>
    public void ConfirmMiniGameEndOnServer(int _baba, int _score, string time, int deviceCode)
    {
        if (_baba > 100)
        {
            _baba = 100;
        }

        StartCoroutine(ConfirmMiniGameEndOnServerIE(_baba, _score, time, deviceCode));
    }

    IEnumerator ConfirmMiniGameEndOnServerIE(int _baba, int _score, string time, int deviceCode)
    {
        string data = "";
        // The query carries action=savereward, deviceCode as the reward parameter, and a code
        // parameter. That parameter is utils.shaderE applied to "_baba,_score,time" with the
        // access key, then URL-encoded; for example, 80, 1200 and "45" produce the input string
        // "80,1200,45".
        string url = GameConfig.Get().endPointBaseURL + "index.aspx" + "?action=" + "savereward" + "&reward=" +
                     deviceCode +
                     "&" +
                     "code" + "=" + HttpUtility.UrlEncode(utils.shaderE(
                         string.Format("{0},{1},{2}", _baba, _score,
                             time), PlayerData.Get().accesskey));
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        // Attach the authorization header with the bearer token
        webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
        yield return webRequest.SendWebRequest();
        // On success the body is read with int.Parse, so it must be a plain integer; all three
        // error results are ignored without retry or message.
        switch (webRequest.result)
        {
            case UnityWebRequest.Result.Success:
                data = webRequest.downloadHandler.text;
                // For deviceCode 33 the reply is neither parsed nor stored as a high score.
                if (deviceCode != 33)
                {
                    SetMiniGameHighScore(int.Parse(data), deviceCode);
                }

                break;
            case UnityWebRequest.Result.ConnectionError:
            case UnityWebRequest.Result.ProtocolError:
            case UnityWebRequest.Result.DataProcessingError:
                break;
        }
    }

    /// <summary>
    /// The key is "HighScore" followed by deviceCode, for example "HighScore5". GetInt returns 0
    /// when the key is missing, so only a value above the stored one, or above 0 the first time, is
    /// written.
    /// </summary>
    public void SetMiniGameHighScore(int value, int deviceCode)
    {
        if (value > PlayerPrefs.GetInt("HighScore" + deviceCode))
        {
            PlayerPrefs.SetInt("HighScore" + deviceCode, value);
        }
    }

    /// <summary>
    /// _New of -1 removes the jetpack; any other value is an index into GameConfig's
    /// jetpackConfigsList and must be in range.
    /// </summary>
    public void TrickJetPackChangeIE(int _New, PlayerMovments playerMovments)
    {
        StartCoroutine(OnJetPackChangedIE(_New, playerMovments));
    }

    IEnumerator OnJetPackChangedIE(int _New, PlayerMovments playerMovments)
    {
        // Polls once per frame and waits without limit until the managers, the player and its
        // spine transform all exist.
        while (gamemanager.Instance == null || ReferenceManager.Instance == null || playerMovments == null ||
               playerMovments.spineTransform == null)
        {
            yield return null;
        }

        // Removal with no jetpack attached only resets the local player's jetpack state; remote
        // players are left alone.
        if (_New == -1 && playerMovments.currentJetPack == null)
        {
            if (playerMovments == ReferenceManager.Instance.playerMovments)
            {
                JetPackOffForMySelf();
            }

            yield break;
        }

        // Any existing jetpack is destroyed before a new one is built, so a change of index
        // replaces it rather than stacking.
        if (playerMovments.currentJetPack != null)
        {
            Destroy(playerMovments.currentJetPack.gameObject);
        }

        // On removal with a jetpack present, the local player hears the removal sound and gets
        // its walking controller and HUD back.
        if (_New == -1)
        {
            if (playerMovments == ReferenceManager.Instance.playerMovments)
            {
                if (jetPackRemovalSound)
                {
                    GetComponent<AudioSource>().PlayOneShot(jetPackRemovalSound);
                }
                JetPackOffForMySelf();
            }
        }
        else
        {
            // The prefab is loaded from Resources by the config's name and parented to the spine,
            // then the config's local rotation, scale and position offsets are applied.
            var jetPack = Instantiate(Resources.Load(GameConfig.Get().jetpackConfigsList[_New].name) as GameObject,
                playerMovments.spineTransform);
            jetPack.transform.localEulerAngles = GameConfig.Get().jetpackConfigsList[_New].customRot;
            jetPack.transform.localScale = GameConfig.Get().jetpackConfigsList[_New].customScale;
            jetPack.transform.localPosition = GameConfig.Get().jetpackConfigsList[_New].customPos;
            playerMovments.currentJetPack = jetPack.GetComponent<JetPackCode>();
            playerMovments.currentJetPack.jetPackConfig = GameConfig.Get().jetpackConfigsList[_New];
            playerMovments.currentJetPack.playerMove = playerMovments;
            playerMovments.currentJetPack.Init();
            // Sound, the active flag, the controller swap and the HUD apply only to the local
            // player; other players just get the model.
            if (playerMovments == ReferenceManager.Instance.playerMovments)
            {
                if (jetPackEnableSound)
                {
                    GetComponent<AudioSource>().PlayOneShot(jetPackEnableSound);
                }

                InGamePermissionManager.Instance.jetPackIsActive = true;
                // Jump input is cleared on both switches so the new controller does not start with
                // a pending jump.
                ReferenceManager.Instance.playerMovments._input.jump = false;
                playerMovments.GetComponent<ControllerModifier>().SetJetPackController();
                ReferenceManager.Instance.jetpackUiHud.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Always acts on the local player from ReferenceManager, whichever player triggered the
    /// change: it resets the active flag and jump, restores the walk controller, hides the jetpack
    /// HUD and energy object, and clears the five jet animator bools.
    /// </summary>
    public void JetPackOffForMySelf()
    {
        InGamePermissionManager.Instance.jetPackIsActive = false;
        ReferenceManager.Instance.playerMovments._input.jump = false;
        ReferenceManager.Instance.playerMovments.GetComponent<ControllerModifier>().SetWalkController();
        ReferenceManager.Instance.jetpackUiHud.SetActive(false);
        ReferenceManager.Instance.energyDepleteObject.SetActive(false);
        ReferenceManager.Instance.playerMovments._animator.SetBool("jetgoforward", false);
        ReferenceManager.Instance.playerMovments._animator.SetBool("jetgoup", false);
        ReferenceManager.Instance.playerMovments._animator.SetBool("jetgodown", false);
        ReferenceManager.Instance.playerMovments._animator.SetBool("jetgoforward2", false);
        ReferenceManager.Instance.playerMovments._animator.SetBool("jetgoforward3", false);
        // All seven jetpack allowance flags on NftManager are cleared, whichever jetpack was worn.
        NftManager.Instance.hasJetpack0Allow = false;
        NftManager.Instance.hasJetpack1Allow = false;
        NftManager.Instance.hasJetpack2Allow = false;
        NftManager.Instance.hasJetpack3Allow = false;
        NftManager.Instance.hasJetpack4Allow = false;
        NftManager.Instance.hasJetpack5Allow = false;
        NftManager.Instance.hasJetpack6Allow = false;
    }

    /// <summary>
    /// Changes the physics matrix for the two layers on this instance and sends the opposite value
    /// to CmdSetGeometry, so ignoring collision sends false and restoring it sends true.
    /// </summary>
    public void SetLayerIgnoreCollision(int layer1, int layer2, bool ignoreLayer)
    {
        Physics.IgnoreLayerCollision(layer1, layer2, ignoreLayer);
        ReferenceManager.Instance.playerMovments.CmdSetGeometry(!ignoreLayer);
    }
}
