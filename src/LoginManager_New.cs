/*
 * Runs the login and registration screen: on start it fetches a captcha image, the country list
 * and the game server list, and each frame it keeps the chosen server index and the sign-in button
 * state in step with the server dropdown and moves focus on Tab. Button handlers read the UI
 * fields and start coroutines that post forms to panelBaseURL + "inc/ajax.aspx". Responses are
 * parsed into the shared fields response, apiMsg and playerDetail, and the code reads them right
 * after each parse, so a later request overwrites an earlier result. A successful sign-in or
 * sign-up copies the player detail into playerData and hands the raw JSON to HandleLoginData,
 * which stores it, switches to the player's server and activates Loadinger. Google and Apple
 * logins first check the account with a bearer token, then either sign in or open the account
 * creation popup, and the flags they set steer how RegisterAcount and RegisterRequest build the
 * sign-up form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using Mirror;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using Assets.SimpleGoogleSignIn.Scripts;





public class LoginManager_New : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other scripts reach the live manager through it;
    /// if a second instance wakes, it replaces the first.
    /// </summary>
    public static LoginManager_New Instance;
    public GameConfig gameConfig;
    public PlayerData playerData;
    public Settings Settings;
       
    public SceneContent sceneContent;
   

    /// <summary>
    /// Receives a new sprite each time GetTexture finishes, so the shown captcha changes whenever
    /// that coroutine is started again.
    /// </summary>
    [SerializeField] private Image camptchaImage;
    [SerializeField] private string gender;
    [SerializeField] private string country;
    [SerializeField] public string agreement;
    [SerializeField] public string google_agreement;
    [SerializeField] private string sign;
    [Header("Check mail Class")]
    [SerializeField] public CheckMali checkMali;
    [Header("Register Class")]
    public Register register;
    public bool isUsernameExist ;
    /// <summary>
    /// Overwritten by ParseJson on each check_email or resend response; the code branches on status
    /// and result right after parsing.
    /// </summary>
    public ChackEmailApi_Response response;
    /// <summary>
    /// Overwritten by ParseJsonMassage; ForgotPasswordRequest branches on its status, and the other
    /// callers parse the same JSON again to show msg.
    /// </summary>
    public ApiMassage_Response apiMsg;
    /// <summary>
    /// Overwritten by ParsePlayerDetail on every sign-in and sign-up reply, including error
    /// replies; its status is what decides success.
    /// </summary>
    public PlayerDetail playerDetail;
    [HideInInspector] public string googleMail;
    [HideInInspector] public string GoogleFullname;
    [HideInInspector] public string appleMail;
    [HideInInspector] public string appleFullname;
    /// <summary>
    /// DownloadServersList fills this list in the same order as the server dropdown options, so the
    /// dropdown value is used directly as an index into it by OperateDropDown and LoginAcount.
    /// </summary>
    [SerializeField] private List<ServerListDetails> _serverListDetailsList = new List<ServerListDetails>();
    /// <summary>
    /// Set by CheckGoogleAcount on an existing account and cleared by CheckEmail; RegisterAcount
    /// and RegisterRequest read it to pick the dropdowns, the auth field and the Authorization
    /// header.
    /// </summary>
    public bool isCountinueWithGoogle ;
    /// <summary>
    /// Set by CheckAppleAcount in both its success branches; RegisterRequest then sends auth.apple
    /// and the Apple bearer token.
    /// </summary>
    public bool isCountinueWithApple ;
    /// <summary>
    /// Stored at the start of CheckAppleAcount so that a later RegisterRequest can send it as the
    /// bearer token; until then it is null.
    /// </summary>
    private string appleAccToken;

    /// <summary>
    /// Serialized, so a value set in the Inspector replaces these defaults; they fill the "action"
    /// form field of the matching requests.
    /// </summary>
    [SerializeField] private string Action_SignUp = "signup2";
    [SerializeField] private string Action_SignIn = "signin";
    [SerializeField] private string Action_checkEmail = "check_email";
    [SerializeField] private string Action_Fp = "forget_password";

    EventSystem system;
    /// <summary>
    /// Copied from the server dropdown every frame by OperateDropDown and used by LoginAcount to
    /// pick the server entry.
    /// </summary>
    int dropDownNumber;

    public TMP_Text Log1,Log3,Log4,log2;

    void Awake () => 
    Instance = this;
    void OnDestroy () =>
    Instance = null;

    /// <summary>
    /// The three coroutines run side by side and can finish in any order. Outside the editor the
    /// sign-in button starts disabled and only becomes usable once DownloadServersList succeeds.
    /// </summary>
    private void Start()
                      {
        system = EventSystem.current;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        StartCoroutine(GetTexture());
        StartCoroutine(LoadCountiesJSON());
        StartCoroutine(DownloadServersList());

        if (!Application.isEditor)
        {
            Login_Register_UIhandler.Inctance.signInButton.interactable = false;

        }
        Login_Register_UIhandler.Inctance.resendEmailVerification.SetActive(false);

        // The platform is written into the shared gameConfig here so that code reading
        // CurrentPlatform sees it from the first frame on.
        if (Application.isMobilePlatform)
        {
            gameConfig.CurrentPlatform = BuildPlatform.Mobile;
        }
        else
        {
            gameConfig.CurrentPlatform = BuildPlatform.Standalone;
        }
        Login_Register_UIhandler.Inctance.GoogleSignInButtonText.text = "Continue With Google";


    }



    /// <summary>
    /// Runs every frame: keeps the server index and button state current, handles Tab focus, and
    /// forces the cursor visible again in case something hid it.
    /// </summary>
    private void Update()
    {
        OperateDropDown();

        TabButtonFunction();
        Cursor.visible = true;

    }
    /// <summary>
    /// JsonUtility leaves any field that is missing from the JSON at its default, so on an
    /// unexpected reply status and result can be null and none of the branches below match.
    /// </summary>
    private void ParseJson(string jsonString)
    {
        response = JsonUtility.FromJson<ChackEmailApi_Response>(jsonString);
    }

    private void ParseJsonMassage(string jsonString)
    {
        apiMsg = JsonUtility.FromJson<ApiMassage_Response>(jsonString);
    }
    /// <summary>
    /// Copies every parsed field into the shared playerData, even for an error reply, so
    /// playerData.status always mirrors the last response. HandleLoginData relies on this, because
    /// it checks playerData.status rather than its own argument.
    /// </summary>
    public void ParsePlayerDetail(string jsonString)
    {
        playerDetail = JsonUtility.FromJson<PlayerDetail>(jsonString);

        playerData.status = playerDetail.status;
        playerData.fullname = playerDetail.fullname;
        playerData.id = playerDetail.id;
        playerData.accesskey = playerDetail.accesskey;
        playerData.accessto = playerDetail.accessto;
        playerData.avatar = playerDetail.avatar;
        playerData.buildings = playerDetail.buildings;
        playerData.date = playerDetail.date;
        playerData.lands = playerDetail.lands;
        playerData.datediff = playerDetail.datediff;
        playerData.nft = playerDetail.nft;
        playerData.tags = playerDetail.tags;
        playerData.wallet = playerDetail.wallet;
        playerData.token_badge = playerDetail.token_badge;
        playerData.use_def_avatar = playerDetail.use_def_avatar;
        playerData.eventstatus = playerDetail.eventstatus;
        playerData.nft_new = playerDetail.nft_new;
        playerData.userclan = playerDetail.userclan;
        playerData.clanname = playerDetail.clanname;
        playerData.server = playerDetail.server;
        playerData.mtvt = playerDetail.mtvt;
        playerData.gbex = playerDetail.gbex;
        playerData.jetpack = playerDetail.jetpack;



    }


    //Gets the email and captcha input fields and checks whether the user exists
    public void CheckEmail()
    {
        // Clearing the Google flag makes a following RegisterAcount read the standard gender and
        // country dropdowns, unless the Apple flag is still set.
        string _email = checkMali.email_Input.text;
        string _captcha = checkMali.captchaCode.text;
        isCountinueWithGoogle = false;
        StartCoroutine(ChakingEmailRequest(_email,_captcha));
    }

    //Get The LOGIN input field and the LOGIn captcha input field and make request for check correct user
    public void LoginAcount()
    {
        ServerListDetails servers;

        // In the editor, when the server list has not loaded (or failed), a single enabled
        // localhost entry is added so that index 0 exists and login can target a local server.
        if (_serverListDetailsList.Count == 0 && Application.isEditor)
        {
          ServerListDetails detail = new ServerListDetails();
           detail.isEnabled = true;
            detail.serverIp = "localhost";
            detail.serverName = "local";
            _serverListDetailsList.Add(detail);
        }
  

            // The server chosen in the dropdown sets gameConfig.ServerIp before the request; after
            // a successful login, HandleLoginData replaces it with the server returned for the
            // player.
            servers = _serverListDetailsList[dropDownNumber];
            gameConfig.ServerIp = servers.serverIp;

        

        
        
        // The email and captcha come from the shared check-email inputs, so login uses the address
        // that was verified on the previous page.
        string _email = checkMali.email_Input.text;
        string _pass = Login_Register_UIhandler.Inctance.password.text;
        string _captcha = checkMali.captchaCode.text;
        StartCoroutine(LoginRequest(_email , _pass , _captcha));


    }

    //Get The REsgister input fields, this fields data, captcha fields then call for API for check register
    public void RegisterAcount()
    {
        #region REgester Panel
        string _fullName = register.fullName_Input.text;
        string _nickName = register.nickName_Input.text;
        string _email = checkMali.email_Input.text;
        string _pass = register.password1.text;
        string _pass2 = register.password2.text;
        string _captcha = checkMali.captchaCode.text;

            // Both start empty and are always overwritten by one of the two dropdown pairs below.
            string _gender = "";
            string _country = "";



        #endregion



        // Google or Apple sign-up shows its own gender and country dropdowns, so the captions are
        // read from those instead of the standard ones.
        if (!isCountinueWithGoogle && !isCountinueWithApple)
        {
            _gender = Login_Register_UIhandler.Inctance.GenderDropDown.captionText.text;
            _country =Login_Register_UIhandler.Inctance.CountryDropDown.captionText.text;
        }
        else
        { 
            _gender = Login_Register_UIhandler.Inctance.gender_dropDown_google.captionText.text;
            _country = Login_Register_UIhandler.Inctance.country_dropDown_google.captionText.text;
        }
        StartCoroutine(RegisterRequest(_fullName ,_nickName, _email, _gender, _country, _pass, _pass2, _captcha));
    }

    // Calls for ForgotPassword Api and get some data and status then shows it for player
    public void ForgotPasswordSubmit()
    {
        // Only the email comes from the forgot-password panel; the captcha is read from the shared
        // check-email field.
        string _email = Login_Register_UIhandler.Inctance.sbmitemailInput.text;
        string _captcha = checkMali.captchaCode.text;


        StartCoroutine(ForgotPasswordRequest(_email, _captcha));
    }

    //Calls for Resend Verify Email API
    public void ResendVerifyEmali()
    {
        // Sends the address currently in the check-email field; LoginRequest shows the button that
        // leads here only for error replies whose datediff is 48 or more.
        string _email = checkMali.email_Input.text;
        StartCoroutine(ResendVerificationEmailRequest(_email));
    }

    //Every Time Operates For DropDown menu

    private void OperateDropDown()
    {

        // Skipped while the dropdown has no options, so the sign-in button keeps whatever state
        // DownloadServersList or Start gave it.
        TMP_Dropdown dropDown = Login_Register_UIhandler.Inctance.serverDropDown;
        Button bt = Login_Register_UIhandler.Inctance.signInButton;

        if (dropDown.options.Count > 0)
        {
            dropDownNumber = dropDown.value;
            

            // Once servers are loaded, the button is enabled only if the selected entry is marked
            // enabled; for example, selecting an entry sent with flag 0 greys out sign-in on the
            // next frame.
            if (_serverListDetailsList.Count > 0)
            {
                ServerListDetails servers = _serverListDetailsList[dropDownNumber];
                bt.interactable = servers.isEnabled;
            }

        }
    }
    /// <summary>
    /// Must run after ParsePlayerDetail, since it checks playerData.status instead of RequestData.
    /// The raw JSON is kept in SceneContent for later scenes, and the dropdown index is saved so
    /// DownloadServersList restores it next time.
    /// </summary>
    public void HandleLoginData(string RequestData)
    {
        if (string.IsNullOrEmpty(RequestData))
        {
            return;
        }

        if (playerData.status == "success")
        {

            SceneContent.Get().playerDetails = RequestData;
            // The server returned for the player overrides the server the user picked in the
            // dropdown.
            gameConfig.ServerIp = playerData.server;
            PlayerPrefs.SetInt("DefaultServerNumber", Login_Register_UIhandler.Inctance.serverDropDown.value);
            // Loadinger may be absent in this scene, so it is activated only when an instance
            // exists.
            if (Loadinger.Instance)
            {
                Loadinger.Instance.Activate();
            }
        }
    }
    /// <summary>
    /// When the network is unreachable, the same message goes to both the sign-up and sign-in error
    /// texts and both button captions are reset; otherwise both texts are cleared.
    /// </summary>
    void CheckInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string errorMessage = "Internet connection lost. Please check your network settings and try again.";
            Login_Register_UIhandler.Inctance.SignUpErrorText.text = errorMessage;
            Login_Register_UIhandler.Inctance.signInPasswordText.text = errorMessage;
            Login_Register_UIhandler.Inctance.signUpButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Sign up";
            Login_Register_UIhandler.Inctance.signInButton.transform.transform.GetChild(0).GetComponent<TMP_Text>().text = "Sign in";
        }
        else
        {
            Login_Register_UIhandler.Inctance.SignUpErrorText.text = null;
            Login_Register_UIhandler.Inctance.signInPasswordText.text = null;
        }
    }

    /// <summary>
    /// Sends the stored userToken that the email check saved along with the address and captcha. On
    /// an error status, the server's msg is shown under the input, and on success the configured
    /// submit message is shown; any other status changes nothing.
    /// </summary>
    IEnumerator  ForgotPasswordRequest(string _email, string _captcha)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", Action_Fp);
        form.AddField("email", _email);
        form.AddField("captcha", _captcha);
        // userToken is saved by ChakingEmailRequest, CheckGoogleAcount and CheckAppleAcount, so
        // this field is empty until one of them has succeeded.
        form.AddField("token", PlayerPrefs.GetString("userToken"));

        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
            {

                Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

            }
            else
            {

                string jsonData = www.downloadHandler.text;

                ParseJsonMassage(jsonData);
                if (apiMsg.status == "error")
                {
                    var allDetail = JsonUtility.FromJson<ApiMassage_Response>(jsonData);
                    Login_Register_UIhandler.Inctance.submitEmail_Error.text = allDetail.msg;
                }

                if (apiMsg.status == "success")
                {
                    Login_Register_UIhandler.Inctance.submit_text.text =   Login_Register_UIhandler.Inctance.submitMassage ;
                }


            }
        }
    }

    /// <summary>
    /// A failed request is only logged here; the reachability check below still runs and decides
    /// what the UI shows. Every recognised outcome fetches a new captcha image so the next form
    /// sends a fresh code.
    /// </summary>
    public IEnumerator ChakingEmailRequest(string _email,string _captcha)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", Action_checkEmail);
        form.AddField("email", _email);
        form.AddField("captcha", _captcha);

        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
            {

                Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

            }
            // When the device reports no network, the error text and the "Try Again" caption are
            // shown whatever the request result was.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                string errorMessage = "Internet connection lost. Please check your network settings and try again.";
                Login_Register_UIhandler.Inctance.Email_Error.text = errorMessage;
                Login_Register_UIhandler.Inctance.CountinueButtons[0].transform.GetChild(0).GetComponent<TMP_Text>().text = "Try Again";
               
            }
            else
            {

                Login_Register_UIhandler.Inctance.CountinueButtons[0].transform.GetChild(0).GetComponent<TMP_Text>().text = "CONTINUE";
                if (!string.IsNullOrEmpty(www.error))
                {

                    Debug.LogError("Error ! : " + www.error);
                }
                else
                {

                    string jsonData = www.downloadHandler.text;

                    ParseJson(jsonData);
                    // An error reply is parsed a second time as a message so that its msg can be
                    // shown under the email field.
                    if (response.status == "error")
                    {
                        if (Login_Register_UIhandler.Inctance.Email_Error.text != null) 
                        {
                            Login_Register_UIhandler.Inctance.Email_Error.text = null;
                        }
                        ParseJsonMassage(jsonData);
                        var allDetail = JsonUtility.FromJson<ApiMassage_Response>(jsonData);
                        Login_Register_UIhandler.Inctance.Email_Error.text = allDetail.msg;
                        StartCoroutine(GetTexture());
                    }
                    // Existing account: the email and token are remembered, the panel animator
                    // moves to the password step, and both social-login success markers are reset
                    // to 0 because this is a plain email login.
                    if (response.status == "success" && response.result == "exist")
                    {
                        PlayerPrefs.SetString("Email-username_Holder_NewVersion", _email);
                        Login_Register_UIhandler.Inctance.AllPanels.SetBool("emailExist", true);
                        Login_Register_UIhandler.Inctance.AllPanels.SetBool("backCheckEmail", false);
                        StartCoroutine(GetTexture());
                        PlayerPrefs.SetString("userToken", response.token);
                        PlayerPrefs.SetInt("SuccessfullyGoogleSingIn",0);
                        PlayerPrefs.SetInt("SuccessfullyAppleSingIn",0);
                    }
                    else if (response.status == "success" && response.result == "not_exist")
                    {
                        PlayerPrefs.SetString("Email-username_Holder_NewVersion", "");
                        PlayerPrefs.SetString("userToken", response.token);
                        Login_Register_UIhandler.Inctance.CreatAcountPopUp_Handler(checkMali.email_Input.text);
                        Login_Register_UIhandler.Inctance.checkMailPopUp.SetActive(true);
                        StartCoroutine(GetTexture());


                    }
                }
            }
        }

    }

    /// <summary>
    /// The caption changes to "PLEASE WAIT" before sending and is set back to "Sign in" only on an
    /// error reply; a transport error only logs. The reachability check comes first, so offline
    /// devices always get the connection message.
    /// </summary>
    IEnumerator LoginRequest(string _email, string pass, string captcha)
    {
        WWWForm form = new WWWForm();

        form.AddField("action", Action_SignIn);
        form.AddField("email", _email);
        form.AddField("password", pass);
        form.AddField("captcha", captcha);
        form.AddField("ver", gameConfig.ServerVersion);
        // The token comes from the preceding email check, so sign-in expects CheckEmail to have
        // succeeded in this or an earlier session.
        form.AddField("token", PlayerPrefs.GetString("userToken"));
        form.AddField("auth.google", "true");
     
        





        Login_Register_UIhandler.Inctance.signInButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "PLEASE WAIT";
        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {

            www.downloadHandler = new DownloadHandlerBuffer();
            yield return www.SendWebRequest();

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                string errorMessage = "Internet connection lost. Please check your network settings and try again.";
                    Login_Register_UIhandler.Inctance.signInPasswordText.text = errorMessage;
                    Login_Register_UIhandler.Inctance.signInButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Try Again";
                }
                else if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error)) 
                {
                
                Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);
            }
            else
            {
                string jsonData = www.downloadHandler.text;
                ParsePlayerDetail(jsonData);
                // Any status other than "error", including a missing one, counts as success and
                // goes on to HandleLoginData.
                if (playerDetail.status != "error")
                {
                    HandleLoginData(jsonData);
                    Login_Register_UIhandler.Inctance.signInPasswordText.text = "";
                    PlayerPrefs.SetString("userVersion", GameConfig.Get().UserVersion);
                }
                else
                {
                    ParseJsonMassage(jsonData);
                    var allDetail = JsonUtility.FromJson<ApiMassage_Response>(jsonData);
                    Login_Register_UIhandler.Inctance.signInPasswordText.text = allDetail.msg;
                    Login_Register_UIhandler.Inctance.signInButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Sign in";
                    // datediff arrives as text; TryParse leaves 0 when it cannot be parsed. For
                    // example, "72" gives 72 and shows the resend-verification button, while "" or
                    // "abc" gives 0 and keeps it hidden.
                    int.TryParse(playerDetail.datediff, out int resultInt);
                    if (resultInt >= 48)
                    {
                        Login_Register_UIhandler.Inctance.resendEmailVerification.SetActive(true);
                    }
                }
                // Only on success and when the remember option is on, the typed password is
                // written to PlayerPrefs under DefaultPassword.
                if (playerDetail.status != "error" && Login_Register_UIhandler.Inctance.rememberPassword)
                {

                PlayerPrefs.SetString("DefaultPassword", Login_Register_UIhandler.Inctance.password.text);
                }
            }
        }
    }

    /// <summary>
    /// Builds the sign-up form from the values that RegisterAcount read, adds auth fields that
    /// depend on the login route, and posts it. Success moves the UI to the sign-in page; an error
    /// shows the server msg and restores the "Sign up" caption.
    /// </summary>
    IEnumerator RegisterRequest(string _fullname,string _nickName, string _email, string gender, string country, string _pass, string _pass2, string _captcha)
    {
        #region  REgister Panel

        WWWForm form = new WWWForm();
        form.AddField("action", "signup");
        form.AddField("nickname", _nickName);
        form.AddField("email", _email);
        form.AddField("gender", gender);
        form.AddField("country", country);
        form.AddField("pass", _pass);
        form.AddField("password2", _pass2);
        form.AddField("refralcode", "");
        form.AddField("agreemenet", "on");
        form.AddField("sign", "");
        form.AddField("captcha", _captcha);
        form.AddField("ver", gameConfig.ServerVersion);
        form.AddField("token", PlayerPrefs.GetString("userToken"));
        #endregion
        // Google is checked before Apple, so if both flags are set the Google fields and fullname
        // input are used. Apple sign-up takes the full name from PlayerPrefs "appleFullname"
        // instead of the input field.
        if (isCountinueWithGoogle == true)
        {
            form.AddField("auth.google", "true");
            form.AddField("fullname", _fullname);
        }
        else if (isCountinueWithApple == true)
        {
            form.AddField("auth.apple", "true");
            form.AddField("fullname", PlayerPrefs.GetString("appleFullname"));
        }
        else
        {
            form.AddField("auth.google", "false");
            form.AddField("fullname", _fullname);

        }



        Login_Register_UIhandler.Inctance.signUpButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Please wait";

        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {

            www.downloadHandler = new DownloadHandlerBuffer();
            // The Google route reads the id_token that GoogleAuth saved, so this needs a completed
            // Google sign-in; the Apple route uses the token stored by CheckAppleAcount.
            if (isCountinueWithGoogle == true)
            {
                www.SetRequestHeader("Authorization", "Bearer " + GoogleAuth.SavedAuth.TokenResponse.id_token);
            }
            if (isCountinueWithApple == true)
            {
                www.SetRequestHeader("Authorization", "Bearer " + appleAccToken);
            }
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
            {

                Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

            }


            // An offline device gets the connection message in its own text field while the
            // sign-up error text is cleared, so only one of the two messages shows.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                string errorMessage = "Internet connection lost. Please check your network settings and try again.";

                Login_Register_UIhandler.Inctance.InternetConnectionError.text = errorMessage;
                Login_Register_UIhandler.Inctance.SignUpErrorText.text = null;
                Login_Register_UIhandler.Inctance.signUpButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Try Again";


            }
            else
            {
                if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
                {

                    Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

                }
                else
                {

                    string jsonData = www.downloadHandler.text;
                    ParsePlayerDetail(jsonData);
                    // On success the email is remembered, the page switches from the email check
                    // to sign-in, and the animator flag marks the email as existing, matching the
                    // state ChakingEmailRequest sets for known addresses.
                    if (playerDetail.status != "error")
                    {
                        HandleLoginData(jsonData);
                        Login_Register_UIhandler.Inctance.SignUpErrorText.text = "";
                        PlayerPrefs.SetString("Email-username_Holder_NewVersion", checkMali.email_Input.text);

                        Login_Register_UIhandler.Inctance.CheckEmailPage.SetActive(false);
                        Login_Register_UIhandler.Inctance.SignInPage.SetActive(true);

                        Login_Register_UIhandler.Inctance.AllPanels.SetBool("emailExist", true);


                    }
                    else
                    {

                        // The error reply is parsed as a message, and the connection text is
                        // cleared so only the server's reason is shown.
                        ParseJsonMassage(jsonData);
                        var allDetail = JsonUtility.FromJson<ApiMassage_Response>(jsonData);
                        Login_Register_UIhandler.Inctance.SignUpErrorText.text = allDetail.msg;
                        Login_Register_UIhandler.Inctance.InternetConnectionError.text = null;
                        Login_Register_UIhandler.Inctance.signUpButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Sign up";
                    }

                    Debug.Log("Response = " + jsonData);

                }

            }
        }
    }


    /// <summary>
    /// Downloads the captcha image and shows it; a failed download is only logged and the previous
    /// image stays on screen.
    /// </summary>
    IEnumerator GetTexture()
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(GameConfig.Get().panelBaseURL + "captcha.aspx");

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {

            Texture2D myTexture = DownloadHandlerTexture.GetContent(www);

            // The rect covers the whole texture, and new Vector2() places the pivot at the
            // bottom-left corner (0,0).
            Sprite newSprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), new Vector2());

            camptchaImage.sprite = newSprite;


        }


    }

  

    /// <summary>
    /// Replaces the country dropdown options with each entry's text, in the order the server sent
    /// them; on failure the dropdown keeps its existing options.
    /// </summary>
    IEnumerator LoadCountiesJSON()
    {
        UnityWebRequest www = UnityWebRequest.Get(GameConfig.Get().panelBaseURL + "inc/ajax.aspx?action=list_countries");

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
        {

            Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

        }
        else
        {
            // Newtonsoft is used here because the reply is a top-level JSON array, which
            // JsonUtility cannot parse directly.
            List<Country> CountryData = JsonConvert.DeserializeObject<List<Country>>(www.downloadHandler.text);

            TMP_Dropdown dropDown = Login_Register_UIhandler.Inctance.CountryDropDown;
            dropDown.ClearOptions();
            List<string> options = new List<string>();

            foreach (Country country in CountryData)
            {

                options.Add(country.text);

            }


            dropDown.AddOptions(options);
        }


    }

    /// <summary>
    /// Fetches the gender list, deserializes it, clears the options of register.gender_dropDown and
    /// prints the raw JSON.
    /// </summary>
    IEnumerator LoadGenderJSON()
    {
        UnityWebRequest www = UnityWebRequest.Get(GameConfig.Get().panelBaseURL + "inc/ajax.aspx?action=list_gender");

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
        {

            Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

        }
        else
        {
            string jsonData = www.downloadHandler.text;



            List<Gender> GenderData = JsonConvert.DeserializeObject<List<Gender>>(jsonData);


            register.gender_dropDown.ClearOptions();
            print(jsonData);

        }
    }

    /// <summary>
    /// Gets the server list from endPointBaseURL. On failure it disposes the request, waits one
    /// second, keeps the dropdown and sign-in button disabled and starts itself again, so it keeps
    /// retrying until a request succeeds.
    /// </summary>
    IEnumerator DownloadServersList()
    {
        Login_Register_UIhandler.Inctance.serverDropDown.interactable = false;
        UnityWebRequest www = UnityWebRequest.Get(GameConfig.Get().endPointBaseURL + "index.aspx?action=servers2");
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            www.Dispose();
            yield return new WaitForSeconds(1f);
            Login_Register_UIhandler.Inctance.serverDropDown.interactable = false ;
            Login_Register_UIhandler.Inctance.signInButton.interactable = false;
            StartCoroutine(DownloadServersList());
        }
        else
        {
            Login_Register_UIhandler.Inctance.serverDropDown.interactable = true;
            Login_Register_UIhandler.Inctance.signInButton.interactable = true;
            // The reply holds entries separated by '|', each one "name,address,flag", where "1"
            // means enabled. For example, "A,hostA,1|B,hostB,0|" splits into three parts, the
            // empty last part is skipped, and the options become "A : Active" and "B : Disable".
            string[] servers = www.downloadHandler.text.Split('|');
            www.Dispose();
            Login_Register_UIhandler.Inctance.serverDropDown.ClearOptions();

            List<string> options = new List<string>();

          

            for (int i = 0; i < servers.Length; i++)
            {
                if (servers[i] == "" || servers[i] == " ")
                {
                    continue;
                }
                // Each entry is expected to have at least three comma-separated parts; indexes 0
                // to 2 are read without a length check.
                string[] serverDetail = servers[i].Split(',');

               ServerListDetails listDetail = new ();

                listDetail.serverName = serverDetail[0];
                listDetail.serverIp = serverDetail[1];
                listDetail.isEnabled = serverDetail[2]=="1";

                _serverListDetailsList.Add(listDetail);

                string status = listDetail.serverName + " : " + (listDetail.isEnabled ? "Active" : "Disable");
                options.Add(status);
            }
             Login_Register_UIhandler.Inctance.serverDropDown.AddOptions(options);

            // The first enabled entry is selected without firing dropdown events and becomes
            // GameConfig's server IP. The value saved by HandleLoginData (default 0) is then set
            // through the normal setter, which notifies listeners, so the dropdown shows the last
            // used server while ServerIp stays the first enabled one until LoginAcount reads the
            // dropdown again.
            var AtiveIp = _serverListDetailsList.First(x => x.isEnabled );

            int index =_serverListDetailsList.IndexOf(AtiveIp);
            Login_Register_UIhandler.Inctance.serverDropDown.SetValueWithoutNotify(index);
            GameConfig.Get().ServerIp = AtiveIp.serverIp;
            Login_Register_UIhandler.Inctance.serverDropDown.value = PlayerPrefs.GetInt("DefaultServerNumber");

        }
       


    }


    /// <summary>
    /// The action is passed in the URL query, not as a form field. Only a success status changes
    /// the UI: it clears both sign-in error texts and hides the resend button, while an error is
    /// only printed.
    /// </summary>
    IEnumerator ResendVerificationEmailRequest(string _email)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", _email);
        form.AddField("token", PlayerPrefs.GetString("userToken"));

        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx?action=resend_verification", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            yield return www.SendWebRequest();


            if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
            {

                Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

            }
            else
            {

                if (www.result != UnityWebRequest.Result.Success || !string.IsNullOrEmpty(www.error))
                {

                    Debug.LogError("Error ! : " + www.error + " : " + www.downloadHandler.text);

                }
                else
                {

                    string jsonData = www.downloadHandler.text;

                    // The reply is read through the same parsed type as the email check, so it
                    // overwrites the shared response field.
                    ParseJson(jsonData);
                    if (response.status == "error")
                    {

                        print(jsonData);
                    }
                    if (response.status == "success" )
                    {
                        print(jsonData);

                        Login_Register_UIhandler.Inctance.SignInErrorText.text = "";
                        Login_Register_UIhandler.Inctance.signInPasswordText.text = "";
                        Login_Register_UIhandler.Inctance.resendEmailVerification.SetActive(false);
                    }

                }

            }
        }


    }
    /// <summary>
    /// Checks whether a Google account is registered, using the Google token as the Authorization
    /// header. Any unsuccessful request result is reported as a lost connection. An existing
    /// account sets the Google flag and continues straight to SignInWithGoogleAcount, and an
    /// unknown one opens the create-account popup with googleMail.
    /// </summary>
    public IEnumerator CheckGoogleAcount(string accToken)
    {
        WWWForm form = new WWWForm();

        form.AddField("action", "check_email");
        form.AddField("auth.google", "true");
        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Authorization", "Bearer " + accToken);
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                string errorMessage = "Internet connection lost. Please check your network settings and try again.";
                Login_Register_UIhandler.Inctance.Email_Error.text = errorMessage;
                Login_Register_UIhandler.Inctance.CountinueButtons[0].transform.GetChild(0).GetComponent<TMP_Text>().text = "Try Again";
            }
            else
            {
                if (www.isNetworkError)
                {
                    Debug.Log(www.error);
                }
                else
                {


                    string jsonData = www.downloadHandler.text;
                    ParseJson(jsonData);
                    if (response.status == "error")
                    {
                        print(jsonData);
                        Login_Register_UIhandler.Inctance.GoogleSignInButtonText.text = "Try Again";

                    }
                    if (response.status == "success" && response.result == "exist")
                    {
                        isCountinueWithGoogle = true;
                        // The success marker is saved in the same frame that the sign-in coroutine
                        // starts, before its reply arrives.
                        StartCoroutine(SignInWithGoogleAcount(accToken));
                        PlayerPrefs.SetInt("SuccessfullyGoogleSingIn", 1);

                    }
                    else if (response.status == "success" && response.result == "not_exist")
                    {
                        // The token saved here is the one RegisterRequest sends when the user
                        // finishes the sign-up popup.
                        PlayerPrefs.SetString("Email-username_Holder_NewVersion", "");
                        PlayerPrefs.SetString("userToken", response.token);
                        Login_Register_UIhandler.Inctance.CreatAcountPopUp_Handler(googleMail);
                        Login_Register_UIhandler.Inctance.checkMailPopUp.SetActive(true);
                        print("not exist");
                    }
                }

            }
        }
    }
    /// <summary>
    /// Signs in with the Google token instead of email and password; nothing is shown when the
    /// device reports no network. The result handling matches LoginRequest, except that the error
    /// msg goes to the sign-in text only while the check-email page is hidden.
    /// </summary>
    public IEnumerator SignInWithGoogleAcount(string accToken)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "signin");
        form.AddField("ver", gameConfig.ServerVersion);
        form.AddField("auth.google", "true");

        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Authorization", "Bearer " + accToken);
            yield return www.SendWebRequest();

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (www.isNetworkError)
                {
                    Debug.Log(www.error);
                    Login_Register_UIhandler.Inctance.SignInErrorText.text = "Please check your Internet connection...";

                }
                else
                {

                    string jsonData = www.downloadHandler.text;

                    ParsePlayerDetail(jsonData);

                    if (playerDetail.status != "error")
                    {
                        HandleLoginData(jsonData);
                        Login_Register_UIhandler.Inctance.signInPasswordText.text = "";
                        Login_Register_UIhandler.Inctance.Email_Error.text = "";
                    }
                    else
                    {

                        ParseJsonMassage(jsonData);
                        var allDetail = JsonUtility.FromJson<ApiMassage_Response>(jsonData);
                        // While the check-email page is still showing, the password page is not
                        // visible, so the message is shown under the email field instead, but only
                        // when datediff is 48 or more.
                        if (Login_Register_UIhandler.Inctance.CheckEmailPage.activeSelf == false)
                        {
                            Login_Register_UIhandler.Inctance.signInPasswordText.text = allDetail.msg;
                        }
                        Login_Register_UIhandler.Inctance.signInButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Sign in";
                        int.TryParse(playerDetail.datediff, out int resultInt);
                        if (resultInt >= 48)
                        {
                        Login_Register_UIhandler.Inctance.resendEmailVerification.SetActive(true);
                            Login_Register_UIhandler.Inctance.Email_Error.text = allDetail.msg;
                        }

                    }

                }

            }

        }
    }

    /// <summary>
    /// Stores the Apple token before the request so RegisterRequest can use it later. Both success
    /// branches set the Apple flag, which makes a following sign-up send auth.apple with this
    /// token; an existing account goes on to SignInWithAppleAcount.
    /// </summary>
    public IEnumerator CheckAppleAcount(string accToken)
    {
        appleAccToken = accToken;
        WWWForm form = new WWWForm();

        form.AddField("action", "check_email");
        form.AddField("auth.apple", "true");
        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Authorization", "Bearer " + accToken);
            yield return www.SendWebRequest();

            if (www.isNetworkError)
            {
                Debug.Log(www.error);
            }
            else
            {


                string jsonData = www.downloadHandler.text;
                ParseJson(jsonData);
                if (response.status == "error")
                {
                    print(jsonData);
                }
                if (response.status == "success" && response.result == "exist")
                {
                    isCountinueWithApple = true;
                    StartCoroutine(SignInWithAppleAcount(accToken));
                    PlayerPrefs.SetInt("SuccessfullyAppleSingIn", 1);
                    print(jsonData);

                }
                else if (response.status == "success" && response.result == "not_exist")
                {
                    isCountinueWithApple = true;
                    PlayerPrefs.SetString("Email-username_Holder_NewVersion", "");
                    PlayerPrefs.SetString("userToken", response.token);
                    // The popup is filled with the address kept in PlayerPrefs "appleEmail", not
                    // with the appleMail field.
                    Login_Register_UIhandler.Inctance.CreatAcountPopUp_Handler(PlayerPrefs.GetString("appleEmail"));
                    Login_Register_UIhandler.Inctance.checkMailPopUp.SetActive(true);
                    print(jsonData);
                }
            }

        }
    }
    /// <summary>
    /// Same flow as SignInWithGoogleAcount but sends auth.apple; the printed replies are the only
    /// difference in handling.
    /// </summary>
    public IEnumerator SignInWithAppleAcount(string accToken)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "signin");
        form.AddField("ver", gameConfig.ServerVersion);
        form.AddField("auth.apple", "true");

        using (UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().panelBaseURL + "inc/ajax.aspx", form))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Authorization", "Bearer " + accToken);
            yield return www.SendWebRequest();

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (www.isNetworkError)
                {
                    Debug.Log(www.error);
                    Login_Register_UIhandler.Inctance.SignInErrorText.text = "Please check your Internet connection...";

                }
                else
                {
                    string jsonData = www.downloadHandler.text;

                    ParsePlayerDetail(jsonData);

                    print(jsonData);
                    if (playerDetail.status != "error")
                    {
                        print(jsonData);
                        HandleLoginData(jsonData);
                        Login_Register_UIhandler.Inctance.signInPasswordText.text = "";
                        Login_Register_UIhandler.Inctance.Email_Error.text = "";
                    }
                    else
                    {
                        print(jsonData);
                        ParseJsonMassage(jsonData);
                        var allDetail = JsonUtility.FromJson<ApiMassage_Response>(jsonData);
                        if (Login_Register_UIhandler.Inctance.CheckEmailPage.activeSelf == false)
                        {
                            Login_Register_UIhandler.Inctance.signInPasswordText.text = allDetail.msg;
                        }
                        Login_Register_UIhandler.Inctance.signInButton.transform.GetChild(0).GetComponent<TMP_Text>().text = "Sign in";
                        // Same threshold as LoginRequest: a datediff of 48 or more shows the
                        // resend button and also puts the msg under the email field.
                        int.TryParse(playerDetail.datediff, out int resultInt);
                        if (resultInt >= 48)
                        {
                            Login_Register_UIhandler.Inctance.resendEmailVerification.SetActive(true);
                            Login_Register_UIhandler.Inctance.Email_Error.text = allDetail.msg;

                        }
                    }

                }

            }

        }
    }


    /// <summary>
    /// On Tab, focus moves to the selectable below the current one in UI navigation order. A legacy
    /// InputField target also gets a simulated click so it starts editing; other selectables,
    /// including TMP input fields, are only selected.
    /// </summary>
    void TabButtonFunction()
    {
        if (Input.GetKeyDown(KeyCode.Tab) && system.currentSelectedGameObject != null)
        {
            Selectable next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

            if (next != null)
            {

                InputField inputfield = next.GetComponent<InputField>();
                if (inputfield != null)
                    inputfield.OnPointerClick(new PointerEventData(system));

                system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
            }
        }
    }    
}
