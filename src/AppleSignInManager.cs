using System.Text;
using AppleAuth;
using AppleAuth.Enums;
using AppleAuth.Extensions;
using AppleAuth.Interfaces;
using AppleAuth.Native;
using UnityEngine;

/// <summary>
/// Same login flow as AppleManager, but it stores only the user id and starts no account check.
/// </summary>
public class AppleSignInManager : MonoBehaviour
{
    private IAppleAuthManager appleAuthManager;
    public string AppleUserIdKey {get; set;}
    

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
        var loginArgs = new AppleAuthLoginArgs(LoginOptions.IncludeEmail | LoginOptions.IncludeFullName);
        // On unsupported platforms Start leaves appleAuthManager null and nothing is asked.
        this.appleAuthManager?.LoginWithAppleId(loginArgs, credential =>
        {
            // Obtained credential, cast it to IAppleIDCredential
            var appleIdCredential = credential as IAppleIDCredential;
            if (appleIdCredential != null)
            {
                // Apple user id
                // You should save the user id somewhere in the device
                string userId = appleIdCredential.User;
                // Stored under AppleUserIdKey; the email, name, token and code below are read but
                // not kept.
                PlayerPrefs.SetString(AppleUserIdKey, userId);

                // Email (Received ONLY in the first login)
                var email = appleIdCredential.Email;

                // Full name (Received ONLY in the first login)
                var fullName = appleIdCredential.FullName;

                // Identity token
                var identityToken = Encoding.UTF8.GetString(appleIdCredential.IdentityToken, 0, appleIdCredential.IdentityToken.Length);

                // Authorization code
                var authorizationCode = Encoding.UTF8.GetString(appleIdCredential.AuthorizationCode, 0, appleIdCredential.AuthorizationCode.Length);
            }
        },
        error =>
        {
            // Something went wrong
            var authorizationErrorCode = error.GetAuthorizationErrorCode();
        });
    }
}
