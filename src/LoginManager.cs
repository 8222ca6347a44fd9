/*
 * Drives a login screen that signs a player in either by email and password or through a
 * WalletConnect wallet panel. Start applies platform settings, restores saved credentials and
 * panel choice from PlayerPrefs, and outside the editor downloads a server list that fills a
 * dropdown. Update keeps the chosen server's address in GameConfig, and it also handles Tab
 * navigation and Enter-to-login. doLogin either posts the credentials or hands off to
 * LoadMarketCode. HandleLoginData parses the reply, saves preferences and activates the loader on
 * success. PlayerPrefs keys carry state between sessions: saved username and password, panel
 * choice, terms acceptance and server index.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.Linq;
using WalletConnectSharp.Unity;


public class LoginManager : MonoBehaviour
{
    public static LoginManager Instance;
    public Toggle rememberToggle;
    [SerializeField] Color enableServerColor;
    [SerializeField] Color disableServerColor;
    [SerializeField] GameObject loadingServerTextObject;
    [SerializeField] TMP_Dropdown serverDetailsDropDown;
    [SerializeField] Image _dropdownImage;
    [SerializeField] Button loginButton;
    [SerializeField] TMP_Text userVersionText;
    [SerializeField] GameObject DebugConsole;

    public GameConfig GameConfig;
    public SceneContent sceneContent;
    public Settings Settings;

    public Toggle termsToggle;

    private void Awake()
    {
        // The static Instance is set here and cleared in OnDestroy, so it holds only while this
        // component exists.
        Instance = this;

        Screen.fullScreen = !GameConfig.WindowMode;
        Screen.fullScreenMode = GameConfig.WindowMode ? FullScreenMode.Windowed : FullScreenMode.ExclusiveFullScreen;
      
        // Windowed mode also forces a 1920x1080 non-fullscreen resolution; fullscreen keeps the
        // current resolution.
        if (GameConfig.WindowMode)
        {
            Screen.SetResolution(1920, 1080, false);
        }
    }



    private void OnDestroy()
    {
        Instance = null;
    }

    EventSystem system;

    [SerializeField]
    private List<ServerListDetails> _serverListDetailsList = new();

    private void Start()
    {
        system = EventSystem.current;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if(Application.isMobilePlatform) Application.targetFrameRate = GameConfig.maxFpsMobile;
        else Application.targetFrameRate = GameConfig.maxFpsStandalone;
        userVersionText.text = "Version: " + GameConfig.UserVersion;
        termsToggle.isOn = PlayerPrefs.GetInt("TermsAcceptedInGame") != 0;


        // In the editor the server list is downloaded only when onlineServerTest is set. Elsewhere
        // it is always downloaded, and the login button starts disabled until OperateDropDown
        // enables it for an enabled server.
        bool onlineTest = Application.isEditor && GameConfig.Get().onlineServerTest;
        if (!Application.isEditor || onlineTest)
        {
            if (!Application.isEditor)
                loginButton.interactable = false;
            StartCoroutine(DownloadServersList());
        }

        CheckInitialLoginType();
        SceneContent.Get().ResetPlayerParameters();

        if (Application.isMobilePlatform)
        {
            GameConfig.CurrentPlatform = BuildPlatform.Mobile;
        }
        else
        {
            GameConfig.CurrentPlatform = BuildPlatform.Standalone;
        }
    }

    public void OpenTermsUi()
    {
        Application.OpenURL("https://world.example/Terms-and-Conditions-In-Game.aspx");
    }

    private void CheckInitialLoginType()
    {
        if (!Application.isMobilePlatform)
        {
            userNameInputFiled.Select();
            userNameInputFiled.ActivateInputField();
        }

        // An empty saved username turns the remember toggle off and leaves both fields untouched,
        // even if a saved password exists.
        string a = PlayerPrefs.GetString("DefaultUserName");
        string b = null;
        if (PlayerPrefs.HasKey("DefaultPassword"))
        {
            b = PlayerPrefs.GetString("DefaultPassword");
        }

        rememberToggle.isOn = !String.IsNullOrEmpty(a);
        
        if (!String.IsNullOrEmpty(a))
        {
            _userNameField.text = a;
            if (!String.IsNullOrEmpty(b))
            {
                _passField.text = b;
            }
        }

        // The saved flag picks the panel. Both Active methods write the flag back, so the last
        // panel shown is the one restored next time.
        if (PlayerPrefs.GetInt("LogedInWithMetaMask") == 1)
        {
            ActiveMetamaskLogin();
        }
        else
        {
            ActivePasswordLogin();
        }
    }

    [SerializeField] TMP_InputField _userNameField;
    [SerializeField] TMP_InputField _passField;

    public GameObject passReal;
    public TextMeshProUGUI email;
    public TextMeshProUGUI pass;

    public TextMeshProUGUI wait;
    public TextMeshProUGUI errorText;

    public Ricimi.Popup mypopup;
    public GameObject errorLable;

    public TMP_Dropdown serverDropDown;



    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the selected server's IP and the button state track the dropdown
        // without any change callback.
        OperateDropDown();
        TabButtonFunction();

        // Enter triggers a login only when both the email and password display texts are
        // non-empty.
        if (email.text == "" || pass.text == "") return;

        if (Input.GetKeyDown(KeyCode.Return))
        {
            doLogin();
        }
    }

    [SerializeField] private TMP_InputField userNameInputFiled;
    
    public CanvasGroup passwordPart, metaMaskPart;
    
    public GameObject metaMaskConnectedPart, metaMaskNotConnectedPart;

    public TMP_Text connectedWalletText;

    public bool metamaskPanelActive;
    public bool passwordPanelActive;
    
    /// <summary>
    /// Shows the password panel and hides the wallet panel through CanvasGroup alpha, interactivity
    /// and raycast blocking. The two bool flags tell doLogin and HandleLoginData which flow is
    /// active.
    /// </summary>
    public void ActivePasswordLogin()
    {
        PlayerPrefs.SetInt("LogedInWithMetaMask", 0);
        passwordPart.interactable = true;
        passwordPart.blocksRaycasts = true;
        passwordPart.alpha = 1;
        metaMaskPart.interactable = false;
        metaMaskPart.blocksRaycasts = false;
        metaMaskPart.alpha = 0;
        metamaskPanelActive = false;
        passwordPanelActive = true;
    }

    public void OpenLoginUrl()
    {
        Application.OpenURL(GameConfig.Get().panelBaseURL + "login.aspx?s");
    }

    /// <summary>
    /// Mirror of ActivePasswordLogin: shows the wallet panel, hides the password panel, and
    /// persists 1 under the same key.
    /// </summary>
    public void ActiveMetamaskLogin()
    {
        PlayerPrefs.SetInt("LogedInWithMetaMask", 1);
        passwordPart.interactable = false;
        passwordPart.blocksRaycasts = false;
        passwordPart.alpha = 0;
        metaMaskPart.interactable = true;
        metaMaskPart.blocksRaycasts = true;
        metaMaskPart.alpha = 1;
        metamaskPanelActive = true;
        passwordPanelActive = false;
    }

    public WalletConnect _walletConnect;

    public void EnableConnectedMetaMask()
    {
        metaMaskConnectedPart.SetActive(true);
        metaMaskNotConnectedPart.SetActive(false);
    }

    public void EnableNotConnectedMetaMask()
    {
        metaMaskConnectedPart.SetActive(false);
        metaMaskNotConnectedPart.SetActive(true);
    }

    /// <summary>
    /// Closes and clears the wallet session, then shows the not-connected state.
    /// </summary>
    public void ClearMetamaskSession()
    {
        _walletConnect.CloseSession(true);
        _walletConnect.CLearSession();

        EnableNotConnectedMetaMask();
    }
    
    private void OperateDropDown()
    {
        // Does nothing until the downloaded list has filled the dropdown. In the editor without
        // online testing it therefore never changes the button or the IP.
        if (serverDetailsDropDown.options.Count <= 0) return;
        
        int selectedServerIndex = serverDetailsDropDown.value;
        // Assumes the dropdown value is a valid index into _serverListDetailsList.
        ServerListDetails serverListDetails = _serverListDetailsList[selectedServerIndex];
        this.GameConfig.ServerIp = serverListDetails.serverIp;
        
        loginButton.interactable = serverListDetails.isEnabled;
        _dropdownImage.color = serverListDetails.isEnabled ? enableServerColor : disableServerColor;
    }

    public LoadMarketCode _loadMarketCode;

    private void TabButtonFunction()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Tab moves selection to the selectable below the current one. For a legacy InputField
            // a synthetic click also places the caret.
            Selectable FindSelectableOnDown = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

            if (FindSelectableOnDown != null)
            {
                var inputField = FindSelectableOnDown.GetComponent<InputField>();
                if (inputField != null)
                    inputField.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret

                system.SetSelectedGameObject(FindSelectableOnDown.gameObject, new BaseEventData(system));
            }
        }
    }

    IEnumerator DownloadServersList()
    {
        UnityWebRequest www = UnityWebRequest.Get(GameConfig.Get().endPointBaseURL + "index.aspx?action=servers2");
        yield return www.SendWebRequest();
        // On failure it waits one second and starts a fresh coroutine, so it keeps retrying with
        // no limit until a request succeeds.
        if (www.result != UnityWebRequest.Result.Success)
        {
            www.Dispose();
            yield return new WaitForSeconds(1f);
            StartCoroutine(DownloadServersList());
        }
        else
        {
            string[] Servers = www.downloadHandler.text.Split('|');
            www.Dispose();
            serverDetailsDropDown.ClearOptions();
            loadingServerTextObject.SetActive(false);
            List<string> serverNames = new();
            for(int j = 0; j < Servers.Length; j++)
            {
                // Empty or single-space records are skipped in both lists, which keeps dropdown
                // options and details aligned.
                if(Servers[j].Equals("") || Servers[j].Equals(" ")) continue;
                
                string[] item = Servers[j].Split(',');
                ServerListDetails serverListDetails = new ServerListDetails();
                serverListDetails.serverName = item[0];
                serverListDetails.serverIp = item[1];
                // Only the exact flag "1" marks a server as enabled.
                serverListDetails.isEnabled = item[2] == "1";

                _serverListDetailsList.Add(serverListDetails);
                            
                string serverNameWithActiveStatus = serverListDetails.serverName + " : " +  (serverListDetails.isEnabled ? "Active" : "Disable");
                
                serverNames.Add(serverNameWithActiveStatus);
            }
            
            serverDetailsDropDown.AddOptions(serverNames);
            
            // First throws InvalidOperationException when no server is enabled. Otherwise the
            // first enabled server is preselected without firing the dropdown's change event.
            var serverListDetail = _serverListDetailsList.First(x => x.isEnabled);
            int serverId = _serverListDetailsList.IndexOf(serverListDetail);
            serverDetailsDropDown.SetValueWithoutNotify(serverId);
            GameConfig.Get().ServerIp = serverListDetail.serverIp;
            
            // The saved index then overrides that preselection. With no saved key GetInt returns
            // 0, so the first listed server is chosen, even if it is disabled.
            serverDetailsDropDown.value = PlayerPrefs.GetInt("DefaultServerNumber");
        }
    }

    /// <summary>
    /// Disables the button's CanvasGroup and shows a wait message. The password path re-enables it
    /// on failure; the wallet path is left to LoadMarketCode.
    /// </summary>
    public void doLogin()
    {
        errorLable.SetActive(false);
        loginButton.GetComponent<CanvasGroup>().interactable = false;
        loginButton.GetComponent<CanvasGroup>().blocksRaycasts = false;
        wait.text = "Please Wait ...";

        if (passwordPanelActive)
        {
            StartCoroutine(sendEmailPass());
        }
        else if (metamaskPanelActive)
        {
            _loadMarketCode.SendSign();
        }
    }
    
    private void FixedUpdate()
    {
        // Each physics step ties the login button's visibility to the terms toggle and persists
        // the acceptance as 1 or 0.
        loginButton.gameObject.SetActive(termsToggle.isOn);
        PlayerPrefs.SetInt("TermsAcceptedInGame", termsToggle.isOn ? 1 : 0);
    }
    
    IEnumerator sendEmailPass()
    {
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=emailPassCheck&email={email}&ver={version}";
        string passwordText = passReal.GetComponent<TMP_InputField>().text;
        // The email sent drops the last character of the displayed text before URL escaping. The
        // version placeholder is replaced with the full ServerVersion string.
        var final = url.Replace("{email}", UnityWebRequest.EscapeURL(email.text.Substring(0, email.text.Length - 1))).Replace("{version}", GameConfig.Get().ServerVersion.Substring(0, GameConfig.Get().ServerVersion.Length));
        // The password goes in the POST body, never in the URL that logs and history keep.
        WWWForm form = new WWWForm();
        form.AddField("pass", passwordText.Substring(0, pass.text.Length - 1));
        using (UnityWebRequest webRequest = UnityWebRequest.Post(final, form))
        {
            yield return webRequest.SendWebRequest();

            // Every non-success result is only printed. The check below restores the button and
            // the "Login" label for all of them.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    print(webRequest.error);
                    break;
                case UnityWebRequest.Result.DataProcessingError:
                    print(webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    print(webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:
                    print(webRequest.downloadHandler.text);
                    HandleLoginData(webRequest.downloadHandler.text);
                    // After a successful password login any "Wallet Connect" object in the scene
                    // is destroyed, and the wallet flag is reset to 0.
                    var walletConnectGO = GameObject.Find("Wallet Connect");
                    if (walletConnectGO)
                    {
                        Destroy(walletConnectGO);
                    }
                    PlayerPrefs.SetInt("LogedInWithMetaMask", 0);
                    break;
            }

            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                loginButton.GetComponent<CanvasGroup>().interactable = true;
                loginButton.GetComponent<CanvasGroup>().blocksRaycasts = true;
                wait.text = "Login";
            }
        }
    }

    /// <summary>
    /// Called with the raw reply from sendEmailPass and possibly elsewhere, since it is public. An
    /// empty or null reply returns early and leaves the button disabled.
    /// </summary>
    public void HandleLoginData(string RequestData)
    {
        if (string.IsNullOrEmpty(RequestData)) return;
        print(RequestData);
        // Status is read by splitting on double quotes rather than parsing JSON. For
        // {"status":"success",...} the pieces are "{", "status", ":", "success", so index 3 holds
        // the value.
        if (RequestData.Split('"')[3] == "success")
        {
            SceneContent.Get().playerDetails = RequestData;
            // Overwrites the PlayerData fields that match the JSON keys; fields absent from the
            // reply keep their values.
            JsonUtility.FromJsonOverwrite(RequestData, PlayerData.Get());
            errorLable.SetActive(false);
            wait.text = "Entring ...";

            //auto switch to tester
            if (!RequestData.Contains(",tester,") && (this.GameConfig.GetServerIp() == "203.0.113.21"))
            {
                // Falls back to the first listed server and resets the dropdown to index 0.
                ServerListDetails serverListDetails = _serverListDetailsList[0];
                this.GameConfig.ServerIp = serverListDetails.serverIp;
                serverDropDown.value = 0;
            }

            if (passwordPanelActive)
            {
                // The username is always saved after a password login. The password is saved only
                // when remember is on and is deleted otherwise.
                PlayerPrefs.SetString("DefaultUserName", _userNameField.text);
                if (rememberToggle.isOn)
                {
                    PlayerPrefs.SetString("DefaultPassword", _passField.text);
                }
                else
                {
                    PlayerPrefs.DeleteKey("DefaultPassword");
                }
            }

           
            PlayerPrefs.SetInt("DefaultServerNumber", serverDropDown.value);
            // The server name is saved only outside the editor, and it is taken from the entry at
            // the current dropdown index.
            if (!Application.isEditor) PlayerPrefs.SetString("SelectedServerName", _serverListDetailsList[serverDropDown.value].serverName);

            if (Loadinger.Instance)
            {
                Loadinger.Instance.Activate();
            }

        }
        else
        {
            // For a reply such as {"status":"fail","message":"Bad login"} the quote-split pieces
            // are "{", "status", ":", "fail", ",", "message", ":", "Bad login", so index 7 is the
            // message shown.
            errorText.text = RequestData.Split('"')[7];
            errorLable.SetActive(true);
            loginButton.GetComponent<CanvasGroup>().interactable = true;
            loginButton.GetComponent<CanvasGroup>().blocksRaycasts = true;
            wait.text = "Login";
        }
    }
}
