// Stand-in for the Simple Google Sign-In plugin's GoogleAuth (Google sign-in is not available here): no sign-in
// can happen, so there is never a saved authorization (SavedAuth is null).
namespace Assets.SimpleGoogleSignIn.Scripts
{
    public class TokenResponse
    {
        public string id_token;
    }

    public class SavedAuth
    {
        public TokenResponse TokenResponse;
    }

    public class GoogleAuth
    {
        public static SavedAuth SavedAuth => null;
    }
}
