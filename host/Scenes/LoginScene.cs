// Scene "0-Login", composed from the game's classes with the objects and references its jobs read: the loading
// overlay, the new login (check e-mail, sign in, three-step sign-up, forgot password, Google and Apple buttons)
// with its UI handler, the old login panel (password or wallet) with the wallet, and the debug tap counter.
// The settings assets in the managers' fields are the ones GameConfig.Get(), PlayerData.Get(), SceneContent.Get()
// and Settings.Get() return, as Unity's inspector references the one asset.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WalletConnectSharp.Unity;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the login scene in dependency order. The loading overlay comes first.
        /// BuildNewLogin must run before CanvasAdjust is added, because CanvasAdjust takes the
        /// input fields that method returns. The old login panel then goes onto the same canvas.
        /// </summary>
        static void BuildLogin()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            // The scene's one EventSystem, which Unity UI needs so that input reaches the buttons,
            // dropdowns and input fields built below.
            Compose.Object("EventSystem").Add<EventSystem>();

            var loading = Compose.Canvas("Loadinger").gameObject; // active at start; its Start hides it
            // Loadinger's text and background image are children of its own canvas, so hiding that
            // canvas object hides both.
            loading.Add<Loadinger>(("loadingText", Compose.Text("Loading Text", loading.transform)),
                ("backImage", Compose.Image("Back Image", loading.transform)));

            var canvas = Compose.Canvas("Login Canvas");
            var inputs = BuildNewLogin(canvas.transform);
            // CanvasAdjust receives the canvas RectTransform and the eight input fields from the
            // new login; none of the old panel's fields are passed.
            canvas.gameObject.Add<CanvasAdjust>(("canvasRectTransform", canvas.GetComponent<RectTransform>()), ("inputField", inputs));
            BuildOldLogin(canvas.transform);
        }

        /// <summary>LoginManager_New and Login_Register_UIhandler with their pages; returns the input fields.</summary>
        static TMP_InputField[] BuildNewLogin(Transform canvas)
        {
            // The root holds both managers and later the AllPanels Animator and LoginPanelClips,
            // so all of them share one GameObject.
            var root = Compose.Ui("New Login", canvas);
            // The bare component exists from here so the buttons below can bind its methods before
            // its field values are supplied.
            var login = root.Add<LoginManager_New>();
            var ui = root.Add<Login_Register_UIhandler>();
            TMP_Text Label(string name, Transform parent, string text = "") => Compose.Text(name, parent, text);
            // Btn passes its name twice, so each button's label text equals its object name, for
            // example "Sign In".
            Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction call) => Compose.Button(name, parent, name, call);

            // Check Email and Sign In pages start active; the popup, forgot-password, sign-up and
            // Google sign-up pages are built with active false and start hidden.
            var check = Compose.Ui("Check Email Page", root.transform);
            var email = Compose.Input("Email", check.transform);
            // Captcha sits under the root rather than a page, so showing or hiding a page leaves
            // it as it is.
            var captcha = Compose.Input("Captcha", root.transform);
            var signIn = Compose.Ui("Sign In Page", root.transform);
            var password = Compose.Input("Password", signIn.transform);
            password.contentType = TMP_InputField.ContentType.Password;
            // The remember button's "Check" child, built inactive further down and passed as
            // rememberPassword_check, is the mark RememberPassword_check works with.
            var remember = Btn("Remember Password", signIn.transform, ui.RememberPassword_check);
            var resend = Btn("Resend Verification", signIn.transform, login.ResendVerifyEmali).gameObject;
            Btn("Forgot Password", signIn.transform, ui.open_close_ForgotPassword);

            var popup = Compose.Ui("Check Mail PopUp", root.transform, false);
            var popupText = Label("Message", popup.transform, "There is no account with */*/* yet. Create one?");
            Btn("Create Account", popup.transform, ui.CreatAcount);

            var forgot = Compose.Ui("Forget Password Page", root.transform, false);
            var submitEmail = Compose.Input("Submit Email", forgot.transform);

            // Sign-up: three steps on the register page, whose clips Ui_Animation_events and LoginPanelClips follow.
            var signUp = Compose.Ui("Sign Up Page", root.transform, false);
            var registerPage = Compose.Ui("Register Page", signUp.transform);
            var registerAnimator = registerPage.Add<Animator>();
            var events = registerPage.Add<Ui_Animation_events>();
            // The list order is the step order. The list goes to the handler as RegisterParts, and
            // LoginPanelClips shows or hides index 2 for step three.
            var parts = new List<GameObject> { Compose.Ui("Part 1", registerPage.transform), Compose.Ui("Part 2", registerPage.transform), Compose.Ui("Part 3", registerPage.transform) };
            var fullName = Compose.Input("Full Name", parts[0].transform);
            var gender = Compose.Dropdown("Gender", parts[0].transform);
            // Option index 0 is the "Select Gender..." prompt, so the three real choices are
            // indices 1 to 3.
            gender.AddOptions(new List<string> { "Select Gender...", "Male", "Female", "Other" });
            var country = Compose.Dropdown("Country", parts[0].transform);
            var password1 = Compose.Input("Password 1", parts[1].transform);
            var password2 = Compose.Input("Password 2", parts[1].transform);
            var nickName = Compose.Input("Nickname", parts[2].transform);
            var terms = Btn("Terms", parts[2].transform, ui.TermAndCondition_check);
            var signUpButton = Btn("Sign Up", parts[2].transform, login.RegisterAcount).gameObject;

            var google = Compose.Ui("Google", root.transform);
            // No listener is attached to the Google button here; the handler receives the button
            // and its text through GoogleSignInButton and GoogleSignInButtonText.
            var googleSignIn = Btn("Continue With Google", google.transform, null);
            var googleSignUp = Compose.Ui("Google Sign Up Page", root.transform, false);
            var version = Btn("Version", root.transform, null);
            // The debug console object is built under the root with active false. The Version
            // button's click, wired next, calls ShowLoginUpdate, which is the tap counter's entry
            // point.
            var debugTaps = root.Add<LoginDebugManager>(("debuggerObj", Compose.Object("Debug Console", root, false)));
            Compose.Wire(version.onClick, debugTaps.ShowLoginUpdate);
            var apple = Compose.Ui("Continue With Apple", root.transform).Add<AppleManager>();
            // The Button goes on the same GameObject as AppleManager, so clicking that object
            // calls its SignIn.
            Compose.Wire(apple.gameObject.Add<Button>().onClick, apple.SignIn);
            var appleSignIn = Compose.Ui("Sign In With Apple", root.transform).Add<AppleSignInManager>();
            Compose.Wire(appleSignIn.gameObject.Add<Button>().onClick, appleSignIn.SignIn);

            // The named field values go in only here, since they reference the pages, inputs and
            // labels built above. The terms mark is the inactive "Check" child of the Terms
            // button.
            login.gameObject.Add<LoginManager_New>(("gameConfig", GameConfig.Get()), ("playerData", PlayerData.Get()),
                ("Settings", Settings.Get()), ("sceneContent", SceneContent.Get()),
                ("camptchaImage", Compose.Image("Captcha Image", root.transform)),
                ("checkMali", new CheckMali { email_Input = email, captchaCode = captcha }),
                ("register", new Register
                {
                    fullName_Input = fullName, nickName_Input = nickName, gender_dropDown = gender, country_dropDown = country,
                    password1 = password1, password2 = password2, Check_Object = Compose.Object("Check", terms.gameObject, false),
                }));
            // CountinueButtons holds three buttons in step order: the check-email Continue calls
            // login.CheckEmail, and the part 1 and part 2 Continues call the handler's step
            // methods. Step three ends with the Sign Up button instead. AllPanels is a new
            // Animator on the root, and its "forgetPassword" bool is what LoginPanelClips reads.
            // VersionNumber reuses the Version button's own label.
            ui.gameObject.Add<Login_Register_UIhandler>(("CheckEmailPage", check), ("SignInPage", signIn), ("SignUpPage", signUp),
                ("checkMailPopUp", popup), ("CreatAcountMsgText", popupText), ("ForgetPasswordPage", forgot), ("GoogleSignUpPage", googleSignUp),
                ("GoogleSignInButton", googleSignIn), ("GoogleSignInButtonText", googleSignIn.GetComponentInChildren<TMP_Text>()),
                ("GoogleSignOutButton", Btn("Google Sign Out", google.transform, null)), ("GoogleBtnAnimation", google.Add<Animator>()),
                ("GoogleSinupButton", Btn("Google Sign Up", googleSignUp.transform, null)),
                ("gender_dropDown_google", Compose.Dropdown("Gender", googleSignUp.transform)),
                ("country_dropDown_google", Compose.Dropdown("Country", googleSignUp.transform)),
                ("sbmitemailInput", submitEmail), ("submitEmailButton", Btn("Submit", forgot.transform, login.ForgotPasswordSubmit)),
                ("RegisterPage", registerPage), ("RegisterParts", parts), ("RegisterAnimator", registerAnimator), ("AllPanels", root.Add<Animator>()),
                ("CountinueButtons", new List<Button> { Btn("Continue", check.transform, login.CheckEmail),
                    Btn("Continue", parts[0].transform, ui.part1_countinue), Btn("Continue", parts[1].transform, ui.part2_countinue) }),
                ("signUpButton", signUpButton), ("CountryDropDown", country), ("GenderDropDown", gender),
                ("VersionNumber", version.GetComponentInChildren<TMP_Text>()), ("serverDropDown", Compose.Dropdown("Servers", signIn.transform)),
                ("signInButton", Btn("Sign In", signIn.transform, login.LoginAcount)), ("password", password),
                ("rememberPassword_check", Compose.Object("Check", remember.gameObject, false)), ("resendEmailVerification", resend),
                ("Email_Error", Label("Email Error", check.transform)), ("captcha_Error", Label("Captcha Error", root.transform)),
                ("FullName_Error", Label("Full Name Error", parts[0].transform)), ("nickName_Error", Label("Nickname Error", parts[2].transform)),
                ("password_Error", Label("Password Error", parts[1].transform)), ("confimPassword_Error", Label("Confirm Error", parts[1].transform)),
                ("submitEmail_Error", Label("Submit Email Error", forgot.transform)), ("submit_text", Label("Submit Text", forgot.transform)),
                ("SignUpErrorText", Label("Sign Up Error", signUp.transform)), ("InternetConnectionError", Label("Connection Error", root.transform)),
                ("SignInErrorText", Label("Sign In Error", signIn.transform)), ("signInPasswordText", Label("Password Error", signIn.transform)),
                ("FullName_ERMessage", "Please enter your first and last name."), ("nickName_ERMessage", "Up to 9 characters, no spaces."),
                ("Email_ERMessage", "Please enter a valid email."), ("passwordIsEmpty_ERMessage", "Please enter a password."),
                ("passwordNotValid_ERMessage", "8 characters or more, with an uppercase letter and a digit."),
                ("passwordIsNotMatch_ERMessage", "The passwords do not match."), ("confimPassword_ERMessage", "The passwords do not match."),
                ("submitEmail_ErrorMessage", "Please enter a valid email."), ("submitMassage", "Check your email for the link to reset your password."));
            // Added last, once the handler's fields are set, because its Update reads AllPanels,
            // RegisterAnimator, RegisterParts and ForgetPasswordPage from the handler.
            root.Add<LoginPanelClips>(("ui", ui), ("events", events));
            // The order of this array is the order in which CanvasAdjust's inputField receives the
            // eight fields.
            return new[] { email, captcha, password, submitEmail, fullName, nickName, password1, password2 };
        }

        /// <summary>The old login panel (LoginManager): password or wallet sign-in, with the wallet object beside it.</summary>
        static void BuildOldLogin(Transform canvas)
        {
            var root = Compose.Ui("Old Login", canvas);
            var old = root.Add<LoginManager>();
            var wallet = Compose.Object("Wallet Connect");
            // The wallet object is built with no parent, at the scene root rather than under the
            // login canvas, and carries both WalletConnect and LoadMarketCode.
            var walletConnect = wallet.Add<WalletConnect>();
            var market = wallet.Add<LoadMarketCode>();

            // The password and MetaMask parts each get a CanvasGroup and go to LoginManager as
            // passwordPart and metaMaskPart; ActivePasswordLogin and ActiveMetamaskLogin below
            // switch between them.
            var passwordPart = Compose.Ui("Password Part", root.transform).Add<CanvasGroup>();
            var user = Compose.Input("User Name", passwordPart.transform);
            var pass = Compose.Input("Password", passwordPart.transform);
            pass.contentType = TMP_InputField.ContentType.Password;
            var metaMaskPart = Compose.Ui("MetaMask Part", root.transform).Add<CanvasGroup>();
            var connected = Compose.Ui("Connected", metaMaskPart.transform);
            var address = Compose.Text("Wallet Address", connected.transform);
            // Connect calls LoadMarketCode.ShowWalletAddress on the wallet object, while
            // Disconnect, inside the Connected part, calls the old manager's ClearMetamaskSession.
            Compose.Button("Connect Wallet", metaMaskPart.transform, "Connect Wallet", market.ShowWalletAddress);
            Compose.Button("Disconnect Wallet", connected.transform, "Disconnect", old.ClearMetamaskSession);
            Compose.Button("Password Login", root.transform, "Password", old.ActivePasswordLogin);
            Compose.Button("MetaMask Login", root.transform, "MetaMask", old.ActiveMetamaskLogin);
            var loginButton = Compose.Button("Login", root.transform, "Login", old.doLogin);
            loginButton.gameObject.Add<CanvasGroup>();
            // This single dropdown fills both serverDetailsDropDown and serverDropDown, and its
            // Image is passed as _dropdownImage.
            var servers = Compose.Dropdown("Servers", root.transform);
            var errorLabel = Compose.Ui("Error", root.transform, false);

            // The wallet address text is shared: LoadMarketCode writes it as WalletAddressText and
            // LoginManager holds it as connectedWalletText.
            market.gameObject.Add<LoadMarketCode>(("WalletAddressText", address));
            // The user field goes in twice, as _userNameField and userNameInputFiled. The email
            // and pass fields are the inputs' text components cast to TextMeshProUGUI, so the cast
            // throws if Compose.Input gives another text type. The error label is built inactive,
            // and its Error Text child is inside it.
            old.gameObject.Add<LoginManager>(("GameConfig", GameConfig.Get()), ("sceneContent", SceneContent.Get()), ("Settings", Settings.Get()),
                ("rememberToggle", Compose.Toggle("Remember", passwordPart.transform)), ("termsToggle", Compose.Toggle("Terms", root.transform)),
                ("enableServerColor", Color.green), ("disableServerColor", Color.red),
                ("loadingServerTextObject", Compose.Text("Loading Servers", root.transform, "Loading servers ...").gameObject),
                ("serverDetailsDropDown", servers), ("serverDropDown", servers), ("_dropdownImage", servers.GetComponent<Image>()),
                ("loginButton", loginButton), ("wait", loginButton.GetComponentInChildren<TextMeshProUGUI>()),
                ("userVersionText", Compose.Text("Version", root.transform)), ("DebugConsole", Compose.Object("Debug Console", root, false)),
                ("_userNameField", user), ("userNameInputFiled", user), ("_passField", pass), ("passReal", pass.gameObject),
                ("email", (TextMeshProUGUI)user.textComponent), ("pass", (TextMeshProUGUI)pass.textComponent),
                ("errorLable", errorLabel), ("errorText", Compose.Text("Error Text", errorLabel.transform)),
                ("passwordPart", passwordPart), ("metaMaskPart", metaMaskPart), ("metaMaskConnectedPart", connected),
                ("metaMaskNotConnectedPart", Compose.Text("Not Connected", metaMaskPart.transform, "Connect your wallet").gameObject),
                ("connectedWalletText", address), ("_walletConnect", walletConnect), ("_loadMarketCode", market));
        }
    }

    /// <summary>
    /// Plays the part of the login panels' animation clips (editor assets, absent here): the forgot-password page shows
    /// while AllPanels' "forgetPassword" is set; the step-1 clip ends with its event part2startEvent; the step-3 page
    /// shows, with its event part3startEvent, while the register animator's "Part3Run" is set.
    /// </summary>
    public class LoginPanelClips : MonoBehaviour
    {
        public Login_Register_UIhandler ui;
        public Ui_Animation_events events;

        void Update()
        {
            // This runs every frame, so any other SetActive call on the forgot-password page is
            // overridden on the next frame to match the bool.
            ui.ForgetPasswordPage.SetActive(ui.AllPanels.GetBool("forgetPassword"));
            // part2startEvent is called on every frame that Part1Run stays true, not once.
            if (ui.RegisterAnimator.GetBool("Part1Run")) events.part2startEvent();
            bool part3 = ui.RegisterAnimator.GetBool("Part3Run");
            // Stops when step three's visibility already matches the bool. For example, when
            // Part3Run turns true, Parts[2] is still inactive, so it is shown and the event fires;
            // on the next frame the two match and the method returns here.
            if (part3 == ui.RegisterParts[2].activeSelf) return;
            ui.RegisterParts[2].SetActive(part3);
            // Hiding step three (part3 false) raises no event; only the change to shown calls
            // part3startEvent.
            if (part3) events.part3startEvent();
        }
    }
}
