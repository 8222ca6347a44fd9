using System.Text;
using AppleAuth;
using AppleAuth.Enums;
using AppleAuth.Extensions;
using AppleAuth.Interfaces;
using AppleAuth.Native;
using TMPro;
using UnityEngine;

public class AppleManager : MonoBehaviour
{
    private IAppleAuthManager appleAuthManager;
    public string AppleUserIdKey {get; set;} = "AppleUserId";
    public TMP_InputField AutorizationCodeText;

    public TMP_Text log2;

    void Start()
    {
        // If the current platform is supported
        if (AppleAuthManager.IsCurrentPlatformSupported)
        {
            // Creates a default JSON deserializer, to transform JSON Native responses to C# instances
            var deserializer = new PayloadDeserializer();
            // Creates an Apple Authentication manager with the deserializer
            this.appleAuthManager = new AppleAuthManager(deserializer);
        }
        
        // Runs only when the manager was created; on unsupported platforms appleAuthManager stays
        // null and this is skipped.
        appleAuthManager?.SetCredentialsRevokedCallback(result =>
        {
            // Sign in with Apple Revoked
            print("revoke");
        });
    }

    void Update()
    {
        // Updates the AppleAuthManager instance to execute
        // pending callbacks inside Unity's execution loop
        if (this.appleAuthManager != null)
        {
            this.appleAuthManager.Update();
        }
    }

    public void SignIn()
    {
        print("1");
        // An empty stored user id means no earlier sign-in on this device, so the full login runs;
        // otherwise the quick login path is used.
        if (PlayerPrefs.GetString(AppleUserIdKey) == "")
        {
            var loginArgs = new AppleAuthLoginArgs(LoginOptions.IncludeEmail | LoginOptions.IncludeFullName);
            print("2");
            // On an unsupported platform Start made no manager, so nothing is asked.
            this.appleAuthManager?.LoginWithAppleId(loginArgs, credential =>
            {
                // Obtained credential, cast it to IAppleIDCredential
                var appleIdCredential = credential as IAppleIDCredential;
                if (appleIdCredential != null)
                {
                    print("3");
                    string userId = appleIdCredential.User;
                    // Apple user id
                    // You should save the user id somewhere in the device
                    PlayerPrefs.SetString(AppleUserIdKey, userId);
                    var email = appleIdCredential.Email;
                    var fullName = appleIdCredential.FullName;
                    var identityToken =
                        Encoding.UTF8.GetString(appleIdCredential.IdentityToken, 0,
                            appleIdCredential.IdentityToken.Length);
                    
                    // Authorization code
                    var authorizationCode =
                        Encoding.UTF8.GetString(appleIdCredential.AuthorizationCode, 0,
                            appleIdCredential.AuthorizationCode.Length);
                    // The identity token is what the account check below receives, on both the
                    // full and quick login paths.
                    PlayerPrefs.SetString("AppleIdToken", identityToken);
                    print("nickname: "+appleIdCredential.FullName.Nickname);
                    print("givenname: "+appleIdCredential.FullName.GivenName);
                    print("midlename: "+appleIdCredential.FullName.MiddleName);
                    print(appleIdCredential.FullName.FamilyName);
                    print(appleIdCredential.Email);

                    // Name and email are stored only when all three are non-empty; otherwise
                    // earlier saved values stay as they are.
                    if (email != "" && fullName.GivenName != "" && fullName.FamilyName != "")
                    {
                        print("done");
                        PlayerPrefs.SetString("appleFullname", fullName.GivenName+" "+fullName.FamilyName);
                        PlayerPrefs.SetString("appleEmail", email);
                    }
                        
                    StartCoroutine(LoginManager_New.Instance.CheckAppleAcount(PlayerPrefs.GetString("AppleIdToken")));
                }
                
            },
                error =>
                {
                    // Something went wrong
                    var authorizationErrorCode = error.GetAuthorizationErrorCode();
                });
        }
        else
        {
            print("4");
            print("fullname: "+PlayerPrefs.GetString("appleFullname") );
            print("Email : "+PlayerPrefs.GetString("appleEmail"));
            var quickLoginArgs = new AppleAuthQuickLoginArgs();
            appleAuthManager.QuickLogin(quickLoginArgs, credential =>
            {
                print("5");
                // Quick login sends the identity token from this credential when it carries one.
                var quickCredential = credential as IAppleIDCredential;
                if (quickCredential != null && quickCredential.IdentityToken != null)
                    PlayerPrefs.SetString("AppleIdToken", Encoding.UTF8.GetString(quickCredential.IdentityToken));
                StartCoroutine(LoginManager_New.Instance.CheckAppleAcount(PlayerPrefs.GetString("AppleIdToken")));
            },
            error =>
            {
                // Quick login failed.
            });
        }
    }
}
