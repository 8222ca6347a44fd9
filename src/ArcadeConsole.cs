/*
 * Lets a player sit at a networked arcade console and play a mini game loaded by name, then return
 * to the shared world. A client calls SitOnConsole, which sends a command; the server marks the
 * seat taken in the synced isOccupide flag and answers with an RPC that only the requesting client
 * acts on. That client freezes its avatar, switches cameras, and spawns the mini game prefab.
 * ComeBackFromArcadeConsoleGame_InClient undoes the client-side changes and tells the server to
 * free the seat. A server coroutine frees a seat that stays occupied for too long.
 */
using Cinemachine;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.Networking;


using StarterAssets;

public class ArcadeConsole : NetworkBehaviour
{
    public bool arcadeIsReady;


    /// <summary>
    /// Hook runs on clients when the server changes the flag; a release stamps the shared cooldown
    /// clock used by IsPassedOccupationDelay.
    /// </summary>
    [SyncVar(hook = nameof(OnOccupationChanged))]
    public bool isOccupide;

    public string gameName;

   public PlayerMovments lastPlayerMovements;
    public GameObject cvCam;
    GameObject mainCam;

    public Transform playerSitTransform;
    public Transform playerEndGameTransform;
    GameObject lastMiniGameObj;
    Coroutine disableCoru;

    void Start()
    {

        // Only non-server builds cache the main camera, so the methods that toggle mainCam are
        // meant to run on clients.
        if (!GameConfig.Get().IsServer())
        {
            mainCam = Camera.main.gameObject;
        }
    }


    public void SitOnConsole()
    {

        // playingMiniGame stays true for one second after leaving (see the Invoke in the return
        // path), so clicks in that window are ignored.
        if (!arcadeIsReady || InGamePermissionManager.Instance.playingMiniGame)
            return;

        // check ok certain secs have passed since last occupation to avoid overloading server/client
        if (!IsPassedOccupationDelay())
        {
            return;
        }

     

        // The local player is passed so the server knows who sits and the RPC can find the
        // matching client.
        CmdRequestToSitOnArcadeConsole_ToServer(ReferenceManager.Instance.playerMovments );

    }


    //Called From CLIENT ********* 
    [Command(requiresAuthority =false)]
    public void CmdRequestToSitOnArcadeConsole_ToServer(PlayerMovments playerMovments)
    {
        // A second request while the seat is taken is dropped silently; the first one to reach the
        // server wins.
        if (!isOccupide)
        {
            isOccupide = true;
            playerMovments.playingMiniGames = true;

            RpcSitInArcadeConsoleGame(playerMovments);

            // Restarting the timeout keeps only one timeout coroutine alive for this console.
            if (disableCoru != null)
            {
                StopCoroutine(disableCoru);
            }
            disableCoru = StartCoroutine(DisableLongTimeOccupation(playerMovments));
        }
    }


    /// <summary>
    /// Runs on every client; all but the requesting one return at the first check.
    /// </summary>
    [ClientRpc]
    public void RpcSitInArcadeConsoleGame(PlayerMovments playerMovments)
    {
        if (playerMovments != ReferenceManager.Instance.playerMovments)
            return;

        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            // Called with -1 only when a jetpack is currently equipped.
            ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
        }

        InGamePermissionManager.Instance.SetJetPackNftPermission(false);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
        InGamePermissionManager.Instance.SetPlayerFreez(true);

        RenderSettings.fog = false;

