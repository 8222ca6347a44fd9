/*
 * Polls the game server for the local player's progress and shows the results in the HUD. Update
 * counts down period seconds, or reacts to doAjax. Once loading is over and an access key exists,
 * it starts FetchPlayerInfoFromServer, and fetchingAjaxData keeps two fetches from overlapping.
 * HandleAjaxResult applies each reply to XP, RP, level, reward boost, notifications and cosmetics,
 * animating gains through addXP and the effect coroutines. A separate timer calls SetActivities
 * every Activity_period seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Web;

public class ajax : MonoBehaviour {

	public TextMeshProUGUI msg_board_msg;
    public static ajax Instance;

    /// <summary>
    /// The last XP, RP and level shown. HandleAjaxResult compares each new reply against these to
    /// detect gains.
    /// </summary>
    public int playerxp;
    public int playerrp;
    public int playerlevel;

    public int FPS;
    /// <summary>
    /// Starts true, so the first eligible frame fetches at once instead of waiting a full period.
    /// Setting it true from elsewhere forces an early fetch.
    /// </summary>
    public bool doAjax = true;

    public float period = 3.0f;
    private float nextAjaxTime;
    /// <summary>
    /// Activity_nextActionTime starts at 0, so the first activity call goes out on the first
    /// eligible frame and then repeats every 1810 seconds.
    /// </summary>
    private float Activity_period = 1810f;
    private float Activity_nextActionTime;
    
    /// <summary>
    /// cou counts processed replies. While it is 0, a reply sets the display directly instead of
    /// animating gains.
    /// </summary>
    int cou=0;
    int failCounter = 0;
    /// <summary>
    /// Counts exceptions raised while handling replies; the third one quits the application.
    /// </summary>
    int fatalConnectionCounter = 0;
    bool fetchingAjaxData = false;
    private void Awake()
    {
        Instance = this;
    }
    private void OnDestroy()
    {
        Instance = null;
    }
    void Start () {
        if (GameConfig.Get().IsServer()) //we are server, not game client. disable our self.
        {
            Destroy(this);
        }

        nextAjaxTime = period;
    }
    void Update () {
        if (ReferenceManager.Instance.playerMovments == null) //this is a server build or so, we are run too early. we are not fatal in this case
        {
            return;
        }
        // Nothing is polled and neither timer runs while a Loadinger is still loading.
        if (Loadinger.Instance && !Loadinger.Instance.loadingEnded)
        {
            return;
        }

        float deltaT = Time.deltaTime;

        nextAjaxTime -= deltaT;
        
        // The timer keeps falling during a fetch, so an overdue fetch starts on the first frame
        // after the current one ends.
        if (!fetchingAjaxData)
        {
            if ((nextAjaxTime <= 0.0f) || doAjax)
            {
                // A fetch starts only when no Loadinger exists. This return comes before doAjax
                // and the timer are reset and skips the activity timer this frame, so the fetch
                // stays pending.
                if (Loadinger.Instance != null)
                    return;

                doAjax = false;
                nextAjaxTime = period;
                // Without an access key the timer still resets, but no request is sent.
                if (!string.IsNullOrEmpty(PlayerData.Get().accesskey))
                    StartCoroutine(FetchPlayerInfoFromServer());

            }
        }

        Activity_nextActionTime -= deltaT;
        if (Activity_nextActionTime <= 0)
        {
            Activity_nextActionTime = Activity_period;
            if (!string.IsNullOrEmpty(PlayerData.Get().accesskey))
                StartCoroutine(SetActivities());
        }
    }
    IEnumerator FetchPlayerInfoFromServer()
    {
        fetchingAjaxData = true;
        // Position is sent in hundredths of a unit, truncated toward zero; for example, x = 12.345
        // becomes 1234.
        int x = (int)(ReferenceManager.Instance.playerMovments.gameObject.transform.position.x * 100);
        int z = (int)(ReferenceManager.Instance.playerMovments.gameObject.transform.position.z * 100);

        // dance is 1 only while the animator's Dance integer equals 1.
        int dance = 0;

        if ((ReferenceManager.Instance.playerMovments != null) && (ReferenceManager.Instance.playerMovments._animator != null))
        {
            if(ReferenceManager.Instance.playerMovments._animator.GetInteger("Dance")==1)
                dance = 1;
        }

        // Hides the message board before each poll, so only a fresh notification in the reply
        // reopens it.
        if (ReferenceManager.Instance.msg_board.activeInHierarchy)
        {
            ReferenceManager.Instance.msg_board.SetActive(false);
        }

        string result = "";
       
        // The values are joined as x,z,dance,FPS, passed through utils.shaderE with the access
        // key, and URL-encoded into the random parameter. The key is also sent as a bearer token.
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=getplayerinfo&random=" + HttpUtility.UrlEncode(utils.shaderE(string.Format("{0},{1},{2},{3}", x, z,dance,FPS), PlayerData.Get().accesskey));
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            try
            {
                // Failed or unfinished requests are ignored, and polling continues at the next
                // period. Only exceptions thrown while handling a successful reply reach the
                // catch.
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.DataProcessingError:
                    case UnityWebRequest.Result.ProtocolError:
                    case UnityWebRequest.Result.InProgress:
                        break;
                    case UnityWebRequest.Result.Success:
                        result = webRequest.downloadHandler.text;
                        HandleAjaxResult(result);
                        break;
                }
            }
            catch (System.Exception)
            {
                fatalConnectionCounter = fatalConnectionCounter + 1;
                if (fatalConnectionCounter >= 3)
                {
                    Application.Quit();
                }
            }
        }
        // Cleared after the using block, so the next poll can start even after a failed request.
        fetchingAjaxData = false;
    }
  
    /// <summary>
    /// A null or empty message changes nothing. Otherwise the spinner is hidden and the main board
    /// shows the text, with a sound if enabled. The same text is mirrored to the zombie lobby board
    /// after the lobby is entered, and to the current mini-game's board.
    /// </summary>
    public void ShowNotification(string message) {
        if (!string.IsNullOrEmpty(message)) {
                            ReferenceManager.Instance.spinner.SetActive(false);
                msg_board_msg.text = message;

    		ReferenceManager.Instance.msg_board.SetActive (true);
               
                if (Settings.Get().notificationSound)
                    ReferenceManager.Instance.msg_board.GetComponent<AudioSource>().Play();

                if (ZombieEvent.Instance && ZombieEvent.Instance.enteredLobby) {
                    ZombieEvent.Instance.msg_board_msg.text = message;
                    ZombieEvent.Instance.msg_board.SetActive(true);
                }
                if (GameCenterCode.Instance && GameCenterCode.Instance.CurrentMiniGame)
                {
                    
                    GameCenterCode.Instance.CurrentMiniGame.msgBoard.SetActive(true);
                    GameCenterCode.Instance.CurrentMiniGame.msgText.text = message;
                }
           
    	}
    }

    /// <summary>
    /// The reply is cut at every double quote and values are read by position. Index 3 is checked
    /// for blocked; 11 is XP, 15 RP, 19 the notification, 23 level, 27 reward boost, 31 cosmetics,
    /// 35 NFT status and 39 the XP needed for the next level. Adding, removing or reordering quoted
    /// fields in the reply shifts every index.
    /// </summary>
    public void HandleAjaxResult(string data)
    {
        int xp = 0;
        int.TryParse(data.Split('"')[11], out xp);
      
        int rp = 0;
        int.TryParse(data.Split('"')[15], out rp);
        string notification = data.Split('"')[19];


        // A value of blocked at index 3 quits the application.
        if (data.Split('"')[3] == "blocked")
        {
            Application.Quit();
        }
        int level = 0;
        int.TryParse(data.Split('"')[23], out level);

        int rewardBoost = 0;
        int.TryParse(data.Split('"')[27], out rewardBoost);

        ShowNotification(notification);

        string cosmetics = data.Split('"')[31];
        // Unlike the TryParse calls, int.Parse throws on non-numeric text. That exception, like
        // one from a reply too short for these indexes, lands in the caller's catch and counts
        // toward quitting.
        SceneContent.Get().nftStatus = int.Parse(data.Split('"')[35]);

        int nextLevelXp = 1000;
        int.TryParse(data.Split('"')[39], out nextLevelXp);


        // After the first processed reply, an XP rise is animated by addxprp from the differences
        // to the stored values; for example, stored 200 and reply 250 add 50. An unchanged or
        // lower XP sets the display directly and checks for a level-up. Only the first-reply
        // branch sets the reward-boost text.
        if (cou > 0)
        {
            //show rewards
            if (xp > playerxp)
            {
                addxprp(xp - playerxp, rp - playerrp, nextLevelXp);
            }

            else
            {
                playerxp = xp;
                playerrp = rp;

                if (level > playerlevel)
                {
                    levelup();
                }

                playerlevel = level;
                ReferenceManager.Instance.XP.text = xp.ToString();
                ReferenceManager.Instance.XpProgress.text = xp.ToString() + " / " + nextLevelXp.ToString();

                // The fill is XP over the XP needed for the next level: 250 of 1000 gives 0.25.
                float prg = (float)xp / (float)nextLevelXp;

                ReferenceManager.Instance.XPprogressbar.GetComponent<Image>().fillAmount = prg;

                ReferenceManager.Instance.RP.text = rp.ToString();
                ReferenceManager.Instance.LEVEL.text = "Level : " + level;
            }
        }
        else
        {
            playerxp = xp;
            playerrp = rp;
            playerlevel = level;

            ReferenceManager.Instance.XP.text = xp.ToString();
            ReferenceManager.Instance.XpProgress.text = xp.ToString() + " / " + nextLevelXp.ToString();

            ReferenceManager.Instance.RewardBoost.text = "Reward Boost : " + rewardBoost.ToString() + "%";

            float prg = (float)xp / (float)nextLevelXp;

            ReferenceManager.Instance.XPprogressbar.GetComponent<Image>().fillAmount = prg;

            ReferenceManager.Instance.RP.text = rp.ToString();
            ReferenceManager.Instance.LEVEL.text = "Level : " + level;
        }

        // With NFT status 1 the method returns before applying cosmetics and before cou is
        // incremented.
        if (SceneContent.Get().nftStatus == 1) {
            return;
        }
        NftManager.Instance.SetNftParameters(cosmetics);
        cou++;
    }

    public void addxprp(int xpcount,int rpcount,float nextLevelXp)
    {
        StartCoroutine(addXP(xpcount,rpcount,nextLevelXp));
    }

    public void showReward(int xpcount, int rpcount)
    {
        StartCoroutine(showXpRp(xpcount, rpcount));
    }
    /// <summary>
    /// Starts the coin and XP effects for positive amounts only; it adds nothing to the totals.
    /// </summary>
    IEnumerator showXpRp(int xpcount, int rpcount)
    {
        if (rpcount > 0)
        {
            StartCoroutine(EffectLoop());
        }
        if (xpcount > 0)
        {
            StartCoroutine(EffectLoopXP());
        }

        yield return new WaitForSeconds(0.01f);
    }
    
    /// <summary>
    /// Raises playerxp by xpcount in single steps within one frame, playing the XP sound once.
    /// After one frame it refreshes the XP text and fill. RP then moves by rpcount in either
    /// direction, with one coin sound; the coin effect plays only for gains. The level is not
    /// updated here.
    /// </summary>
    IEnumerator addXP(int xpcount, int rpcount, float nextLevelXp)
    {
        if (xpcount > 0)
        {
            StartCoroutine(EffectLoopXP());
 
        }
        float prg;

        for (int a = 0; a < xpcount; a++)
        {
            if (a == 0)
            {
                gamemanager.Instance.xpAudioSource.Play();
            }
            playerxp++;
        }

        yield return null;

        ReferenceManager.Instance.XP.text = (playerxp).ToString();
        ReferenceManager.Instance.XpProgress.text = playerxp.ToString() + " / " + nextLevelXp.ToString();

        prg = (float)playerxp / (float)nextLevelXp;

        ReferenceManager.Instance.XPprogressbar.GetComponent<Image>().fillAmount = prg;
  
 
        if (rpcount > 0)
        {
            StartCoroutine(EffectLoop());
            for (int a = 0; a < rpcount; a++)
            {
                playerrp++;
                if (a == 0)
                {
                    gamemanager.Instance.coinAudioSource.Play();
                }
            }
        }
        if (rpcount < 0)
        {
            int rp2 = System.Math.Abs(rpcount);
            for (int a = 0; a < rp2; a++)
            {
                playerrp--;
                if (a == 0)
                {
                    gamemanager.Instance.coinAudioSource.Play();
                }
            }

        }

        ReferenceManager.Instance.RP.text = (playerrp).ToString();
    }


    /// <summary>
    /// Only plays the XP sound and effect; HandleAjaxResult updates the level text.
    /// </summary>
    void levelup()
    {
        gamemanager.Instance.xpAudioSource.Play();
        StartCoroutine(EffectLoopXP());

    }

    /// <summary>
    /// Spawns the chosen coin effect at the shared effect location and destroys it after 10
    /// seconds. Overlapping calls each spawn and remove their own copy.
    /// </summary>
    IEnumerator EffectLoop()
    {
        GameObject effectPlayer = Instantiate(ReferenceManager.Instance.chosenEffectCoin, ReferenceManager.Instance.chosenEffectCoin_location.transform.position, ReferenceManager.Instance.chosenEffectCoin_location.transform.rotation);

        yield return new WaitForSeconds(10);
        Destroy(effectPlayer);
    }

    IEnumerator EffectLoopXP()
    {
        // Same as EffectLoop, but spawns chosenEffectXP at the same coin location.
        GameObject effectPlayer = Instantiate(ReferenceManager.Instance.chosenEffectXP, ReferenceManager.Instance.chosenEffectCoin_location.transform.position, ReferenceManager.Instance.chosenEffectCoin_location.transform.rotation);

        yield return new WaitForSeconds(10);
        Destroy(effectPlayer);
    }
    /// <summary>
    /// Waits until loading ends, then sends an authorised GET for the activity reward. The response
    /// is not read.
    /// </summary>
    IEnumerator SetActivities()
    {
        while(Loadinger.Instance && !Loadinger.Instance.loadingEnded)
        {
            yield return null;
        }

        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=activityreward";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
        }
    }

}
