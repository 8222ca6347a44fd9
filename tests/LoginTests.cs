/*
 * Tests scene "0-Login" through its UI. Each test creates a World, seeds accounts on world.Server
 * and calls Start, which loads the scene and waits for the server list, the captcha and the
 * country list. The tests then type and click through the helpers in the order a player would:
 * CheckEmail, then SignIn or SignUp, then EntersTheWorld. Captcha codes are read from
 * world.Server.LastCaptchaCode, and each check is followed by a new captcha, which CheckEmail
 * types in advance for the next step. Results are read from the UI singletons, PlayerData,
 * SceneContent, PlayerPrefs and the server's counters.
 */
using System;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WalletConnectSharp.Unity;
using Xunit;

namespace Tests
{
    /// <summary>Start and account, each run from the host's scene "0-Login" against the stand-in server.</summary>
    public class LoginTests
    {
        /// <summary>
        /// Pw has an uppercase letter and eight characters, so it passes the password rules that
        /// SignUp shows rejecting "secret12".
        /// </summary>
        const string Email = "player@example.com", Pw = "Secret12";
        static Login_Register_UIhandler Ui => Login_Register_UIhandler.Inctance;
        static LoginManager_New Login => LoginManager_New.Instance;
        /// <summary>
        /// Compose.Get reads the login manager's captcha Image; the test treats a change in its
        /// sprite as a new captcha.
        /// </summary>
        static Sprite Captcha => Compose.Get<Image>(Login, "camptchaImage").sprite;

        /// <summary>Loads scene 0 and waits until the server list, the captcha and the countries arrived.</summary>
        static void Start()
        {
            Engine.LoadSceneNow(Scenes.Login);
            // All three are awaited together because each arrives through its own request and in
            // no fixed order.
            World.RunUntil(() => Ui.serverDropDown.options.Count > 0 && Captcha != null && Ui.CountryDropDown.options.Count > 0);
        }

        /// <summary>
        /// The object's name is used as the failure message, so a failed click shows which named
        /// control could not be clicked.
        /// </summary>
        static void Click(string name) => Assert.True(UIInput.Click(GameObject.Find(name)), name);

        static void ClickWhenReady(Selectable control)
        {
            // One step lets the UI update the control's interactable state from the typed input
            // before it is checked and clicked.
            Engine.Step();
            Assert.True(control.IsInteractable(), control.name + " is not interactable");
            UIInput.Click(control);
        }

        /// <summary>Types the e-mail and the captcha shown, clicks Continue and waits for the next captcha, which it types.</summary>
        static void CheckEmail(World world, string email)
        {
            // The current sprite is kept so that the wait below can detect its replacement.
            var shown = Captcha;
            UIInput.Type(Login.checkMali.email_Input, email);
            UIInput.Type(Login.checkMali.captchaCode, world.Server.LastCaptchaCode);
            ClickWhenReady(Ui.CountinueButtons[0]);
            // The server issues a new captcha after each check, so the code typed for sign-in or
            // sign-up must be the newer one.
            World.RunUntil(() => Captcha != shown, what: "a new captcha");
            UIInput.Type(Login.checkMali.captchaCode, world.Server.LastCaptchaCode);
        }

        static void SignIn(string password, string shows = null)
        {
            UIInput.Type(Ui.password, password);
            ClickWhenReady(Ui.signInButton);
            // The helper waits only when a message is expected, because a successful sign-in
            // leaves no text to wait on.
            if (shows != null) World.RunUntil(() => Ui.signInPasswordText.text == shows, what: shows);
        }

        static void EntersTheWorld()
        {
            // The overlay's text changes before the scene switch, so the two conditions are
            // awaited in that order.
            World.RunUntil(() => Loadinger.Instance.loadingText.text == "Loading World ...", what: "the loading text");
            World.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Game, what: "scene 1-Game");
        }

