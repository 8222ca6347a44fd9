// Stand-in for the Sign in with Apple Unity plugin (AppleAuth; Apple sign-in is not available here): the current
// platform is reported as unsupported, and a manager built anyway answers every sign-in with its error callback
// (an error saying sign-in is not available here), delivered from the manager's Update(), never with a credential.
using System;
using System.Collections.Generic;
using AppleAuth.Enums;
using AppleAuth.Interfaces;

namespace AppleAuth.Enums
{
    [Flags]
    public enum LoginOptions { None = 0, IncludeFullName = 1 << 0, IncludeEmail = 1 << 1 }

    public enum AuthorizationErrorCode { Unknown = 1000, Canceled = 1001, InvalidResponse = 1002, NotHandled = 1003, Failed = 1004 }
}

namespace AppleAuth.Interfaces
{
    public interface IPayloadDeserializer { }

    public interface ICredential
    {
        string User { get; }
    }

    public interface IPersonName
    {
        string GivenName { get; }
        string MiddleName { get; }
        string FamilyName { get; }
        string Nickname { get; }
    }

    public interface IAppleIDCredential : ICredential
    {
        byte[] IdentityToken { get; }
        byte[] AuthorizationCode { get; }
        IPersonName FullName { get; }
        string Email { get; }
    }

    public interface IAppleError
    {
        int Code { get; }
        string Domain { get; }
        string LocalizedDescription { get; }
    }
}

namespace AppleAuth.Native
{
    public class PayloadDeserializer : IPayloadDeserializer { }
}

namespace AppleAuth.Extensions
{
    public static class AppleErrorExtensions
    {
        public static AuthorizationErrorCode GetAuthorizationErrorCode(this IAppleError error) =>
            error != null && Enum.IsDefined(typeof(AuthorizationErrorCode), error.Code)
                ? (AuthorizationErrorCode)error.Code
                : AuthorizationErrorCode.Unknown;
    }
}

namespace AppleAuth
{
    public struct AppleAuthLoginArgs
    {
        public readonly LoginOptions Options;
        public readonly string Nonce;
        public readonly string State;

        public AppleAuthLoginArgs(LoginOptions options, string nonce = null, string state = null)
        {
            Options = options;
            Nonce = nonce;
            State = state;
        }
    }

    public struct AppleAuthQuickLoginArgs
    {
        public readonly string Nonce;
        public readonly string State;

        public AppleAuthQuickLoginArgs(string nonce = null, string state = null)
        {
            Nonce = nonce;
            State = state;
        }
    }

    public interface IAppleAuthManager
    {
        void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback);
        void QuickLogin(AppleAuthQuickLoginArgs quickLoginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback);
        void SetCredentialsRevokedCallback(Action<string> credentialsRevokedCallback);
        void Update();
    }

    public class AppleAuthManager : IAppleAuthManager
    {
        const string NotAvailable = "Sign in with Apple is not available on this platform.";

        readonly Queue<Action> pending = new Queue<Action>();

        /// <summary>
        /// This is always false in this stub, while the plugin reports true on platforms that have
        /// Sign in with Apple, such as iOS.
        /// </summary>
        public static bool IsCurrentPlatformSupported => false;

        /// <summary>
        /// The deserializer is ignored because no native payload ever arrives to be parsed.
        /// </summary>
        public AppleAuthManager(IPayloadDeserializer payloadDeserializer) { }

        public void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback) =>
            Refuse(errorCallback);

        public void QuickLogin(AppleAuthQuickLoginArgs quickLoginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback) =>
            Refuse(errorCallback);

        /// <summary>
        /// The callback is dropped, so a revocation never reaches the caller in this stub, unlike
        /// the plugin, which calls it when Apple revokes the credentials.
        /// </summary>
        public void SetCredentialsRevokedCallback(Action<string> credentialsRevokedCallback) { }

        public void Update()
        {
            while (pending.Count > 0) pending.Dequeue()();
        }

        void Refuse(Action<IAppleError> errorCallback)
        {
            var error = new NotAvailableError();
            pending.Enqueue(() => errorCallback?.Invoke(error));
        }

        class NotAvailableError : IAppleError
        {
            public int Code => (int)AuthorizationErrorCode.NotHandled;
            public string Domain => "com.apple.AuthenticationServices.AuthorizationError";
            public string LocalizedDescription => NotAvailable;
            public override string ToString() => NotAvailable;
        }
    }
}