        StartCoroutine(CreateMyMiniGame());
    }

    /// <summary>
    /// Only the true to false change counts, so taking the seat does not reset the cooldown.
    /// </summary>
    public void OnOccupationChanged(bool _old, bool _new)
    {
        if (_old == true && _new == false)
        {
            GameCenterCode.Instance.lastOccupationTime = UnityEngine.Time.time;

        }

    }

    public bool IsPassedOccupationDelay()
    {

        // Example: released at time 10.0, a request at 11.5 gives 1.5 and is refused, while one at
        // 12.1 passes.
        return (UnityEngine.Time.time - GameCenterCode.Instance.lastOccupationTime > 2);
    }

    /// <summary>
    /// Destroys the current instance and runs the whole setup again, including the one-second wait.
    /// </summary>
    public void ReCreateMyMiniGame()
    {
        if (lastMiniGameObj)
        {
            Destroy(lastMiniGameObj);
        }
        StartCoroutine(CreateMyMiniGame());
    }

    /// <summary>
    /// Order matters: the avatar is frozen and moved to the seat while the console camera shows for
    /// one second, and only then is the prefab loaded and the world camera, listener, HUD and
    /// weather switched off.
    /// </summary>
    IEnumerator CreateMyMiniGame()
    {

        {
            DestroyMinigamesInScene();


            gamemanager.Instance.placeholder.SetActive(false);
            gamemanager.Instance.placeholderTitle.text = "";
            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;

            cvCam.SetActive(true);

            GameCenterCode.Instance.playinArcadeConsole = this;

            InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
            InGamePermissionManager.Instance.SetPlayerFreez(true);

            ReferenceManager.Instance.mainChatObject.SetActive(false);

            InGamePermissionManager.Instance.playingMiniGame = true;

            ReferenceManager.Instance.playerMovments._animator.SetBool("SittingArcade", true);


            ReferenceManager.Instance.playerMovments.gameObject.GetComponent<CharacterController>().enabled = false;

            ReferenceManager.Instance.playerMovments.gameObject.transform.position = playerSitTransform.position;
            ReferenceManager.Instance.playerMovments.gameObject.transform.eulerAngles = playerSitTransform.eulerAngles;

            yield return new WaitForSeconds(1f);
            // The prefab path is built from gameName, so a name of "Snake" loads "MiniGames/Snake"
            // from a Resources folder.
            GameObject myMiniGame = Instantiate(Resources.Load("MiniGames/" + gameName) as GameObject);
            cvCam.SetActive(false);

            CameraManager.Instance.SetMainCanvas(false);
            CameraManager.Instance.SetMiniMap(false);

            CursorManager.VisibleCursor();
            CursorManager.UnLockCursor();


            WeatherManager.Instance.DisableWeatherSystem();

            ReferenceManager.Instance.playerMovments.myAvatar.transform.parent.GetComponent<AudioListener>().enabled = false;

            mainCam.GetComponent<Camera>().enabled = false;

            // Kept so ReCreateMyMiniGame can destroy this instance.
            lastMiniGameObj = myMiniGame;

            myMiniGame.SetActive(true);

        }
    }

    /// <summary>
    /// when lose, when back to main game
    /// </summary>
    public  void ComeBackFromArcadeConsoleGame_InClient()
    {

 
        
        // Restores normal time in case the mini game changed the time scale.
        Time.timeScale = 1;

        ReferenceManager.Instance.MobileUiObject.SetActive(GameConfig.Get().IsMobilePlatform());


        GameCenterCode.Instance.playinArcadeConsole = null;


        InGamePermissionManager.Instance.SetJetPackNftPermission(true);

        GameCenterCode.Instance.SetGameHumMusicActivation(true);

        InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
       
        ReferenceManager.Instance.mainChatObject.SetActive(true);

        ReferenceManager.Instance.playerMovments._animator.SetBool("SittingArcade", false);

        // The avatar is placed at the exit point while its CharacterController is still off, then
        // the controller is re-enabled.
        ReferenceManager.Instance.playerMovments.gameObject.transform.position = playerEndGameTransform.position;
        ReferenceManager.Instance.playerMovments.gameObject.transform.eulerAngles = playerEndGameTransform.eulerAngles;

        ReferenceManager.Instance.playerMovments.gameObject.GetComponent<CharacterController>().enabled = true;


        CameraManager.Instance.SetMainCanvas(true);
        CameraManager.Instance.SetMiniMap(true);

        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();


        WeatherManager.Instance.EnableWeatherSystem();

        ReferenceManager.Instance.playerMovments.myAvatar.transform.parent.GetComponent<AudioListener>().enabled = true;

        DestroyMinigamesInScene();


        mainCam.GetComponent<Camera>().enabled = true;

        // Fog is given fixed linear values before WeatherManager re-checks its settings.
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogStartDistance = 100;
        RenderSettings.fogEndDistance = 200;

        WeatherManager.Instance.CheckSettings();

        // Frees the seat on the server after the local state is restored.
        CmdComeBackFromArcadeConsoleGame_InServer(ReferenceManager.Instance.playerMovments);

        // Delays clearing playingMiniGame by one second, which blocks an immediate re-sit.
        Invoke("DisablePlayingInGame",1);

    }


    void DisablePlayingInGame()
    {
        InGamePermissionManager.Instance.playingMiniGame = false;
    }

    /// <summary>
    /// Any client may call this; it stops the timeout so the seat is not freed again later.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdComeBackFromArcadeConsoleGame_InServer(PlayerMovments playerMovments)
    {
        playerMovments.playingMiniGames = false;
        isOccupide = false;

        if (disableCoru != null)
        {
            StopCoroutine(disableCoru);
        }
    }

    /// <summary>
    /// Removes every MiniGame object and one GameRoot found in the scene.
    /// </summary>
    void DestroyMinigamesInScene()
    {
        foreach (var item in FindObjectsOfType<MiniGame>())
        {
            Destroy(item.gameObject);
        }

        GameRoot foundMyGame = FindObjectOfType<GameRoot>();
        if (foundMyGame != null)
        {
            Destroy(foundMyGame.gameObject);
        }


    }

    /// <summary>
    /// Frees the seat after about 30 minutes (1800 one-second waits) unless the coroutine is
    /// stopped by a new sit or by leaving.
    /// </summary>
    IEnumerator DisableLongTimeOccupation(PlayerMovments playerMovments)
    {
        lastPlayerMovements = playerMovments;

        for (int i = 0; i < 300*6; i++)
        {
            yield return new WaitForSeconds(1);

            // stop waiting if the player object was destroyed
            if (!playerMovments)
                break;

        }
        // if nothing changed while 30 mins 
        if (lastPlayerMovements == playerMovments || !lastPlayerMovements)
        {
            lastPlayerMovements = null;
            isOccupide = false;

        }
    }
}
