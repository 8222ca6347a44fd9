/*
 * Runs the client side of the game hub area. It toggles the ambient city sound and the hub music,
 * plays a three-step camera tutorial, and scrolls material textures each frame. Every 20 seconds
 * (15 for the first run) it pulls the hub scoreboard from the web endpoint and hands each parsed
 * board to the matching PublicBoardGameCenter by index. Update stops at once on a server build, so
 * these visual and web steps run only on clients. The server only uses the two methods that keep
 * the list of players in the area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;
using UnityEngine.Networking;

public class GameCenterCode : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code must check for null once the object is
    /// gone.
    /// </summary>
    public static GameCenterCode Instance;
    public AudioSource citySound;
    public AudioSource gameHubMusic;
    public ArcadeConsole playinArcadeConsole;
    [SerializeField] private GameObject[] tutorialCameras;
    public MiniGame CurrentMiniGame;
    public float lastOccupationTime;
    public List<AnimateMaterials> AnimateMaterialsList = new List<AnimateMaterials>();
    /// <summary>
    /// PlayerPrefs key whose nonzero value marks the tutorial as finished, so it is never shown
    /// again on this device.
    /// </summary>
    public string tutPrefName = "GameHubTutsEnded";
    public List<PublicBoardGameCenter> PublicBoardGameCenters = new List<PublicBoardGameCenter>();
    public List<PlayerMovments> inAreaPlayers = new List<PlayerMovments>();

    private GameConfig _gameConfig;
    /// <summary>
    /// Step counter for ShowNextTutorial: 0 opens the first camera, 1 switches to the second, 2
    /// closes the tutorial.
    /// </summary>
    private int currentTutorialNumber;
    private bool showingTutorial;
    private float timeTutInitiated;
    /// <summary>
    /// Counts down in Update; the first fetch fires after 15 seconds and later fetches every 20.
    /// </summary>
    private float setTopPlayersTimer = 15f;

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
        _gameConfig = GameConfig.Get();
    }

    public void SetGameHumMusicActivation(bool active)
    {
        gameHubMusic.enabled = active;
    }

    /// <summary>
    /// Each call advances the tutorial one step and stamps the time, which Update uses to ignore
    /// clicks for two seconds.
    /// </summary>
    public void ShowNextTutorial()
    {
        // GetInt returns 0 when the key is missing, so a first-time player sees the tutorial. Once
        // step 2 writes 1, every later call returns here before freezing the player.
        if (PlayerPrefs.GetInt(tutPrefName) != 0)
            return;

        timeTutInitiated = Time.time;
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        // The first step frees and shows the cursor so the player can click through the tutorial
        // screens.
        if (currentTutorialNumber == 0)
        {
            CursorManager.VisibleCursor();
            CursorManager.UnLockCursor();
            showingTutorial = true;
            tutorialCameras[0].SetActive(true);
        }
        else if (currentTutorialNumber == 1)
        {
            tutorialCameras[0].SetActive(false);
            tutorialCameras[1].SetActive(true);
        }
        else if (currentTutorialNumber == 2)
        {
            // The last step hands control back: it unfreezes the player and locks and hides the
            // cursor again.
            tutorialCameras[1].SetActive(false);
            showingTutorial = false;
            PlayerPrefs.SetInt(tutPrefName, 1);
            InGamePermissionManager.Instance.SetPlayerFreez(false);
            CursorManager.InvisibleCursor();
            CursorManager.LockCursor();
        }
        currentTutorialNumber++;
    }

    private void Update()
    {
        if (_gameConfig.IsServer())
            return;

        float dt = Time.deltaTime;
        AnimateMaterials(dt);

        // Clicks within two seconds of a step are ignored, so one click cannot skip two screens.
        if (showingTutorial && Input.GetMouseButtonDown(0) && Time.time - timeTutInitiated > 2f)
        {
            ShowNextTutorial();
        }

        setTopPlayersTimer -= dt;
        if (setTopPlayersTimer <= 0f)
        {
            setTopPlayersTimer = 20f;
            StartCoroutine(SetTopPlayers());
        }
    }

    /// <summary>
    /// The tutorial starts only when a TutorialManager exists; its skip button is hidden first.
    /// </summary>
    public void OnEnterGameCenter_LocalPlayer()
    {
        citySound.enabled = false;
        if (TutorialManager.Instance)
        {
            TutorialManager.Instance.SkipButton.SetActive(false);
            CursorManager.InvisibleCursor();
            ShowNextTutorial();
        }
    }

    public void OnExitGameCenter_LocalPlayer()
    {
        citySound.enabled = true;
    }

    /// <summary>
    /// Material scrolling is skipped on mobile platforms.
    /// </summary>
    private void AnimateMaterials(float dt)
    {
        if (_gameConfig.IsMobilePlatform())
            return;

        for (int i = 0; i < AnimateMaterialsList.Count; i++)
        {
            AnimateMaterialsList[i].Update(dt);
        }
    }

    /// <summary>
    /// Sends an authorized GET and reads the body only on success; any failure leaves it empty and
    /// nothing is updated.
    /// </summary>
    IEnumerator SetTopPlayers()
    {
        string RequestData = "";
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=gamehubScoreboard";
        using (var webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.Success:
                    RequestData = webRequest.downloadHandler.text;
                    break;
            }
        }

        if (String.IsNullOrEmpty(RequestData))
            yield break;

        // Commas separate boards, '|' separates entries and '^' separates name from score. For
        // example "a^10|b^7,c^3" gives board 0 the players a (10) and b (7), and board 1 the
        // player c (3).
        var boards = RequestData.Split(',');
        for (int i = 0; i < boards.Length; i++)
        {
            // Blank pieces are skipped but still use up an index, so board positions stay aligned
            // with the text.
            if (boards[i] == "" || boards[i] == " ")
                continue;

            List<PublicPlayerBoardGameCenterData> players = new List<PublicPlayerBoardGameCenterData>();
            var entries = boards[i].Split('|');
            for (int j = 0; j < entries.Length; j++)
            {
                if (entries[j] == "" || entries[j] == " ")
                    continue;

                var parts = entries[j].Split('^');
                PublicPlayerBoardGameCenterData data = new PublicPlayerBoardGameCenterData();
                data.playerName = parts[0];
                data.playerScore = parts[1];
                players.Add(data);
            }

            // Boards beyond the number of assigned PublicBoardGameCenters are dropped.
            if (PublicBoardGameCenters.Count > i)
            {
                PublicBoardGameCenters[i].SetTopPlayersDataOnThisBoard(players);
            }
        }
    }

    /// <summary>
    /// The Contains check keeps a player from being listed twice.
    /// </summary>
    public void AddPlayerToGameCenterArea_OnServer(PlayerMovments playerMovments)
    {
        if (!inAreaPlayers.Contains(playerMovments))
        {
            inAreaPlayers.Add(playerMovments);
        }
    }

    public void RemovePlayerFromGameCenterArea_OnServer(PlayerMovments playerMovments)
    {
        if (inAreaPlayers.Contains(playerMovments))
        {
            inAreaPlayers.Remove(playerMovments);
        }
    }
}

/// <summary>
/// Serializable so each entry can be edited in the inspector as part of AnimateMaterialsList.
/// </summary>
[Serializable]
public class AnimateMaterials
{
    public Material mat;
    public bool X_Offeset;
    public bool Y_Offeset;
    public bool goRevert;
    public float timePassed;
    public float speed = 0.2f;

    /// <summary>
    /// The offset moves by speed per second in the chosen direction. At the default 0.2 it goes
    /// from 0 to 1 in 5 seconds.
    /// </summary>
    public void Update(float dt)
    {
        if (!goRevert)
            timePassed += dt * speed;
        else
            timePassed -= dt * speed;

        // Only the axes that are flagged move; the other axis stays at 0.
        mat.SetTextureOffset("_MainTex", new Vector2(X_Offeset ? timePassed : 0f, Y_Offeset ? timePassed : 0f));

        // The offset is applied before the reset, so a frame can show ±1 before the next frame
        // starts again from 0.
        if (!goRevert && timePassed >= 1f)
        {
            timePassed = 0f;
            return;
        }

        if (goRevert && timePassed <= -1f)
        {
            timePassed = 0f;
        }
    }
}
