/*
 * Client-side skate park mini-game: a timed course of placers that the local player rides through
 * after touching the start placer, with win counts and a top-ten table fetched from web endpoints.
 * SkatePlacer triggers call StartMatch, GoNextPlacer, WonGame and LostGame, while Update runs the
 * countdown and checks each frame whether the player is inside the park collider. ResetValues
 * returns counters, placers and HUD to their idle state and runs on load, win and loss. On the
 * server almost every method returns at once; the server only strips the end placer's particles. A
 * static Instance points at the current park.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class SkatePark : NetworkBehaviour
{
    [SerializeField] private AudioSource musicPlayer;
    [SerializeField] private GameObject blockPlayerObject;
    [SerializeField] private BoxCollider activeSkateCollider;
    /// <summary>
    /// Cached only on clients with SkateLevel above zero; StartMatch and the inside-park checks
    /// call it.
    /// </summary>
    private ControllerModifier _controllerModifier;
    [SerializeField] private List<SkatePlacer> _skatePlacers = new List<SkatePlacer>();
    [SerializeField] private SkatePlacer startSkatePlacer;
    [SerializeField] private SkatePlacer endSkatePlacer;
    [SerializeField] private GameObject endBlockerCollider;
    [SerializeField] private Transform returnTeleportPoint;
    [SerializeField] private AudioClip collectPlacerSound;
    [SerializeField] private AudioClip startSound;
    [SerializeField] private AudioClip wondSound;
    [SerializeField] private AudioClip loseSound;
    
    public bool matchStarted;
    /// <summary>
    /// Seconds left in the current match; counted down in Update and increased by each placer
    /// reached.
    /// </summary>
    public float matchTime;
    /// <summary>
    /// Number of placers reached, which is also the index of the next placer GoNextPlacer shows.
    /// </summary>
    public int currentSkatePlace;
    /// <summary>
    /// Reward count from the server; SkatePlacer uses it to scale time bonuses.
    /// </summary>
    public int totalWin;
    public bool isInsideSkatePark;
    public static SkatePark Instance;
    private GameConfig _gameConfig;
    private SceneContent _sceneContent;
    public bool monitoringMode;
    public GameObject uiObject;
    private SkateHighScorePanel _skateHighScorePanel;
    public List<GameObject> createdUiObjects = new List<GameObject>();
    bool tablesCreated;
    void Awake()
    {
        Instance = this;
        _sceneContent = SceneContent.Get();
        _gameConfig = GameConfig.Get();
        // ResetValues runs before the level checks, so all course placers start hidden.
        ResetValues();
        if (_gameConfig.IsServer())
        {
            DestroyImmediate(endSkatePlacer.GetComponent<ParticleSystem>());
        }
        else
        {
            // Players without a skate level are kept out: the blocker is shown and the park
            // collider is disabled.
            if (_sceneContent.SkateLevel <= 0)
            {
                blockPlayerObject.SetActive(true);
                activeSkateCollider.enabled = false;
            }
            else
            {
                _controllerModifier = ReferenceManager.Instance.playerMovments.GetComponent<ControllerModifier>();
                endBlockerCollider.SetActive(true);
            }
            
            
        }
    }

    private void Start()
    {
        if (_gameConfig.IsServer()) return;

        // Monitoring mode spawns the high-score table on the HUD and keeps refreshing it.
        if (SceneContent.Get().accessPoints.Contains("vccamskate"))
        {
            monitoringMode = true;

            var hudTransform = GameObject.Find("HUD").transform;
            var obTable = Instantiate(uiObject, hudTransform);
            _skateHighScorePanel = obTable.GetComponent<SkateHighScorePanel>();

            StartCoroutine(ShowTableHighScore());
        }
    }

    IEnumerator ShowTableHighScore()
    {
        if (_gameConfig.IsServer()) yield break;

        // Polls every 10 seconds for as long as the object lives; failed requests leave the table
        // as it was.
        while (true)
        {
            string responseString = "";
            string endPointName = GameConfig.Get().panelBaseURL + "inc/ajax.aspx?action=skatetopten";
            using (UnityWebRequest webRequest = UnityWebRequest.Get(endPointName))
            {
                webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

                yield return webRequest.SendWebRequest();
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.Success:
                        responseString = webRequest.downloadHandler.text;
                        
                        if (!string.IsNullOrEmpty(responseString))
                        {
                            
                            // Rows are '|'-separated "name,score" pairs; for example, "a,50|b,40"
                            // fills row 1 with "1-", a, 50 and row 2 with "2-", b, 40. Blank or
                            // single-space entries are skipped, but the rank still comes from the
                            // entry's position.
                            var items = responseString.Split('|');
                            for (int i = 0; i < items.Length; i++)
                            {
                                if(items[i] == "" || items[i] == " ") continue;
                            
                                var singleItemSplit = items[i].Split(',');
                                var index = i+1;
                                var username = singleItemSplit[0];
                                // Each non-blank entry needs a comma; without one, this index
                                // access throws and stops the polling coroutine.
                                var score = singleItemSplit[1];


                                GameObject ui = null;
                                // Rows are reused by index between polls and cloned from the
                                // sample row only when more are needed; rows past the current
                                // response keep their old contents.
                                if (i < createdUiObjects.Count)
                                {
                                    ui = createdUiObjects[i];
                                }
                                else
                                {
                                    ui = Instantiate(_skateHighScorePanel.sampleUiObject,
                                        _skateHighScorePanel.sampleUiObject.transform.parent);
                                }
                                
                                ui.transform.GetChild(0).GetComponent<TMP_Text>().text = index.ToString() + "-";
                                ui.transform.GetChild(1).GetComponent<TMP_Text>().text = username;
                                ui.transform.GetChild(2).GetComponent<TMP_Text>().text = score;

                                
                                ui.SetActive(true);
                                
                                if (i >= createdUiObjects.Count)
                                {
                                    createdUiObjects.Add(ui);
                                    
                                }

                            }

                            tablesCreated = true;
                        }

                        break;
                    case UnityWebRequest.Result.ConnectionError:
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        break;
                }
            }
            yield return new WaitForSeconds(10);
        }
    }
    

    void OnDestroy()
    {
        // Clears the static reference so it does not point at a destroyed park.
        Instance = null;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_gameConfig.IsServer())
            return;
        
        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) return;
        // The win count is refreshed both on entering and on leaving the trigger.
        StartCoroutine(GetTotalWinNumber(PlayerData.Get().accesskey));
    }

    private void OnTriggerExit(Collider other)
    {
        if (_gameConfig.IsServer())
            return;
        
        
        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) return;
        StartCoroutine(GetTotalWinNumber(PlayerData.Get().accesskey));

    }

    IEnumerator GetTotalWinNumber(string acckey)
    {

        if (_gameConfig.IsServer())
            yield break;

        string RequestData = "";

        string endPointName = GameConfig.Get().endPointBaseURL + "index.aspx?action=getrewardcount&rewardfrom=11";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(endPointName))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + acckey);

            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    yield break;
                case UnityWebRequest.Result.ProtocolError:
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    yield break;
                case UnityWebRequest.Result.Success:
                    RequestData = webRequest.downloadHandler.text;
                    break;
            }


            int total = 0;
            // An unparsable body leaves total at 0.
            int.TryParse(RequestData, out total);
            totalWin = total;
            
            int prefsNumber = PlayerPrefs.GetInt("SkatesWinFromServer");
            // A zero from the server never replaces a stored positive count: server 0 with stored
            // 5 gives totalWin 5, while server 7 is stored and used as 7.
            if (totalWin == 0 && prefsNumber > 0)
            {
                totalWin = prefsNumber;
            }
            else
            {
                PlayerPrefs.SetInt("SkatesWinFromServer", totalWin);
            }

        }


    }

    public void StartMatch(int _timeToAdd)
    {
        if (_gameConfig.IsServer())
            return;
        
        // Switches the player to skate control, then shows the first placer and adds its time
        // bonus before the match is marked started.
        _controllerModifier.DirectSkateChange();
        GoNextPlacer(_timeToAdd);
        matchStarted = true;
        ReferenceManager.Instance.skateUIObject.SetActive(true);
        GetComponent<AudioSource>().PlayOneShot(startSound);
        musicPlayer.Play();
        endBlockerCollider.SetActive(false);
        StartCoroutine(MatchStartedAPI());
    }

    IEnumerator MatchStartedAPI()
    {
        string endPoint = GameConfig.Get().endPointBaseURL + "index.aspx?action=skateStart";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(endPoint))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            
            yield return webRequest.SendWebRequest();
            // The start report's outcome is not used; every result just ends the request.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.Success:
                    break;
                case UnityWebRequest.Result.ConnectionError:
                    break;
                case UnityWebRequest.Result.DataProcessingError:
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    break;
            }
        }

        yield return null;
    }


    void Update()
    {
        if (_gameConfig.IsServer()) return;

        // This runs before the countdown, so leaving the park sets matchTime to 0, and the same
        // frame's subtraction drops it below zero, ending the match as a loss.
        CheckPlayerInsidePark();
        if (matchStarted)
        {
            matchTime -= Time.deltaTime;
            SetTextUiInfoes(matchTime);

            if (matchTime <= 0)
            {
                LostGame();
            }
        }
    }

    void CheckPlayerInsidePark()
    {
        if (_gameConfig.IsServer()) return;
        if (ReferenceManager.Instance.playerMovments == null) return;
        // The player's position is tested against the collider's world-space box each frame, not
        // through trigger events.
        isInsideSkatePark = activeSkateCollider.bounds.Contains(ReferenceManager.Instance.playerMovments.transform.position);
        InGamePermissionManager.Instance.inSkateParkGame = isInsideSkatePark;
        if (isInsideSkatePark)
        {
            // Jetpacks are taken off and disallowed while the player is inside.
            if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
            {
                ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
            }

            InGamePermissionManager.Instance.SetJetPackNftPermission(false);

            // A player without skate level or skate permission is blocked once, guarded by the
            // blocker's active state, and teleported out. The CharacterController is disabled
            // first so the direct position writes are not overridden.
            if (_sceneContent.SkateLevel <= 0 || NftManager.Instance.hasSkateAllow == false)
            {
                if (!blockPlayerObject.activeInHierarchy)
                {
                    ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = false;
                    blockPlayerObject.SetActive(true);
                    activeSkateCollider.enabled = false;
                    StartCoroutine(MovePlayerToTeleportDisableSkate());
                }
            }
            else
            {
                _controllerModifier.ChangeControlType(ControlType.Skate);
            }
        }
        else
        {
            InGamePermissionManager.Instance.SetJetPackNftPermission(true);
            // Leaving zeroes the timer, which Update turns into a loss if a match is running.
            matchTime = 0;
        }
    }
    
    void SetTextUiInfoes(float matchTime)
    {
        if (_gameConfig.IsServer()) return;
        // Formats seconds as mm:ss; for example, 75.4 gives "01:15".
        System.TimeSpan t = System.TimeSpan.FromSeconds(matchTime);
        string answer = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        ReferenceManager.Instance.skateLeftText.text = answer;
        // The total is the placer count plus one; with 3 placers and two reached, it reads "2 /
        // 4".
        ReferenceManager.Instance.skateLapText.text = currentSkatePlace.ToString() + " / " + (_skatePlacers.Count + 1).ToString();
    }

    public void GoNextPlacer(int timeToAdd)
    {
        if (_gameConfig.IsServer()) return;
        // Shows only the placer whose index equals currentSkatePlace, then advances; at 0, placer
        // 0 is shown and the count becomes 1. Once the count reaches the list size, no placer in
        // the list is shown.
        for (int i = 0; i < _skatePlacers.Count; i++)
        {
            _skatePlacers[i].gameObject.SetActive(currentSkatePlace == (i));
        }

        currentSkatePlace++;

        // Time bonuses add to whatever time remains.
        matchTime += timeToAdd;
        GetComponent<AudioSource>().PlayOneShot(collectPlacerSound);
    }

    public void LostGame()
    {
        if (_gameConfig.IsServer()) return;

        ResetValues();
        StartCoroutine(MovePlayerToTeleportLosePosIE());
        GetComponent<AudioSource>().PlayOneShot(loseSound);
        endBlockerCollider.SetActive(true);
    }

    public void WonGame()
    {
        if (_gameConfig.IsServer()) return;
        // A win only counts while a match is running.
        if (matchStarted == false) return;

        ResetValues();
        GetComponent<AudioSource>().PlayOneShot(wondSound);
        StartCoroutine(MovePlayerToTeleportLosePosIE());
        // The win count is fetched again after a win.
        StartCoroutine(GetTotalWinNumber(PlayerData.Get().accesskey));
        endBlockerCollider.SetActive(true);

    }

    void ResetValues()
    {
        if (_gameConfig.IsServer()) return;

        matchTime = 0;
        matchStarted = false;
        currentSkatePlace = 0;
        musicPlayer.Stop();
        for (int i = 0; i < _skatePlacers.Count; i++)
        {
            _skatePlacers[i].gameObject.SetActive(false);
        }

        ReferenceManager.Instance.skateLeftText.text = "--";
        ReferenceManager.Instance.skateLapText.text = 0 + " / " + (_skatePlacers.Count + 1).ToString();
        ReferenceManager.Instance.skateUIObject.SetActive(false);

        // The start placer is shown only to players with a skate level; the end placer stays
        // hidden on clients.
        startSkatePlacer.gameObject.SetActive(_sceneContent.SkateLevel > 0);
        endSkatePlacer.gameObject.SetActive(_gameConfig.IsServer());
    }

    public IEnumerator MovePlayerToTeleportLosePosIE()
    {
        startSkatePlacer.gameObject.SetActive(false);
        // Waits two seconds before moving the player back.
        yield return new WaitForSeconds(2);
        var returnPos = returnTeleportPoint.position;
        var height = returnPos.y;
        // Scatters the return spot up to 1.5 units horizontally while keeping the return point's
        // height.
        returnPos += UnityEngine.Random.insideUnitSphere * 1.5f;
        returnPos.y = height;
        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = false;

        // Writes the position every frame until the player is within 10 units of the return point;
        // only then are the start placer and the controller turned back on.
        do
        {
            ReferenceManager.Instance.playerMovments.transform.position = returnPos;
            yield return null;
        } while (Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position,
                     returnTeleportPoint.position) > 10);


        startSkatePlacer.gameObject.SetActive(true);
        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = true;
    }

    public IEnumerator MovePlayerToTeleportDisableSkate()
    {
        startSkatePlacer.gameObject.SetActive(false);
        var returnPos = returnTeleportPoint.position;
        var height = returnPos.y;
        returnPos += UnityEngine.Random.insideUnitSphere * 1.5f;
        returnPos.y = height;

        // Same return as the loss path but with no delay. It expects the caller to have disabled
        // the CharacterController already, and turns skating off once the player is back.
        do
        {
            ReferenceManager.Instance.playerMovments.transform.position = returnPos;
            yield return null;
        } while (Vector3.Distance(ReferenceManager.Instance.playerMovments.transform.position,
                     returnTeleportPoint.position) > 10);

        ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled = true;
        _controllerModifier.ForceDisableSkate();
        startSkatePlacer.gameObject.SetActive(true);
    }
}