        [Fact]
        public void StartListsServersCaptchaAndCountries()
        {
            using var world = new World();
            GameConfig.Get().ServerIp = "";
            Start();
            Assert.Equal("Local : Active", Ui.serverDropDown.captionText.text);
            Assert.Equal("127.0.0.1", GameConfig.Get().ServerIp);
            Assert.True(Ui.signInButton.interactable);
            // A texture wider than 4 pixels shows that a real captcha image was decoded.
            Assert.True(Captcha.texture.width > 4);
            Assert.Equal("Select country...", Ui.CountryDropDown.captionText.text);
            Assert.Contains("Germany", Ui.CountryDropDown.options.Select(o => o.text));
        }

        [Fact]
        public void ContinueChecksWhetherTheEmailHasAnAccount()
        {
            using var world = new World();
            world.Server.CreateAccount(Email, Pw);
            Start();
            CheckEmail(world, "new@example.com");
            // An unknown e-mail opens the create-account pop-up naming that address and leaves the
            // animator's emailExist flag false.
            Assert.True(Ui.checkMailPopUp.activeSelf);
            Assert.Contains("new@example.com", Ui.CreatAcountMsgText.text);
            Assert.False(Ui.AllPanels.GetBool("emailExist"));

            CheckEmail(world, Email);
            Assert.True(Ui.AllPanels.GetBool("emailExist"));
            // A known e-mail sets emailExist and stores both the address and a user token in
            // PlayerPrefs.
            Assert.Equal(Email, PlayerPrefs.GetString("Email-username_Holder_NewVersion"));
            Assert.NotEqual("", PlayerPrefs.GetString("userToken"));
        }

