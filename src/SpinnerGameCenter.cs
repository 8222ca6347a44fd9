/*
 * Runs a networked prize wheel: a local request asks a web endpoint for a prize number, animates
 * the wheel to that slot, then reports the result and shows the prize to every client. Control
 * goes from SendPrizeWheelSpinToServer through SendOrderNumberRequestToServer to
 * StartSpinningPrizeWheel and both SpinTheWheel coroutines, then to SendPrizeConfirmationToServer,
 * CmdShowPrizeRequestToServer and OnEndWheel. The synced _spinning flag is the shared state:
 * clients set it through commands, the server clears it, and clients read it to refuse new
 * requests and to drive the wheel sound. Start must have filled _weightedList before any spin,
 * because the prize number is checked against its count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public class SpinnerGameCenter : NetworkBehaviour
{
    public List<string> itemNames = new List<string>();

    /// <summary>
    /// Each entry is a prize value and the number of copies it gets in _weightedList; the 15
    /// entries also set the slice size, 360 / 15 = 24 degrees.
    /// </summary>
    [HideInInspector]
    private List<WeightedValue> PricesWithWeights = new List<WeightedValue>
    {
        new WeightedValue(1, 7),   // %7
        new WeightedValue(2, 7),   // %7
        new WeightedValue(3, 7),   // %7
        new WeightedValue(4, 7),   // %7
        new WeightedValue(5, 7),   // %7
        new WeightedValue(6, 7),   // %7
        new WeightedValue(7, 7),   // %7
        new WeightedValue(8, 7),   // %7
        new WeightedValue(9, 7),   // %7
        new WeightedValue(10, 7),  // %7
        new WeightedValue(11, 6),  // %6
        new WeightedValue(12, 6),  // %6
        new WeightedValue(13, 6),  // %6
        new WeightedValue(14, 6),  // %6
        new WeightedValue(15, 6)   // %6
    };

    /// <summary>
    /// Both bounds go to Random.Range(int, int), whose upper bound is exclusive, so the defaults
    /// give 2 to 5 full turns.
    /// </summary>
    [SerializeField]
    private int MinRotations = 2;
    [SerializeField]
    private int MaxRotations = 6;
    [SerializeField]
    private float SpinDuration = 5f;
    [SerializeField]
    public AudioSource audioSource;
    public GameObject textObject;
    public TMP_Text text3dText;
    public TMP_Text name3dText;

    /// <summary>
    /// Indexed by the prize number in SpinTheWheel, so it needs an entry for every prize number the
    /// endpoint can return.
    /// </summary>
    public List<float> extraAngles = new List<float>();

    public Transform afterRotatePoint;

    private readonly List<int> _weightedList = new List<int>();
    /// <summary>
    /// Written on the server by the commands and the Update watchdog; clients read the synced value
    /// to block requests and to play sound.
    /// </summary>
    [SerializeField][SyncVar] public bool _spinning = false;
    private float _anglePerItem;
    private int _prizeNumber = -1;
    public List<MeshRenderer> meshes = new List<MeshRenderer>();
    public List<Collider> Colliders = new List<Collider>();

    public GameObject cvCam;
    private float spinningTimer = 0;
    public Transform spinWheelTransform;
    private float lerpFactor = 0;
    /// <summary>
    /// Set while the prize request is in flight so a second trigger cannot start another one.
    /// </summary>
    private bool _requestPending = false;

    private class WeightedValue
    {
        public int Value;
        public int Weight;

        public WeightedValue(int value, int weight)
        {
            Value = value;
            Weight = weight;
        }
    }

    /// <summary>
    /// Index starts random but is replaced by prizeNumber whenever that is not -1, so on a
    /// server-driven spin only the number of full turns is random.
    /// </summary>
    private struct RandomInfo
    {
        public readonly int Index;
        public readonly int Value;
        public readonly IReadOnlyList<int> WeightedOptions;
        public readonly int AmountOfFullRotations;

        public RandomInfo(List<int> weightedOptions, int minRotations, int maxRotations, int prizeNumber)
        {
            WeightedOptions = weightedOptions;
            Index = Random.Range(0, WeightedOptions.Count);
            if (prizeNumber != -1)
                Index = prizeNumber;
            Value = WeightedOptions[Index];
            AmountOfFullRotations = Random.Range(minRotations, maxRotations);
        }
    }

    /// <summary>
    /// Restores camera, movement and player features, moves the player to afterRotatePoint and asks
    /// the server to clear _spinning. It is reached from each failed request and from the end of a
    /// spin, and the confirmation request calls it again when it finishes, so every step must
    /// tolerate being repeated; resultData is not read.
    /// </summary>
    public void OnEndWheel(string resultData = null)
    {
        cvCam.SetActive(false);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
        InGamePermissionManager.Instance.SetPlayerFreez(false);

        StartCoroutine(PlayerFeaturesManager.Instance.TeleportPalyerToPositionIE(afterRotatePoint.position, false));
        CmdSetSpiningOnServer(false);
    }

    private void Update()
    {
        if (!GameConfig.Get().IsServer())
        {
            // The sound loops only while the synced flag is set and this client's wheel camera is
            // active, so only the player who is spinning hears it.
            if (_spinning &&cvCam.activeInHierarchy)
            {
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            }
            else
            { 
                if (audioSource.isPlaying)
                {
                    audioSource.Stop();
                }
            }

            return;
        }

        // Server watchdog: after 30 seconds of continuous spinning the flag is cleared, so the
        // wheel cannot stay locked if no client reports the end.
        if (_spinning)
        {
            spinningTimer+=Time.deltaTime;

            
            if (spinningTimer > 30)
            {
                spinningTimer = 0;
                _spinning = false;
            }
        }
        else
        {
            spinningTimer = 0;
        }
    }

    /// <summary>
    /// requiresAuthority = false lets any client set the flag, not only the object's owner.
    /// </summary>
    [Command(requiresAuthority = false)]
    void CmdSetSpiningOnServer(bool set)
    {
        _spinning = set;
    }

    public void SendPrizeWheelSpinToServer()
    {
        // _spinning is the synced value, so a spin by any player blocks this request too.
        if (_spinning || _requestPending)
        {
            return;
        }

        _requestPending = true;
        StartCoroutine(SendOrderNumberRequestToServer());
    }

    IEnumerator SendOrderNumberRequestToServer()
    {
        string RequestData = "";
        _prizeNumber = -1;
        string uri = GameConfig.Get().endPointBaseURL + "index.aspx?" + "action=bigprizewheelrequest";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

            yield return webRequest.SendWebRequest();
            // Cleared before the result is checked, so any outcome allows a new request.
            _requestPending = false;
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:

                    OnEndWheel(string.Empty);
                    yield break;
      
                case UnityWebRequest.Result.ProtocolError:

                    OnEndWheel(string.Empty);
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
         
                    OnEndWheel(string.Empty);
                    yield break;
                case UnityWebRequest.Result.Success:
     
                    RequestData = webRequest.downloadHandler.text;

                    // Each check is a substring match, so "-1" anywhere in the body, for example
                    // in "-15", also counts as a refusal.
                    if (string.IsNullOrEmpty(RequestData) || RequestData.Contains("problem") ||
                        RequestData.Contains("not enought") || RequestData.Contains("-1"))
                    {
                        OnEndWheel(string.Empty);
                        yield break;
                    }

                    break;
     

            }

            // Only a body that parses as a whole integer other than -1 or -2 starts a spin; text
            // that fails to parse ends the coroutine without calling OnEndWheel.
            int prizeNumber = -2;
            if (!int.TryParse(RequestData, out prizeNumber)) prizeNumber = -2;

            if (!RequestData.Contains("problem") && prizeNumber != -2 && prizeNumber != -1)
            {
                
                InGamePermissionManager.Instance.SetPlayerFreez(true);
                OnServerPrizeNumberRecievedFromServer(prizeNumber);

                CmdSetSpiningOnServer(true);
            }
        }
    }

    /// <summary>
    /// Builds the weighted list: ten values times 7 copies plus five times 6 gives 100 entries, for
    /// example indices 0–6 hold 1 and 7–13 hold 2. After one second it disables every listed mesh
    /// and collider.
    /// </summary>
    private IEnumerator Start()
    {
        _anglePerItem = 360f / PricesWithWeights.Count;

        _weightedList.Clear();

        foreach (var weightedValue in PricesWithWeights)
        {
            for (int i = 0; i < weightedValue.Weight; i++)
            {
                _weightedList.Add(weightedValue.Value);
            }
        }

        yield return new WaitForSeconds(1f);

        for (int i = 0; i < meshes.Count; i++)
        {
            meshes[i].enabled = false;
        }

        for (int i = 0; i < Colliders.Count; i++)
        {
            Colliders[i].enabled = false;
        }
    }

    public void OnServerPrizeNumberRecievedFromServer(int prizeNumber)
    {
        StartSpinningPrizeWheel(prizeNumber);
    }


    public void StartSpinningPrizeWheel(int prizeNumber)
    {
        // Rejects numbers of 100 or more, the weighted list's count.
        if (prizeNumber >= _weightedList.Count)
            return;

        _prizeNumber = prizeNumber;
        StartCoroutine(SpinTheWheel(prizeNumber));
    }


    IEnumerator SpinTheWheel(int prizeNumber, Action<int> onResult = null)
    {
        cvCam.SetActive(true);
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);

        // Example: prizeNumber 3 with 3 full turns gives Index 3, Value _weightedList[3] = 1,
        // angle 3 × 24 = 72, target −(72 + 1080) − extraAngles[3], and a duration of 3 × 5 = 15
        // seconds.
        var randomResult = new RandomInfo(_weightedList, MinRotations, MaxRotations, prizeNumber);
        var angle = randomResult.Index * _anglePerItem;
        float nowAngle = spinWheelTransform.transform.eulerAngles.z;

        // Brings the start angle into 0–360 so the lerp covers only the planned turns.
        while (nowAngle >= 360)
        {
            nowAngle -= 360;
        }

        while (nowAngle < 0)
        {
            nowAngle += 360;
        }

        float totalAngle = -(angle + 360 * randomResult.AmountOfFullRotations);
        totalAngle -= extraAngles[prizeNumber];
        var duration = randomResult.AmountOfFullRotations * SpinDuration;

        // Unity runs the returned enumerator as a nested coroutine; after it ends, the callback
        // starts the confirmation request, asks the server to show the prize and resets the
        // player.
        yield return SpinTheWheel(nowAngle, totalAngle, duration, randomResult.Value, (result) =>
        {
            StartCoroutine(SendPrizeConfirmationToServer());
           
            CmdShowPrizeRequestToServer(ReferenceManager.Instance.playerMovments, prizeNumber);
            OnEndWheel();
        });
    }

    /// <summary>
    /// Runs on the server: it clears the flag first, so even an invalid player or prize index ends
    /// the spin, and only then broadcasts the prize.
    /// </summary>
    [Command(requiresAuthority = false)]
    void CmdShowPrizeRequestToServer(PlayerMovments playerMovments, int prizeNumber)
    {
        _spinning = false;
        if (playerMovments == null || prizeNumber < 0 || prizeNumber >= itemNames.Count)
            return;
        RpcShowPrizeOnClients(playerMovments, prizeNumber);
    }

    [ClientRpc]
    void RpcShowPrizeOnClients(PlayerMovments playerMovments, int prizeNumber)
    {
        StartCoroutine(ShowPrizeIeOnClients(playerMovments, prizeNumber));
    }
    IEnumerator ShowPrizeIeOnClients(PlayerMovments playerMovments, int prizeNumber)
    {
        if (playerMovments == null || prizeNumber < 0 || prizeNumber >= itemNames.Count)
            yield break;
        // Turning the text off for one frame restarts the display if a previous prize is still
        // shown; it then stays for 8 seconds.
        textObject.SetActive(false);
        yield return null; 
        textObject.SetActive(true);
        text3dText.text = itemNames[prizeNumber];

        name3dText.text = playerMovments.playerName;
        yield return new WaitForSeconds(8f);
        textObject.SetActive(false);


    }

    /// <summary>
    /// Applying SmoothStep twice makes the start and stop of the turn softer than one pass would.
    /// </summary>
    IEnumerator SpinTheWheel(float fromAngle, float toAngle, float withinSeconds, int result,
        Action<int> onResult = null)
    {
        float passedTime = 0f;

        while (passedTime < withinSeconds)
        {
            var lerpValue = Mathf.SmoothStep(0f, 1f, passedTime / withinSeconds);


            lerpFactor = Mathf.SmoothStep(0f, 1f, lerpValue);
            var angle = Mathf.Lerp(fromAngle, toAngle, lerpFactor);

            var _last = spinWheelTransform.transform.localEulerAngles.z;
            spinWheelTransform.transform.localEulerAngles = new Vector3(0f, 0f, angle);
            passedTime += Time.deltaTime;

            // Sound follows the degrees turned this frame: Lerp clamps, so volume reaches 1 at a
            // change of 2 degrees and pitch reaches 4 at 3 degrees.
            var _dif = Mathf.Abs(spinWheelTransform.transform.localEulerAngles.z - _last);
            audioSource.volume = Mathf.Lerp(0.1f, 1, (_dif) / 2);
            audioSource.pitch = Mathf.Lerp(0.5f, 4, (_dif) / 3);

            yield return null;
        }

        // The last loop frame can stop short of the target, so the exact final angle is set before
        // the one-second pause.
        spinWheelTransform.transform.localEulerAngles = new Vector3(0f, 0f, toAngle);
        yield return new WaitForSeconds(1f);
        onResult?.Invoke(result);
    }

    /// <summary>
    /// Reports the finished spin; every result ends with OnEndWheel, and only success passes the
    /// response text.
    /// </summary>
    IEnumerator SendPrizeConfirmationToServer()
    {
        string RequestData = "";
        string uri = GameConfig.Get().endPointBaseURL + "index.aspx?" + "action=bigprizewheelresult";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    OnEndWheel();
                    yield break;

                case UnityWebRequest.Result.ProtocolError:
                    OnEndWheel();
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    OnEndWheel();
                    yield break;
                case UnityWebRequest.Result.Success:
                    RequestData = webRequest.downloadHandler.text;
                    
                    OnEndWheel(RequestData);
                    
                    break;
            }
        }
    }
}
