/*
 * Drives the login and registration screens. At Start it takes the registration input fields from
 * LoginManager_New.Instance and attaches validation handlers to them. Each handler sets a public
 * pass/fail flag and an error label, and Update reads those flags every frame to turn the
 * continue, sign-up and Google sign-up buttons on or off. Panels change by setting bool parameters
 * on the AllPanels and RegisterAnimator animators. PlayerPrefs carries the saved email, version,
 * remembered password and Google keys between sessions. LoginManager_New.Instance must already
 * exist when Start runs, because every registration field is read from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using System.Linq;

using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Text;
using Assets.SimpleGoogleSignIn.Scripts;






#pragma warning disable 0067

/// <summary>
/// Unity component behind the check-email, sign-in, sign-up, Google sign-up and forgot-password
/// panels, reached by other scripts through the static Inctance field.
/// </summary>
public class Login_Register_UIhandler : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until that has run, and it points to the latest instance
    /// whose Awake ran if more than one exists.
    /// </summary>
    public  static Login_Register_UIhandler Inctance;

    private float version = 0.86f;

    // Registration InputFields

    //InputFields
    private TMP_InputField fullNameInput;
    /// <summary>
    /// These private fields are not set in the Inspector; Start copies them from
    /// LoginManager_New.Instance, so they are null until Start has run.
    /// </summary>
    private TMP_InputField nicknameInput;
    private TMP_InputField emailInput;
    private TMP_InputField pass1Input;
    private TMP_InputField pass2Input;
    private TMP_InputField captchaInput;
    private TMP_Dropdown genderDropDown;
    private TMP_Dropdown countryDropdown;

    //pages
    public GameObject CheckEmailPage;
    public GameObject SignInPage;
    public GameObject SignUpPage;
    public GameObject checkMailPopUp;
    public TMP_Text CreatAcountMsgText;
    public Button GoogleSignOutButton;
    public Button GoogleSignInButton;
    public TMP_Text GoogleSignInButtonText;
    public Animator GoogleBtnAnimation;


    //while creating an account
    public TMP_InputField sbmitemailInput;
    public GameObject RegisterPage;
    /// <summary>
    /// Start indexes RegisterParts 0 to 2 and Update indexes CountinueButtons 0 to 2, so each list
    /// needs at least three entries or an index exception is thrown.
    /// </summary>
    public List<GameObject> RegisterParts = new List<GameObject>();
    public List<Button> CountinueButtons = new List<Button>();
    public Animator RegisterAnimator;
    public Animator AllPanels;
    public Animator TermAndConditionAnimator;
    public GameObject backButton;
    public GameObject signUpButton;
    public TMP_Dropdown CountryDropDown;
    public TMP_Dropdown GenderDropDown;
    public TMP_Text VersionNumber;
    public Button GoogleSinupButton;
    public TMP_Dropdown gender_dropDown_google;
    public TMP_Dropdown country_dropDown_google;
    public GameObject ForgetPasswordPage;
    public GameObject termsAndCondition_popup;
    public TMP_Dropdown serverDropDown;

    public Button signInButton;
    public Button submitEmailButton;
    public TMP_InputField password;
    public GameObject rememberPassword_check;
    public bool rememberPassword;



    //icons
    public GameObject resendEmailVerification;

    //Errors
    //Erros icons
    public TMP_Text Email_Error;
    public TMP_Text captcha_Error;
    public TMP_Text FullName_Error;
    public TMP_Text nickName_Error;
    public TMP_Text password_Error;
    public TMP_Text confimPassword_Error;
    public TMP_Text submitEmail_Error;
    public TMP_Text submit_text;

    public TMP_Text SignUpErrorText;
    public TMP_Text InternetConnectionError;
    public TMP_Text SignInErrorText;
    public TMP_Text signInPasswordText;
    //Error messages
    public string FullName_ERMessage;
    public string nickName_ERMessage;
    public string Email_ERMessage;
    public string passwordIsEmpty_ERMessage;
    public string passwordNotValid_ERMessage;
    public string passwordIsNotMatch_ERMessage;
    public string confimPassword_ERMessage;
    public string captcha_ERMessage;
    public string submitEmail_ErrorMessage;
    public string submitMassage;


    //Validations
    public bool FullNameChecked;
    /// <summary>
    /// Each flag is written by the matching input, dropdown or checkbox handler below and read
    /// every frame by Update to decide which buttons are interactable.
    /// </summary>
    public bool NickNameChecked;
    public bool EmailChecked;
    public bool Password1Checked;
    public bool Password2Checked;
    public bool term_condition_checked;
    public bool captchaChecked;
    public bool genderCheck;
    public bool countryCheck;
    public bool submitEmailCheck;
    /// <summary>
    /// Set to true only when the confirm-password or captcha field is selected, or through
    /// belowerInputFlagOn; every other handler here resets it to false.
    /// </summary>
    public bool belowerInput;
    public bool country_google_checked;
    public bool gender_google_checked;
    public bool termCondition_google_checked;


    /// <summary>
    /// Read by BackButtonManager: 0 leaves registration for the check-mail panel, and 1 or 2 step
    /// the register animation back one part; this class only ever decrements it.
    /// </summary>
    public int backwardCounter;

    //google 
    public GameObject GoogleSignUpPage;
    void Awake()
    {
        Inctance = this;
    }

    private void Start()
    {
        VersionNumber.text = GameConfig.Get().UserVersion;
        // Runs before the listeners below are attached, so refilling the sign-in password here
        // does not trigger OnSignInPasswordTextChanged.
        RememberPasswprd_handler();

        term_condition_checked = false;
        // The check-mail email and captcha fields and the register fields belong to
        // LoginManager_New; caching them lets every handler use them directly.
        emailInput = LoginManager_New.Instance.checkMali.email_Input;
        captchaInput = LoginManager_New.Instance.checkMali.captchaCode;

        fullNameInput = LoginManager_New.Instance.register.fullName_Input;
        nicknameInput = LoginManager_New.Instance.register.nickName_Input;


        pass1Input = LoginManager_New.Instance.register.password1;
        pass2Input = LoginManager_New.Instance.register.password2;

        genderDropDown = LoginManager_New.Instance.register.gender_dropDown;
        countryDropdown = LoginManager_New.Instance.register.country_dropDown;

        fullNameInput.onValueChanged.AddListener(OnFullNameInputisEditing);
        fullNameInput.onEndEdit.AddListener(OnFullNameInputEditEnd);
        fullNameInput.onSelect.AddListener(OnFullNameSelect);
        fullNameInput.onDeselect.AddListener(OnFullnameDeselect);

        nicknameInput.onValueChanged.AddListener(OnNickNameInputChange);
        nicknameInput.onEndEdit.AddListener(OnNickNameInputEditEnd);
        nicknameInput.onSelect.AddListener(OnNicknameSelect);
        nicknameInput.onDeselect.AddListener(OnNicknameDeslect);

        emailInput.onValueChanged.AddListener(OnEmailInputEditing);
        emailInput.onSelect.AddListener(OnEmailInputSelect);
        emailInput.onDeselect.AddListener(OnEmailInputDeselect);

        pass1Input.onSelect.AddListener(OnPass1Select);
        pass1Input.onDeselect.AddListener(OnPass1Deselect);
        pass2Input.onSelect.AddListener(OnPass2Select);
        pass2Input.onDeselect.AddListener(OnPass2Deselect);

        // Both password fields validate on every keystroke through onValueChanged, so the third
        // continue button follows each character typed.
        pass1Input.onValueChanged.AddListener(OnPass1InputEditEnd);
        pass2Input.onValueChanged.AddListener(OnPass2InputEditEnd);

        captchaInput.onValueChanged.AddListener(OnCaptchaInputEdit);
        captchaInput.onSelect.AddListener(OnCaptchaSelect);
        captchaInput.onDeselect.AddListener(OnCaptchaDeselect);

        genderDropDown.onValueChanged.AddListener(OnDropdownValueChanged);
        gender_dropDown_google.onValueChanged.AddListener(OnGoogle_gender_ValueChanged);


        //Country Drop Down
        countryDropdown.onValueChanged.AddListener(OnCountryItemChange);
        country_dropDown_google.onValueChanged.AddListener(OnCountryItem_google_Change);

        sbmitemailInput.onValueChanged.AddListener(OnSubmitEmailInputEditing);

        password.onValueChanged.AddListener(OnSignInPasswordTextChanged);


        //Disable Submit Buttons
        CountinueButtons[0].interactable=false;

        //Enable First Part of Registration
        RegisterParts[0].SetActive(true);
        RegisterParts[1].SetActive(false);
        RegisterParts[2].SetActive(false);

        // Prefills the check-mail email with the address saved under this key; GetString returns
        // an empty string when the key is missing.
        emailInput.text = PlayerPrefs.GetString("Email-username_Holder_NewVersion");
        // A user whose saved userVersion equals the current one and whose SuccessfullyGoogleSingIn
        // value is 0 (also the default for a missing key) skips the check-mail panel and starts on
        // sign-in; the emailExist parameter drives that transition.
        if (PlayerPrefs.GetString("userVersion")==GameConfig.Get().UserVersion && PlayerPrefs.GetInt("SuccessfullyGoogleSingIn")==0)
        {
            CheckEmailPage.SetActive(false);
            SignInPage.SetActive(true);
            AllPanels.SetBool("emailExist", true);

        }
       
        // The sign-out button shows only while GoogleAuth holds saved credentials; Update repeats
        // this check every frame.
        if(GoogleAuth.SavedAuth!=null)
        {
            GoogleSignOutButton.gameObject.SetActive(true);
            GoogleBtnAnimation.SetBool("SignOutButtonIsEnabled", true);
        }
        else
        {
            GoogleSignOutButton.gameObject.SetActive(false);
            GoogleBtnAnimation.SetBool("SignOutButtonIsEnabled", false);
        }
    }
   

    /// <summary>
    /// Polls the flags every frame, so a handler only needs to set its flag and the buttons follow
    /// on the next frame. For example, EmailChecked and captchaChecked both true enable continue
    /// button 0; clearing either one disables it again.
    /// </summary>
    void Update()
    {
        //Enable Submit Buttons

        if (EmailChecked && captchaChecked)
        {
            CountinueButtons[0].interactable = true;
        }
        else
        {
            CountinueButtons[0].interactable = false;
        }
        if (FullNameChecked && countryCheck && genderCheck)
        {
            CountinueButtons[1].interactable = true;
        }
        else
        {
            CountinueButtons[1].interactable = false;
        }
        if (Password1Checked && Password2Checked)
        {
            CountinueButtons[2].interactable = true;
        }
        else
        {
            CountinueButtons[2].interactable = false;
        }
        // Uses the terms flag as it stood before the agreement string is copied further down, so a
        // checkbox change reaches the sign-up button one frame later.
        if(term_condition_checked == true && NickNameChecked == true){
            signUpButton.GetComponent<Button>().interactable = true;
        }else{
            signUpButton.GetComponent<Button>().interactable = false;
        }
        if (termCondition_google_checked == true && country_google_checked == true && gender_google_checked == true)
        {
            GoogleSinupButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            GoogleSinupButton.GetComponent<Button>().interactable = false;
        }
        // The agreement strings are set to "on" or "off" by the terms checkbox methods below; any
        // value other than "on", including null, counts as not agreed.
        if(LoginManager_New.Instance.agreement=="on")
        {
            term_condition_checked = true;
        }else
        term_condition_checked = false;


        if (LoginManager_New.Instance.google_agreement == "on")
        {
            termCondition_google_checked = true;
        }
        else
            termCondition_google_checked = false;


        if (submitEmailCheck)
        {
            submitEmailButton.interactable = true;
        }
        else
        {
            submitEmailButton.interactable = false;
        }
        // Keeps the sign-out button and the Google button animation matched to whether saved
        // Google credentials exist.
        if (GoogleAuth.SavedAuth != null)
        {
            GoogleSignOutButton.gameObject.SetActive(true);
            GoogleButtonToTop();
        }
        else
        {
            GoogleSignOutButton.gameObject.SetActive(false);
            GoogleButtonToCenter();
        }
    }

    //------- Full name onAction() ------------------
    #region registeration Action Handlers

    private void OnFullNameInputisEditing(string input)
    {
        // Regex pattern to match first and last name without extra spaces
        string pattern = @"^[A-Za-z]+\s[A-Za-z]+$";

        // Create a Regex object
        Regex regex = new Regex(pattern);
        // Needs exactly two runs of ASCII letters joined by a single space and at least 8
        // characters overall. "John Smith" (10) passes, "Al Li" (5) fails on length, and "Jean-Luc
        // Picard" fails the pattern. Only a pass clears the label; on failure the error text is
        // left for OnFullNameInputEditEnd.
        if (input.Length < 8 || !(regex.IsMatch(input)) ||!(input.Contains(" ")))
        {

            FullNameChecked = false;

        }

        else
        {

            FullName_Error.text = null;
            FullNameChecked = true;
        }
        belowerInput = false;


    }
    private void OnFullNameSelect(string input)
    {
        belowerInput= false;

    }

    private void OnFullnameDeselect(string input)
    {
        belowerInput = false;


    }
    private void OnFullNameInputEditEnd(string input)
    {

        // Writes the trimmed name back into the field, while the checks below still test the
        // untrimmed argument.
        LoginManager_New.Instance.register.fullName_Input.text = input.Trim();

        // Regex pattern to match first and last name without extra spaces
        string pattern = @"^[A-Za-z]+\s[A-Za-z]+$";

        // Create a Regex object
        Regex regex = new Regex(pattern);

        // Match the input string against the regex pattern
        bool isValid = regex.IsMatch(input);
        // Sets only the error label; FullNameChecked is decided by OnFullNameInputisEditing.
        if (input.Length < 8 || !(input.Contains(" "))||!isValid)
        {

            FullName_Error.text = FullName_ERMessage;
        }
        else
        {

            FullName_Error.text = null;

        }

        belowerInput = false;


    }

    //------------- NickName onAction() -------------------
    private void OnNickNameInputEditEnd(string x)
    {

        // On end of edit this only shows or clears the empty-field message; NickNameChecked is set
        // by OnNickNameInputChange.
        if (LoginManager_New.Instance.register.nickName_Input.text != "")
        {
            nickName_Error.text = null;

        }
        else
        {
            nickName_Error.text = nickName_ERMessage;
        }
        belowerInput = false;

    }

    private void OnNickNameInputChange(string x) 
    {
        // The lookahead limits the value to 1 to 9 characters and the body forbids whitespace.
        // "ace" passes, while "a b", a 10-character name and an empty field all fail and show the
        // nickname error.
        string pattern = @"^(?=.{1,9}$)[^\s]+$";
        if (Regex.IsMatch(nicknameInput.text, pattern))
        {
            if (LoginManager_New.Instance.register.nickName_Input.text != "")
            {
                NickNameChecked = true;
                if (nickName_Error.text != "")
                {
                    nickName_Error.text = "";
                }
            }
        }
        else
        {
            NickNameChecked = false;
            nickName_Error.text = nickName_ERMessage;
        }

        belowerInput = false;
    }


    private void OnNicknameSelect(string text)
    {
        belowerInput= false;
    }

    private void OnNicknameDeslect(string text)
    {
        belowerInput = false;
    }

    //----------------- Email onAction() handler ---------------------
    private void OnEmailInputEditing(string x)
    {
        string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";

        if (Regex.IsMatch(emailInput.text, pattern))
        {
            EmailChecked = true;
            Email_Error.text = null;
        }
        else
        {
            EmailChecked = false;
            Email_Error.text = Email_ERMessage;
        }
        belowerInput = false;
    }

    private void OnEmailInputSelect(string text)
    {
        belowerInput=false;
    }

    private void OnEmailInputDeselect(string text)
    {
        belowerInput = false;
    }

    //Password 1 
    private void OnPass1Select(string input)
    {
        belowerInput = false;
    }

    private void OnPass1Deselect(string input)
    {
        belowerInput= false;

    }
    /// <summary>
    /// Runs on each change of the first password. It requires an uppercase letter, a digit and at
    /// least 8 characters: "Secret12" passes and "secret12" fails. Once valid, it checks the
    /// confirmation. A filled but different confirmation shows the mismatch message. A filled,
    /// equal one sets both flags. An empty one sets only the first flag.
    /// </summary>
    private void OnPass1InputEditEnd(string input)
    {
        bool havUpperCase = false;
        bool haveNumber = false;

        if (LoginManager_New.Instance.register.password1.text != "")
        {
            //check for number and uppercase
            foreach (char c in input)
            {
                if (char.IsUpper(c))
                {
                    havUpperCase = true;
                }
                else if (char.IsDigit(c))
                {
                    haveNumber = true;
                }
            }
            //Password validation
            if (!havUpperCase || !haveNumber || input.Length < 8)
            {
                Password1Checked = false;
                password_Error.text = passwordNotValid_ERMessage;
            }
            //Check for password not match
            else if (LoginManager_New.Instance.register.password2.text != "" && LoginManager_New.Instance.register.password2.text != LoginManager_New.Instance.register.password1.text)
            {
                Password1Checked = false;

                password_Error.text = passwordIsNotMatch_ERMessage;
            }
            // if valid, allow form submission
            else if (LoginManager_New.Instance.register.password2.text != "" && LoginManager_New.Instance.register.password2.text == input)
            {
                password_Error.text = null;
                confimPassword_Error.text = null;
                Password1Checked = true;
                Password2Checked = true;
            }
            else
            {


                password_Error.text = null;

                Password1Checked = true;
            }
        }
        else
        {
            // An empty first password gets its own message, separate from the invalid-format one.
            Password1Checked = false;
            password_Error.text = passwordIsEmpty_ERMessage;
        }
    }


    //Password2
    private void OnPass2Select(string input)
    {
        belowerInput = true;
    }

    private void OnPass2Deselect(string input)
    {
        belowerInput = false;
    }

    /// <summary>
    /// Checks the confirmation for an uppercase letter and a digit but not for length. A value with
    /// both that equals the first password sets Password2Checked. Example: with a first password of
    /// "Secret12", "Secret12" clears both labels, while "Secret1" shows the confirmation message.
    /// </summary>
    private void OnPass2InputEditEnd(string input)
    {
        bool havUpperCase = false;
        bool haveNumber = false;

        //check for number and uppercase
        foreach (char c in input)
        {
            if (char.IsUpper(c))
            {
                havUpperCase = true;
            }
            else if (char.IsDigit(c))
            {
                haveNumber = true;
            }
        }
        if (havUpperCase && haveNumber)
        {
            if (input == LoginManager_New.Instance.register.password1.text && input != "")
            {
                Password2Checked = true;
                // A matching confirmation of at least 8 characters also marks the first password as valid.
                if(Password1Checked==false && input.Length >= 8)
                {
                    Password1Checked = true;
                }
                confimPassword_Error.text = null;
                password_Error.text = null;
            }
            else
            {            
                confimPassword_Error.text = confimPassword_ERMessage;
                Password2Checked = false;
            }
        }
        else
        {
            confimPassword_Error.text = confimPassword_ERMessage;
            Password2Checked = false;
        }
        belowerInput = false;
    }



    //Capture

    private void OnCaptchaSelect(string input)
    {
        belowerInput= true;

        // Selecting the field clears the error label and the typed code whenever the label text is
        // not null, so the captcha is entered again from empty.
        if (captcha_Error.text != null)
        {
            captcha_Error.text = null;
            captchaInput.text = null;
        }

    }

    private void OnCaptchaDeselect(string input)
    {
        belowerInput = false;
    }

    private void OnCaptchaInputEdit(string input){



        // Any non-empty captcha counts as checked; the code itself is not compared here.
        if (input != ""){
            captchaChecked = true;
        }else{
            captchaChecked = false;
        }

    }


    //SubmitEmail

    private void OnSubmitEmailInputEditing(string x)
    {
        // Uses the same pattern as the registration email; the result gates submitEmailButton
        // through Update.
        string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";

        if (Regex.IsMatch(sbmitemailInput.text, pattern))
        {
            submitEmailCheck = true;
            submitEmail_Error.text = null;
        }
        else
        {
            submitEmailCheck = false;
            submitEmail_Error.text = submitEmail_ErrorMessage;
        }
        belowerInput= false;
    }


    //pasword in SignIn

    private void OnSignInPasswordTextChanged(string inout)
    {
        // Any change to the sign-in password clears the password error label.
        signInPasswordText.text = null;
    }



    //DropDown Action Handler
    private void OnDropdownValueChanged(int index)
    {
        // Validity is decided by comparing the chosen option's text with the placeholder label, so
        // the placeholder must read exactly "Select Gender..."; any other option counts as a
        // chosen gender.
        if (LoginManager_New.Instance.register.gender_dropDown.options[index].text != "Select Gender...")
        {
            genderCheck = true;
        }
        else
        {
            genderCheck = false;
        }
    }

    private void OnCountryItemChange(int index)
    {
        // Same placeholder-text comparison for the country list, which must read exactly "Select
        // country...".
        if (LoginManager_New.Instance.register.country_dropDown.options[index].text != "Select country...")
        {
            countryCheck = true;
        }
        else
        {
            countryCheck = false;
        }
    }

    private void OnCountryItem_google_Change(int index)
    {
        // The Google sign-up dropdowns feed their own flags, which Update combines with the Google
        // terms flag for the Google sign-up button.
        if (country_dropDown_google.options[index].text != "Select country...")
        {
            country_google_checked = true;
        }
        else
        {
            country_google_checked = false;
        }
    }
    private void OnGoogle_gender_ValueChanged(int index)
    {
        if (gender_dropDown_google.options[index].text != "Select Gender...")
        {
            gender_google_checked = true;
        }
        else
        {
            gender_google_checked = false;
        }
    }





    //------------- Sign Up Countinue Button Functions ------------

    public void part1_countinue()
    {
        // The continue buttons only set animator parameters; the visible register part changes
        // through RegisterAnimator transitions.
        RegisterAnimator.SetBool("Part1Run",true);
    }

    public void part2_countinue()
    {
        RegisterAnimator.SetBool("Part3Run", true);
    }

    //-------------- docktop back button ------------
    public void BackButtonManager()
    {
        // Counter 2 clears Part3Run and drops to 1, counter 1 clears Part2Run and drops to 0, and
        // counter 0 leaves registration for the check-mail panel without changing the counter.
        switch (backwardCounter)
        {
            case 0:
                GoToCheckMail();
                // Leaving registration removes the saved Google auth key from PlayerPrefs.
                PlayerPrefs.DeleteKey("GoogleAuth.SavedAuth");
                print("DeleteKey");

                break;
            case 1:
                RegisterAnimator.SetBool("Part2Run", false);
                backwardCounter -= 1;
                break;
            case 2:
                RegisterAnimator.SetBool("Part3Run", false);
                backwardCounter -= 1;
                break;
        }
        // Runs for every call, including counter values outside 0 to 2, where no case matches.
        CleanAllErrors();
    }
#endregion
    //------------------- SignIn Back Button -----------------------------
    public void GoToCheckMail()
    {
        // Clears each forward flag on AllPanels and sets the back flags, so the animator can
        // return to check-mail from sign-in, sign-up or Google sign-up; the captcha is emptied as
        // well.
        AllPanels.SetBool("emailExist", false);
        AllPanels.SetBool("emailNotExist_google", false);
        AllPanels.SetBool("emailNotExist", false);
        AllPanels.SetBool("backCheckEmail", true);


        AllPanels.SetBool("backCheckMail2", true);
        AllPanels.SetBool("backCheckMail3", true);
        captchaInput.text = "";
        CleanAllErrors();
        
    }


    //------------ Back button from forgot password
    public void BackToCheckMailFromFP()
    {
    }
    private void CleanAllErrors()
    {
        // Empties every error and status label and also hides the resend-verification icon.
        signInPasswordText.text="";
        SignInErrorText.text="";
        InternetConnectionError.text="";
        SignUpErrorText.text="";
        submit_text.text="";
        submitEmail_Error.text="";
        confimPassword_Error.text="";
        password_Error.text="";
        nickName_Error.text="";
        FullName_Error.text="";
        captcha_Error.text="";
        Email_Error.text="";
        resendEmailVerification.SetActive(false);

    }

    #region termCondition
    public void TermAndCondition_check()
    {

        // The checkmark object, the isAgree bool and the agreement string change together; Update
        // then turns the string into term_condition_checked.
        if (LoginManager_New.Instance.register.termAndCondition_isAgree == false)
        {
            LoginManager_New.Instance.register.Check_Object.SetActive(true);
            LoginManager_New.Instance.register.termAndCondition_isAgree = true;
            LoginManager_New.Instance.agreement = "on";

        }
        else
        {
            LoginManager_New.Instance.register.Check_Object.SetActive(false);
            LoginManager_New.Instance.register.termAndCondition_isAgree = false;
            LoginManager_New.Instance.agreement = "off";

        }
    }


    //term & condition checkbox
    public void TermAndCondition_google_check()
    {

        // Same toggle for the Google sign-up terms, feeding termCondition_google_checked through
        // google_agreement.
        if (LoginManager_New.Instance.register.termAndCondition_google_isAgree == false)
        {
            LoginManager_New.Instance.register.Check_google_Object.SetActive(true);
            LoginManager_New.Instance.register.termAndCondition_google_isAgree = true;
            LoginManager_New.Instance.google_agreement = "on";

        }
        else
        {
            LoginManager_New.Instance.register.Check_google_Object.SetActive(false);
            LoginManager_New.Instance.register.termAndCondition_google_isAgree = false;
            LoginManager_New.Instance.google_agreement = "off";

        }
    }
    #endregion
    //Sign In input Password viewing 
    public void TogglePasswordVisibility()
    {
        // Switching contentType alone does not redraw the text already typed, so ForceLabelUpdate
        // re-renders it masked or plain.
        if(password.contentType==TMP_InputField.ContentType.Password)
        {
            password.contentType = TMP_InputField.ContentType.Standard;
        }
        else
        {
            password.contentType = TMP_InputField.ContentType.Password;
        }
        password.ForceLabelUpdate();
    }

    //Remeber Password

    public void RememberPasswprd_handler()
    {
        // A non-empty DefaultPassword entry means remember was turned on before; the stored text
        // refills the sign-in password and ticks the box.
        if(PlayerPrefs.GetString("DefaultPassword")!="")
        {
            password.text = PlayerPrefs.GetString("DefaultPassword");
            rememberPassword_check.SetActive(true);
            rememberPassword = true;
        }
        else
        {
            rememberPassword_check.SetActive(false);
            rememberPassword = false;
        }
    }
    public void RememberPassword_check()
    {

        if (rememberPassword == false)
        {
            rememberPassword_check.SetActive(true);
            rememberPassword = true;
            // The password is stored at the moment the box is ticked, so later edits to the field
            // are not saved until the box is toggled again.
            PlayerPrefs.SetString("DefaultPassword", password.text);

        }
        else
        {
            rememberPassword_check.SetActive(false);
            rememberPassword = false;
            PlayerPrefs.SetString("DefaultPassword", null);
        }
    }

    #region openAndCloseTermAndCondition
    //open and close TermAndCondition
    private void close()
    {
        termsAndCondition_popup.SetActive(false);
    }
    public void open_close_termsAndCondition()
    {
        if (termsAndCondition_popup.activeSelf == true)
        {

            // Invoke finds close by its name, so renaming that method stops the delayed close; the
            // 0.5 second delay lets the TCopen animation play before the popup is deactivated.
            Invoke("close", 0.5f);
            TermAndConditionAnimator.SetBool("TCopen", false);
        }
        else
        {
            termsAndCondition_popup.SetActive(true);
            TermAndConditionAnimator.SetBool("TCopen", true);
        }
    }
    #endregion
    //open and close ForgetPassword
    public void open_close_ForgotPassword()
    {
        if (ForgetPasswordPage.activeSelf == true) // if ForgetPasswordPage is open it returns to checkMailPopUp
        {
            AllPanels.SetBool("forgetPassword", false);
            AllPanels.SetBool("emailExist", false);
            AllPanels.SetBool("emailNotExist_google", false);
            submit_text.text = null;
            submitEmail_Error.text = null;
            captchaInput.text = null;

        }
        else
        {//enable forgot password
            AllPanels.SetBool("forgetPassword", true);
            // Opening prefills the reset email with the saved address and locks the field against
            // editing.
            sbmitemailInput.text=PlayerPrefs.GetString("Email-username_Holder_NewVersion");
            sbmitemailInput.interactable = false;

        }
    }


    //----------------------- Check Email Page Functions -------------------
    public void CreatAcountPopUp_Handler(string userEmail)
    {
        string email = userEmail;
        CreatAcountMsgText.text = CreatAcountMsgText.text.Replace("*/*/*", email);
    }
    public void CreatAcount()
    {
       
        // Google sign-up opens the Google sign-up page with the Google email and full name
        // prefilled, Apple opens the same page without prefilling, and otherwise the regular
        // sign-up page opens.
        if (LoginManager_New.Instance.isCountinueWithGoogle)
        {
            AllPanels.SetBool("emailNotExist_google", true);
            AllPanels.SetBool("backCheckMail2", false);
            AllPanels.SetBool("backCheckEmail", false);
            AllPanels.SetBool("backCheckMail3", false);
            GoogleSignUpPage.SetActive(true);
            checkMailPopUp.SetActive(false);
            emailInput.text=LoginManager_New.Instance.googleMail;
            fullNameInput.text=LoginManager_New.Instance.GoogleFullname;
        }
        else if(LoginManager_New.Instance.isCountinueWithApple)
        {
            AllPanels.SetBool("emailNotExist_google", true);
            AllPanels.SetBool("backCheckMail2", false);
            AllPanels.SetBool("backCheckEmail", false);
            AllPanels.SetBool("backCheckMail3", false);
            GoogleSignUpPage.SetActive(true);
            checkMailPopUp.SetActive(false);

        }
        else
        {
            AllPanels.SetBool("emailNotExist", true);
            AllPanels.SetBool("backCheckMail2", false);
            SignUpPage.SetActive(true);
            checkMailPopUp.SetActive(false);
        }
    }

    public void CloseCreatacountPopUp()
    {
        checkMailPopUp.SetActive(false);
        // Dismissing the popup also removes the saved Google auth key from PlayerPrefs.
        PlayerPrefs.DeleteKey("GoogleAuth.SavedAuth");

    }

    public void belowerInputFlagOn()
    {
        belowerInput= true;
    }
    public void belowerInputFlagOff()
    {
        belowerInput = false;
    }
    //-------------  Google sign in and up Methods
 
    public void GoogleButtonToTop()
    {
        // Called every frame from Update, so the button position follows GoogleAuth.SavedAuth
        // continuously.
        GoogleBtnAnimation.SetBool("SignOutButtonIsEnabled", true);
    }
    public void GoogleButtonToCenter()
    {
        GoogleBtnAnimation.SetBool("SignOutButtonIsEnabled", false);
    }

}
