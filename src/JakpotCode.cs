/*
 * Runs a networked three-reel slot machine. A client asks the server to occupy the machine, and
 * the server marks it taken and tells every client; only the requesting local player goes on to
 * spin. That client spins the reels and asks the web endpoint for three stop indices. It stops the
 * reels on those angles, reports the result, and sends the triple to the server, which broadcasts
 * confetti for a matching triple. Occupation is the synced isOccupide flag. It is cleared by
 * CmdTurnBackFromJakpot, by a 30-second check in Update, or by a server watchdog coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mirror;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class JakpotCode : NetworkBehaviour
{
    /// <summary>
    /// SyncVar, so only the server's writes reach clients. Client-side writes are not sent back.
    /// </summary>
    [SyncVar(hook = nameof(OnOccupationChanged))]
    public bool isOccupide;
    public bool isBigJakpot;
    public List<Transform> slots = new List<Transform>();
    /// <summary>
    /// One flag per reel; FixedUpdate rotates slots[i] while rotSlots[i] is true, so both lists
    /// must match in order.
    /// </summary>
    public List<bool> rotSlots = new List<bool>();
    /// <summary>
    /// Indexed by the numbers the server returns. A reply of "2,0,5" stops the reels at entries 2,
    /// 0 and 5.
    /// </summary>
    public List<Vector3> anglesToStop = new List<Vector3>();
    public List<MeshRenderer> meshes = new List<MeshRenderer>();
    public List<Collider> Colliders = new List<Collider>();
    public GameObject cvCam;
    public PlayerMovments lastPlayerMovements;

    /// <summary>
    /// Filled in Start with each reel's starting angles so TurnBackFromJakpot can put them back.
    /// </summary>
    private List<Vector3> startSlotsEaul=new List<Vector3>();
    public AudioClip[] rewardTikClip;
    public AudioClip[] startSpinClip;
    public GameObject confetiObject;
    /// <summary>
    /// Used to throttle requests from this client to one every two seconds.
    /// </summary>
    private float lastTimeRequested;

    /// <summary>
    /// Counts how long the machine has been occupied; Update reacts once it reaches 30 seconds.
    /// </summary>
    float spinningTimer;
    Coroutine disableCoru;


    IEnumerator Start()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            startSlotsEaul.Add(slots[i].localEulerAngles);
        }
        // The meshes and colliders are turned off one second after start, not at once.
        yield return new WaitForSeconds(1);
        for (int i = 0; i < meshes.Count; i++)
        {
            meshes[i].enabled = false;
        }

        for (int i = 0; i < Colliders.Count; i++)
        {
            Colliders[i].enabled = false;
        }
    }
    /// <summary>
    /// Local checks keep a busy machine, a player already in a mini game, or a repeat click from
    /// reaching the server.
    /// </summary>
    public void SendRequestApiToPlayJackpotOnServer()
    {
        if(isOccupide || InGamePermissionManager.Instance.playingMiniGame || Time.time - lastTimeRequested < 2f)
            return;
        
        lastTimeRequested = Time.time;
        CmdRequestPlayMeOnServer(ReferenceManager.Instance.playerMovments);
    }

    /// <summary>
    /// requiresAuthority is false, so any client can call this on the scene object.
    /// </summary>
    [Command(requiresAuthority = false)]
    void CmdRequestPlayMeOnServer(PlayerMovments playerMovments)
    {
        // Checked again on the server because two clients can both pass the local check before the
        // sync arrives.
        if (!isOccupide)
        {
            isOccupide = true;
            playerMovments.playingJakpot = true;
            RpcSitInJakpotConsole(playerMovments);
            // Any earlier watchdog is stopped so only one coroutine tracks the current occupant.
            if (disableCoru != null)
            {
                StopCoroutine(disableCoru);
            }
            disableCoru = StartCoroutine(DisableLongTimeOccupation(playerMovments));
        }
    }

    [ClientRpc]
    public void RpcSitInJakpotConsole(PlayerMovments playerMovments)
    {
        // The RPC reaches every client; only the one whose local player matches the requester
        // continues.
        if (playerMovments != ReferenceManager.Instance.playerMovments)
            return;

        if (InGamePermissionManager.Instance.playingMiniGame)
            return;

        InGamePermissionManager.Instance.playingMiniGame = true;
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        StartCoroutine(StartShowingJakpotGamePlay());
    }
    /// <summary>
    /// Play flow: the reels start one second apart, the stop indices are fetched, the reels spin at
    /// least 3 more seconds and stop in turn, and then the result is reported. Any request failure
    /// or refusal text returns the player through TurnBackFromJakpot.
    /// </summary>
    IEnumerator StartShowingJakpotGamePlay()
    {
        gamemanager.Instance.clicked = false;
        gamemanager.Instance.placeholder.SetActive(false);
        gamemanager.Instance.placeholderTitle.text = "";
        gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;

        cvCam.SetActive(true);
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);


        // The serviceid sent depends on whether this is the big machine.
        int serviceIdCode =  isBigJakpot ? 4 : 3; 
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=jackpotrequest&serviceid=" + serviceIdCode + "&subserviceid="+1;
        string RequestData = "";
        // Each reel starts one second after the previous one, each with its own start sound.
        rotSlots[0] = true;
        GetComponent<AudioSource>().PlayOneShot(startSpinClip[0]);
        yield return new WaitForSeconds(1);
        rotSlots[1] = true;
        GetComponent<AudioSource>().PlayOneShot(startSpinClip[1]);
        yield return new WaitForSeconds(1);
        rotSlots[2] = true;
        GetComponent<AudioSource>().PlayOneShot(startSpinClip[2]);
        yield return new WaitForSeconds(1);

        int x = 0;
        int y = 0;
        int z = 0;
        
        // The request is sent only after all three reels are spinning, so the wait for the reply
        // is hidden by the spin.
        using (var webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:        TurnBackFromJakpot();        yield break;
                case UnityWebRequest.Result.DataProcessingError:    TurnBackFromJakpot();        yield break;
                case UnityWebRequest.Result.ProtocolError:          TurnBackFromJakpot();        yield break;
                case UnityWebRequest.Result.Success:
                    RequestData = webRequest.downloadHandler.text;
                    // A successful reply can still be a refusal. An empty body or one containing
                    // "problem" or "not enough" ends the play.
                    if (String.IsNullOrEmpty(RequestData) || RequestData.Contains("problem") || RequestData.Contains("not enough"))
                    {
                        TurnBackFromJakpot();
                        yield break;
                    }

                    // The body is expected as three comma-separated integers, used as indices into
                    // anglesToStop.
                    var res = RequestData.Split(',');
                    x = int.Parse(res[0]);
                    y = int.Parse(res[1]);
                    z = int.Parse(res[2]);
                    break;
            }
        }
        //hold spininng jakpot at lease 3 seconds
        float secondsToRoate = UnityEngine.Random.Range(3f, 6f);
        while (secondsToRoate > 0)
        {
            secondsToRoate -= Time.deltaTime;
            yield return null;
        }

       
        // Random pauses make the reels stop at uneven times, with the third reel waiting longest
        // at 1 to 5 seconds.
        float randomKilid1 = UnityEngine.Random.Range(0.1f, 1.5f);
        yield return new WaitForSeconds(randomKilid1);
        rotSlots[0] = false;
    		
        // Snapping to the stored angle replaces the free spin, so the stop position comes only
        // from the server's index.
        slots[0].transform.localEulerAngles = anglesToStop[x];
        GetComponent<AudioSource>().PlayOneShot(rewardTikClip[0]);
        float randomKilid2 = UnityEngine.Random.Range(0.1f, 2.5f);
        yield return new WaitForSeconds(randomKilid2);
        rotSlots[1] = false;
        slots[1].transform.localEulerAngles = anglesToStop[y];
        GetComponent<AudioSource>().PlayOneShot(rewardTikClip[1]);
        float randomKilid3 = UnityEngine.Random.Range(1f, 5f);
        yield return new WaitForSeconds(randomKilid3);
        rotSlots[2] = false;
        slots[2].transform.localEulerAngles = anglesToStop[z];
        GetComponent<AudioSource>().PlayOneShot(rewardTikClip[2]);
        
        
        // Reports the finished play to the result endpoint. Only request failures abort here, and
        // the reply text is kept but not read.
        string RequestDataPostResult = "";
        string urlServiceResultRequest = GameConfig.Get().endPointBaseURL + "index.aspx?action=jackpotresult&subserviceid=" + serviceIdCode ;

        using (var webRequest = UnityWebRequest.Get(urlServiceResultRequest))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
            yield return webRequest.SendWebRequest();
            
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:        TurnBackFromJakpot();        yield break;
                case UnityWebRequest.Result.DataProcessingError:    TurnBackFromJakpot();        yield break;
                case UnityWebRequest.Result.ProtocolError:          TurnBackFromJakpot();        yield break;
                case UnityWebRequest.Result.Success:        RequestDataPostResult = webRequest.downloadHandler.text;      break;
            }
        }
        
        
        // The server decides on the win effect from the same three indices; the player is then
        // returned two seconds later.
        CmdCheckPrizePlaySoundAndEffect(x,y,z,ReferenceManager.Instance.playerMovments);
        yield return new WaitForSeconds(2f);
        TurnBackFromJakpot();
    }

    /// <summary>
    /// Confetti plays only when all three indices are equal and between 1 and 6, for example 3,3,3.
    /// A triple like 0,0,0 or any mixed triple shows nothing.
    /// </summary>
    [Command(requiresAuthority = false)]
    void CmdCheckPrizePlaySoundAndEffect(int x, int y, int z,PlayerMovments playerMovments)
    {
        if (x == 1 && y == 1 && z == 1)
        {
            RpcPlayConfetiWinObject(playerMovments);
        }

        if (x == 2 && y == 2 && z == 2)
        {
            RpcPlayConfetiWinObject(playerMovments);
        }

        if (x == 3 && y == 3 && z == 3)
        {
            RpcPlayConfetiWinObject(playerMovments);
        }

        if (x == 4 && y == 4 && z == 4)
        {
            RpcPlayConfetiWinObject(playerMovments);
        }

        if (x == 5 && y == 5 && z == 5)
        {
            RpcPlayConfetiWinObject(playerMovments);
        }

        if (x == 6 && y == 6 && z == 6)
        {
            RpcPlayConfetiWinObject(playerMovments);
        }
    }

    /// <summary>
    /// Broadcast to every client, so everyone near the machine sees the confetti for six seconds.
    /// </summary>
    [ClientRpc]
    void RpcPlayConfetiWinObject(PlayerMovments playerMovments)
    {
        StartCoroutine(RpcPlayConfetiWinObjectIE(playerMovments));
    }
    
    IEnumerator RpcPlayConfetiWinObjectIE(PlayerMovments playerMovments)
    {
        confetiObject.SetActive(true);
        yield return new WaitForSeconds(6);
        confetiObject.SetActive(false);
    }

    /// <summary>
    /// Each side runs its own 30-second limit: the server frees the machine, and a client runs its
    /// own return flow.
    /// </summary>
    private void Update()
    {
        if(isOccupide)
            spinningTimer += Time.deltaTime;
        else
            spinningTimer = 0;

        if (spinningTimer >= 30)
        {
            spinningTimer = 0;
            if (GameConfig.Get().IsServer())
            {
                isOccupide = false;
            }
            else if(!GameConfig.Get().IsServer())
            {
                TurnBackFromJakpot();
            }
        }
    }
    /// <summary>
    /// Time.deltaTime inside FixedUpdate gives the fixed step, so spin speed is 550 degrees per
    /// second about the local X axis.
    /// </summary>
    private void FixedUpdate()
    {
        for (int i = 0; i < rotSlots.Count; i++)
        {
            if (rotSlots[i])
            {
                slots[i].Rotate(Vector3.right * Time.deltaTime * 550);
            }
        }
    }
    /// <summary>
    /// Resets every reel and hands control back to the local player. Its command also clears the
    /// occupied flag on the server.
    /// </summary>
    void TurnBackFromJakpot()
    {
        for (int i = 0; i < rotSlots.Count; i++)
        {
            slots[i].transform.localEulerAngles = startSlotsEaul[i];
            rotSlots[i] = false;
        }
        CmdTurnBackFromJakpot(ReferenceManager.Instance.playerMovments);
        cvCam.SetActive(false);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        InGamePermissionManager.Instance.playingMiniGame = false;

        InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
    }

    /// <summary>
    /// Callable by any client; it clears the occupant's jackpot state and frees the machine.
    /// </summary>
    [Command(requiresAuthority = false)]
    void CmdTurnBackFromJakpot(PlayerMovments playerMovments)
    {
        playerMovments.playingJakpot = false;
        isOccupide = false;
    }
    /// <summary>
    /// Server-side watchdog: it waits up to 1800 one-second steps and ends early if the player
    /// object is destroyed.
    /// </summary>
    IEnumerator DisableLongTimeOccupation(PlayerMovments playerMovments)//for long time rescue our service. and in server force player to be out of state
    {
        lastPlayerMovements = playerMovments;
        for (int i = 0; i < 1800; i++)//30 mins occupation time:)
        {
            yield return new WaitForSeconds(1);
            if (playerMovments == null)
                break;
        }

        // Frees the machine only if no newer occupant has replaced this one in
        // lastPlayerMovements.
        if (lastPlayerMovements == playerMovments || lastPlayerMovements == null)
        {
            lastPlayerMovements = null;
            isOccupide = false;
        }
    }
    public void OnOccupationChanged(bool _old, bool _new)
    {

    }
}