        [Fact]
        public void WrongCaptchaOrPasswordShowsTheServersMessage()
        {
            using var world = new World();
            world.Server.CreateAccount(Email, Pw);
            Start();
            UIInput.Type(Login.checkMali.email_Input, Email);
            Engine.Step();
            Assert.False(Ui.CountinueButtons[0].interactable); // no captcha typed
            UIInput.Type(Login.checkMali.captchaCode, "wrong");
            var shown = Captcha;
            ClickWhenReady(Ui.CountinueButtons[0]);
            // A wrong captcha shows the server's error and also replaces the captcha, so the wait
            // needs both conditions.
            World.RunUntil(() => Ui.Email_Error.text == "The captcha code is not correct." && Captcha != shown);

            CheckEmail(world, Email);
            SignIn("Wrong123", "The email or password is not correct.");
            // Clearing the captcha makes the next sign-in with the right password fail on the
            // captcha, which shows the captcha is checked at sign-in as well.
            UIInput.Type(Login.checkMali.captchaCode, "");
            SignIn(Pw, "The captcha code is not correct.");
            Assert.Equal(Scenes.Login, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PasswordSignInEntersTheWorld()
        {
            using var world = new World();
            world.Server.CreateAccount(Email, Pw, "jo", "Jo Player");
            Start();
            CheckEmail(world, Email);
            UIInput.Type(Ui.password, Pw);
            // Remember Password is clicked before signing in, so the password ends up under
            // DefaultPassword in PlayerPrefs, as checked at the end.
            Click("Remember Password");
            SignIn(Pw);
            EntersTheWorld();

            var player = PlayerData.Get();
            Assert.Equal(world.Server.AccessKey(Email), player.accesskey);
            Assert.Equal("Jo Player", player.fullname);
            // SceneContent's playerDetails must carry the access key that the server issued for
            // this account.
            Assert.Contains(player.accesskey, SceneContent.Get().playerDetails);
            Assert.Equal("127.0.0.1", GameConfig.Get().ServerIp);
            Assert.Equal(GameConfig.Get().UserVersion, PlayerPrefs.GetString("userVersion"));
            Assert.True(PlayerPrefs.HasKey("DefaultServerNumber"));
            Assert.Equal(Pw, PlayerPrefs.GetString("DefaultPassword"));
        }

        /// <summary>The three sign-up steps with their field rules, then Sign Up; between runs after the e-mail check.</summary>
        static void SignUp(World world, string email, Action between = null)
        {
            CheckEmail(world, email);
            between?.Invoke();
            Click("Create Account");
            var form = Login.register;
            UIInput.Type(form.fullName_Input, "Ann Lee"); // under 8 characters
            UIInput.Choose(form.gender_dropDown, 1);
            // The country is chosen by its text, so the choice does not depend on the order of the
            // list.
            UIInput.Choose(form.country_dropDown, form.country_dropDown.options.FindIndex(o => o.text == "Germany"));
            Engine.Step();
            // The name "Ann Lee" is rejected here; replacing it with a longer name enables the
            // first Continue.
            Assert.False(Ui.CountinueButtons[1].interactable);
            UIInput.Type(form.fullName_Input, "Test Player");
            ClickWhenReady(Ui.CountinueButtons[1]);

            // A step after each Continue lets the next panel become active before its fields are
            // typed into.
            Engine.Step();
            UIInput.Type(form.password1, "secret12"); // no uppercase letter
            UIInput.Type(form.password2, "secret12");
            Engine.Step();
            Assert.False(Ui.CountinueButtons[2].interactable);
            UIInput.Type(form.password1, Pw);
            UIInput.Type(form.password2, Pw);
            ClickWhenReady(Ui.CountinueButtons[2]);

            Engine.Step();
            UIInput.Type(form.nickName_Input, "newbie");
            Engine.Step();
            // A nickname alone does not enable Sign Up; the Terms toggle must be clicked and a
            // step run first.
            Assert.False(Ui.signUpButton.GetComponent<Button>().interactable); // terms not accepted
            Click("Terms");
            Engine.Step();
            ClickWhenReady(Ui.signUpButton.GetComponent<Button>());
        }

        [Fact]
        public void SignUpMakesTheAccountAndEntersTheWorld()
        {
            using var world = new World();
            Start();
            SignUp(world, "new@example.com");
            EntersTheWorld();
            Assert.True(world.Server.HasAccount("new@example.com"));
            Assert.Equal(world.Server.AccessKey("new@example.com"), PlayerData.Get().accesskey);
        }

        [Fact]
        public void SignUpWithATakenEmailShowsTheError()
        {
            using var world = new World();
            Start();
            // The account is created on the server only after the check has reported the e-mail as
            // free, so the conflict appears at Sign Up instead of at Continue.
            SignUp(world, Email, () => world.Server.CreateAccount(Email, Pw));
            World.RunUntil(() => Ui.SignUpErrorText.text == "An account with this email already exists.");
            Assert.Equal(Scenes.Login, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ResendVerificationAndForgotPasswordSendTheMails()
        {
            using var world = new World();
            world.Server.CreateAccount(Email, Pw);
            // With the server's clock moved forward after the account was made, the sign-in below
            // is answered with the verification message.
            world.Server.AdvanceClock(TimeSpan.FromHours(49));
            Start();
            CheckEmail(world, Email);
            SignIn(Pw, "Please verify your email address; use the link we sent you.");
            Assert.True(Ui.resendEmailVerification.activeSelf);
            Click("Resend Verification");
            World.RunUntil(() => !Ui.resendEmailVerification.activeSelf);
            // Resending clears the sign-in message and sends one mail; Forgot Password then sends
            // a second, bringing the total to 2.
            Assert.Equal("", Ui.signInPasswordText.text);
            Assert.Equal(1, world.Server.MailsSent(Email));

            Click("Forgot Password");
            // The forgot-password form is pre-filled with the e-mail entered at the check.
            Assert.Equal(Email, Ui.sbmitemailInput.text);
            ClickWhenReady(Ui.submitEmailButton);
            World.RunUntil(() => Ui.submit_text.text == Ui.submitMassage);
            Assert.Equal(2, world.Server.MailsSent(Email));
        }

        [Fact]
        public void OldPanelSignsInWithReturn()
        {
            using var world = new World();
            world.Server.CreateAccount(Email, Pw, "jo", "Jo Player");
            Start();
            // The older LoginManager panel lives in the same scene; its login and input fields are
            // reached through Compose.Get.
            var old = LoginManager.Instance;
            var user = Compose.Get<TMP_InputField>(old, "_userNameField");
            var pass = Compose.Get<TMP_InputField>(old, "_passField");
            var login = Compose.Get<Button>(old, "loginButton");
            UIInput.Type(user, Email);
            UIInput.Type(pass, "Wrong123");
            Engine.RunFor(0.1f);
            Assert.False(login.gameObject.activeSelf); // terms not accepted
            UIInput.Click(old.termsToggle);
            Engine.RunFor(0.1f);
            Assert.True(login.gameObject.activeSelf);
            // Return submits the form once the login button is active, and the wrong password
            // brings up the error label.
            Input.TapKey(KeyCode.Return);
            World.RunUntil(() => old.errorLable.activeSelf);
            Assert.Equal("The email or password is not correct.", old.errorText.text);

            UIInput.Type(pass, Pw);
            UIInput.Click(old.rememberToggle);
            Input.TapKey(KeyCode.Return);
            EntersTheWorld();
            Assert.Equal(world.Server.AccessKey(Email), PlayerData.Get().accesskey);
            Assert.Equal("Jo Player", PlayerData.Get().fullname);
            Assert.Equal(Email, PlayerPrefs.GetString("DefaultUserName"));
            Assert.Equal(Pw, PlayerPrefs.GetString("DefaultPassword"));
            // Accepting the terms on this panel stores TermsAcceptedInGame as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("TermsAcceptedInGame"));
        }

        [Fact]
        public void WalletSignInNeedsAConnectedLinkedWallet()
        {
            const string wallet = "0x52908400098527886e0f7030069857d2e4169ee7";
            using var world = new World();
            world.Server.CreateAccount(Email, Pw);
            world.Server.LinkWallet(Email, wallet);
            Start();
            var old = LoginManager.Instance;
            Click("MetaMask Login");
            Click("Connect Wallet");
            // With no wallet session, Connect Wallet shows the not-connected part only.
            Engine.RunFor(0.2f);
            Assert.True(old.metaMaskNotConnectedPart.activeSelf);
            Assert.False(old.metaMaskConnectedPart.activeSelf);

            // OpenTestSession gives WalletConnect a session for the linked address; the next
            // Connect Wallet stores a nonce in PlayerPrefs and shows that address.
            WalletConnect.OpenTestSession(wallet);
            Click("Connect Wallet");
            World.RunUntil(() => PlayerPrefs.GetString("MetamaskNounce") != "");
            Assert.True(old.metaMaskConnectedPart.activeSelf);
            Assert.Equal(wallet, old.connectedWalletText.text);
            UIInput.Click(old.termsToggle);
            Engine.RunFor(0.1f);
            Click("Login");
            EntersTheWorld();
            Assert.Equal(world.Server.AccessKey(Email), PlayerData.Get().accesskey);
            Assert.Equal(wallet, PlayerData.Get().wallet);
        }

        [Fact]
        public void AppleAndGoogleSignInAreNotAvailableAndTheSceneStaysUsable()
        {
            using var world = new World();
            world.Server.CreateAccount(Email, Pw);
            Start();
            Click("Continue With Apple");
            Click("Sign In With Apple");
            Login.StartCoroutine(Login.CheckGoogleAcount("google-id-token")); // as the Google plug-in's callback
            // The token check fails, so its button text changes to Try Again, the sign-out button
            // stays hidden and no exception escapes.
            World.RunUntil(() => Ui.GoogleSignInButtonText.text == "Try Again");
            Assert.False(Ui.GoogleSignOutButton.gameObject.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);

            // The e-mail path still works after those failed sign-ins, which shows the scene was
            // left usable.
            CheckEmail(world, Email);
            Assert.True(Ui.AllPanels.GetBool("emailExist"));
        }
    }
}
