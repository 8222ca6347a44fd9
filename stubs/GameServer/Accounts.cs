// Stand-in for the game's HTTP server (not the real server): accounts, captcha, sign-in, wallet sign-in, progress.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    /// <summary>One player account as the stand-in keeps it.</summary>
    internal sealed class Account
    {
        /// <summary>Perk levels in the order NftManager.SetNftParameters reads them (run, jump, ..., jetpack 6).</summary>
        public const int PerkCount = 19;

        public int Id;
        public string Email, FullName, NickName;
        public byte[] PasswordSalt, PasswordHash;
        public string AccessKey;
        public DateTime Created;
        public bool Verified, Blocked;
        public string Wallet = "";
        public string AccessTo = "";
        public int Xp, Rp, Balance, Rewards;
        public string Tags = "";
        public int[] PerkLevels = new int[PerkCount];
        public Queue<string> Notifications = new Queue<string>();
        public DateTime? LastActivityReward;
        public int MailsSent;
    }

    public partial class Server
    {
        const int UnverifiedGraceHours = 48;     // an unverified account may sign in this long after signup
        const int XpPerLevel = 1000;             // level n spans xp (n-1)*1000 .. n*1000
        const int ActivityXp = 30, ActivityRp = 1;
        static readonly TimeSpan ActivityInterval = TimeSpan.FromMinutes(30);
        const string ServerIp = "127.0.0.1";
        const string CountryPlaceholder = "Select country...", GenderPlaceholder = "Select Gender...";
        static readonly Regex EmailFormat = new Regex(@"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$");
        static readonly Regex NickNameFormat = new Regex(@"^(?=.{1,9}$)[^\s]+$");

        // Short fixed lists for the sign-up dropdowns (text shown, value stored); the first entry is
        // the placeholder the client compares against.
        static readonly string[][] Countries =
        {
            new[] { CountryPlaceholder, "" }, new[] { "Australia", "AU" }, new[] { "Brazil", "BR" },
            new[] { "Canada", "CA" }, new[] { "France", "FR" }, new[] { "Germany", "DE" }, new[] { "India", "IN" },
            new[] { "Japan", "JP" }, new[] { "Spain", "ES" }, new[] { "United Kingdom", "GB" },
            new[] { "United States", "US" },
        };
        static readonly string[][] Genders =
        {
            new[] { GenderPlaceholder, "" }, new[] { "Male", "male" }, new[] { "Female", "female" }, new[] { "Other", "other" },
        };

        readonly Dictionary<string, Account> accountsByEmail = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Account> accountsByKey = new Dictionary<string, Account>(StringComparer.Ordinal);
        readonly Dictionary<string, string> noncesByWallet = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        int nextAccountId = 1;
        string lastCaptchaCode;
        string requiredVersion;

        void RegisterAccountActions()
        {
            assets["avatars/default.glb"] = EmptyGlb();

            OnPage("panel/captcha.aspx", Captcha);
            OnPage("panel/login.aspx", _ => Response.Html(
                "<!DOCTYPE html><html><body><p>Game-server stand-in: sign in from the game.</p></body></html>"));

            OnAction(Index, "servers2", _ => Response.Text("Local," + ServerIp + ",1"));
            OnAction(Index, "emailPassCheck", EmailPassCheck);
            OnAction(Index, "getnonce", req => IssueNonce(req, out string nonce) ? Response.Text(nonce) : Response.Text("wallet is required", 400));
            OnAction(Index, "signcheck", SignCheck);
            OnAction(Index, "getplayerinfo", GetPlayerInfo);
            OnAction(Index, "activityreward", ActivityReward);
            OnAction(Index, "del_account", DeleteAccount);

            OnAction(Ajax, "list_countries", _ => Response.Json(JsonArray(Countries.Select(c => Json("text", c[0], "value", c[1])))));
            OnAction(Ajax, "list_gender", _ => Response.Json(JsonArray(Genders.Select(g => Json("text", g[0], "value", g[1])))));
            OnAction(Ajax, "check_email", CheckEmail);
            OnAction(Ajax, "signin", SignIn);
            OnAction(Ajax, "signup", SignUp);
            OnAction(Ajax, "forget_password", ForgetPassword);
            OnAction(Ajax, "resend_verification", ResendVerification);
            OnAction(Ajax, "getnonce", req => IssueNonce(req, out string nonce)
                ? Response.Json(Json("status", "success", "nonce", nonce)) : Error("wallet is required"));
        }

        // ---- shared with other areas ----

        /// <summary>The account of the request's Bearer access key, or null.</summary>
        internal Account AccountOf(Request request) =>
            request.BearerKey != null && accountsByKey.TryGetValue(request.BearerKey, out Account a) ? a : null;

        /// <summary>The reply to a Bearer call without a valid access key (the client sees a failed request).</summary>
        internal static Response Unauthorized() => Error("Invalid access key. Please sign in again.", 401);

        internal Account AccountByEmail(string email) =>
            email != null && accountsByEmail.TryGetValue(email.Trim(), out Account a) ? a : null;

        internal static int LevelOf(int xp) => 1 + Math.Max(0, xp) / XpPerLevel;

        // ---- captcha ----

        /// <summary>panel/captcha.aspx: a new code for this client's session, as a PNG.</summary>
        Response Captcha(Request request)
        {
            string code = "";
            for (int i = 0; i < 5; i++) code += (char)('0' + RandomNumberGenerator.GetInt32(10));
            request.Session["captcha"] = code;
            lastCaptchaCode = code;
            return Response.Bytes(CaptchaImage.Png(code), "image/png");
        }

        /// <summary>True if the form's "captcha" equals the code last shown to this session. A code stays
        /// valid until the session fetches a new image.</summary>
        static bool CaptchaMatches(Request request) =>
            request.Session.TryGetValue("captcha", out string code) && code == request.Field("captcha").Trim();

        // ---- sign-in and sign-up ----

        /// <summary>Google and Apple sign-in send an id token as Bearer; neither service is available here.
        /// (The password sign-in also sends auth.google=true, but without a Bearer token.)</summary>
        static string ExternalSignIn(Request request)
        {
            if (request.BearerKey == null) return null;
            if (request.Field("auth.google") == "true") return "Google";
            if (request.Field("auth.apple") == "true") return "Apple";
            return null;
        }

        static Response ExternalUnavailable(string service) => Error(service + " sign-in is not available here.");

        /// <summary>The version check of sign-in calls: "ver" must be sent, and equal RequiredVersion if a test set one.</summary>
        string VersionProblem(Request request)
        {
            string ver = request.Field("ver");
            if (ver.Length == 0 || (requiredVersion != null && ver != requiredVersion))
                return "This game version is out of date. Please update the game.";
            return null;
        }

        /// <summary>check_email (ajax, POST action, email, captcha): whether an account has this email.</summary>
        Response CheckEmail(Request request)
        {
            string external = ExternalSignIn(request);
            if (external != null) return ExternalUnavailable(external);
            if (!CaptchaMatches(request)) return Error("The captcha code is not correct.");
            string email = request.Field("email").Trim();
            if (!EmailFormat.IsMatch(email)) return Error("Please enter a valid email address.");
            string token = RandomHex(16);
            request.Session["token"] = token;
            return Response.Json(Json("status", "success", "result", AccountByEmail(email) != null ? "exist" : "not_exist", "token", token));
        }

        /// <summary>signin (ajax, POST action, email, password, captcha, ver, token): the player details or an error.</summary>
        Response SignIn(Request request)
        {
            string external = ExternalSignIn(request);
            if (external != null) return ExternalUnavailable(external);
            if (!CaptchaMatches(request)) return Error("The captcha code is not correct.");
            string problem = VersionProblem(request);
            if (problem != null) return Error(problem);
            Account a = AccountByEmail(request.Field("email"));
            if (a == null || !PasswordMatches(a, request.Field("password")))
                return Error("The email or password is not correct.");
            return Enter(a);
        }

        /// <summary>emailPassCheck (index, email and ver in the query, pass only in the POST body): the old login's
        /// check, same replies as signin.</summary>
        Response EmailPassCheck(Request request)
        {
            string problem = VersionProblem(request);
            if (problem != null) return Error(problem);
            Account a = AccountByEmail(request.Field("email"));
            if (a == null || !PasswordMatches(a, request.Form.GetValueOrDefault("pass", "")))
                return Error("The email or password is not correct.");
            return Enter(a);
        }

        /// <summary>signup (ajax, POST action, fullname, nickname, email, gender, country, pass, password2,
        /// agreemenet, captcha, ver, ...): makes the account and signs it in (its 48 h unverified grace starts).</summary>
        Response SignUp(Request request)
        {
            string external = ExternalSignIn(request);
            if (external != null) return ExternalUnavailable(external);
            if (!CaptchaMatches(request)) return Error("The captcha code is not correct.");
            string problem = VersionProblem(request);
            if (problem != null) return Error(problem);

            string email = request.Field("email").Trim();
            string fullName = request.Field("fullname").Trim();
            string nickName = request.Field("nickname").Trim();
            string gender = request.Field("gender").Trim();
            string country = request.Field("country").Trim();
            string pass = request.Field("pass");
            if (!EmailFormat.IsMatch(email)) return Error("Please enter a valid email address.");
            if (fullName.Length == 0) return Error("Please enter your full name.");
            if (!NickNameFormat.IsMatch(nickName)) return Error("The nickname must be 1 to 9 characters without spaces.");
            if (gender.Length == 0 || gender == GenderPlaceholder) return Error("Please select your gender.");
            if (country.Length == 0 || country == CountryPlaceholder) return Error("Please select your country.");
            if (pass.Length < 8 || !pass.Any(char.IsUpper) || !pass.Any(char.IsDigit))
                return Error("The password needs at least 8 characters, an uppercase letter and a digit.");
            if (pass != request.Field("password2")) return Error("The passwords do not match.");
            if (request.Field("agreemenet") != "on") return Error("Please accept the terms and conditions.");
            if (AccountByEmail(email) != null) return Error("An account with this email already exists.");
            if (accountsByEmail.Values.Any(x => string.Equals(x.NickName, nickName, StringComparison.OrdinalIgnoreCase)))
                return Error("This nickname is taken.");

            Account a = NewAccount(email, pass, fullName, nickName);
            a.MailsSent++; // the verification mail (nothing is sent)
            return Enter(a);
        }

        Account NewAccount(string email, string password, string fullName, string nickName)
        {
            Account a = new Account
            {
                Id = nextAccountId++, Email = email, FullName = fullName, NickName = nickName,
                AccessKey = RandomHex(16), Created = Now,
                PasswordSalt = RandomNumberGenerator.GetBytes(16),
            };
            a.PasswordHash = HashPassword(password, a.PasswordSalt);
            accountsByEmail[email] = a;
            accountsByKey[a.AccessKey] = a;
            return a;
        }

        static byte[] HashPassword(string password, byte[] salt) =>
            Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 1000, HashAlgorithmName.SHA256, 32);

        static bool PasswordMatches(Account a, string password) =>
            CryptographicOperations.FixedTimeEquals(HashPassword(password, a.PasswordSalt), a.PasswordHash);

        int HoursSinceCreated(Account a) => (int)Math.Max(0, (Now - a.Created).TotalHours);

        /// <summary>The reply to a sign-in whose credentials are right: the player details, or why the
        /// account may not enter. An unverified account's error carries datediff, so the client offers
        /// "resend verification" once it is 48 h or more.</summary>
        Response Enter(Account a)
        {
            if (a.Blocked) return Error("This account is blocked.");
            int hours = HoursSinceCreated(a);
            if (!a.Verified && hours >= UnverifiedGraceHours)
                return Response.Json(Json("status", "error",
                    "msg", "Please verify your email address; use the link we sent you.", "datediff", hours.ToString()));
            return Response.Json(PlayerDetails(a));
        }

        /// <summary>The PlayerDetail JSON (every value a string; status first, as the old login splits on '"').</summary>
        string PlayerDetails(Account a) => Json(
            "status", "success",
            "accesskey", a.AccessKey,
            "avatar", BaseUrl + "assets/avatars/default.glb",
            "fullname", a.FullName,
            "nickname", a.NickName,
            "id", a.Id.ToString(),
            "wallet", a.Wallet,
            "tags", a.Tags,
            "accessto", a.AccessTo,
            "nft", a.PerkLevels.Any(l => l > 0) ? string.Join(",", a.PerkLevels) : "",
            "date", a.Created.ToString("yyyy-MM-dd HH:mm:ss"),
            "nftstatus", "0",
            "eventstatus", "0",
            "lands", LandsListOf(a),
            "buildings", "",
            "use_def_avatar", "True",
            "datediff", HoursSinceCreated(a).ToString(),
            "token_badge", "0",
            "nft_new", NftsOf(a),
            "userclan", "",
            "clanname", "",
            "server", ServerIp,
            "mtvt", "0",
            "gbex", "0",
            "jetpack", JetpackFlightValues(),
            "verified", a.Verified ? "1" : "0");

        /// <summary>forget_password (ajax, POST action, email, captcha, token).</summary>
        Response ForgetPassword(Request request)
        {
            if (!CaptchaMatches(request)) return Error("The captcha code is not correct.");
            Account a = AccountByEmail(request.Field("email"));
            if (a == null) return Error("There is no account with this email.");
            a.MailsSent++; // the reset mail (nothing is sent)
            return Response.Json(Json("status", "success", "msg", "We sent a link to reset your password to your email."));
        }

        /// <summary>resend_verification (ajax, ?action=, POST email, token).</summary>
        Response ResendVerification(Request request)
        {
            Account a = AccountByEmail(request.Field("email"));
            if (a == null) return Error("There is no account with this email.");
            if (a.Verified) return Error("This email is already verified.");
            a.MailsSent++;
            return Response.Json(Json("status", "success", "msg", "We sent the verification link again."));
        }

        // ---- wallet sign-in ----

        /// <summary>getnonce (GET wallet): a new random nonce for the wallet, which it is to sign.</summary>
        bool IssueNonce(Request request, out string nonce)
        {
            string wallet = request.Field("wallet").Trim();
            nonce = null;
            if (wallet.Length == 0) return false;
            nonce = RandomHex(16);
            noncesByWallet[wallet] = nonce;
            return true;
        }

        /// <summary>signcheck (index, GET sign, wallet, ver): wallet sign-in, same replies as signin.
        /// The stand-in cannot check the signature (it has no secp256k1 key recovery): it accepts any
        /// non-empty sign from a wallet it issued a nonce to and that is linked to an account. A nonce
        /// is used once.</summary>
        Response SignCheck(Request request)
        {
            string wallet = request.Field("wallet").Trim();
            if (!noncesByWallet.Remove(wallet)) return Error("Please connect your wallet again.");
            if (request.Field("sign").Trim().Length == 0) return Error("The signature is missing.");
            string problem = VersionProblem(request);
            if (problem != null) return Error(problem);
            Account a = accountsByEmail.Values.FirstOrDefault(x => string.Equals(x.Wallet, wallet, StringComparison.OrdinalIgnoreCase));
            if (a == null) return Error("This wallet is not linked to an account.");
            return Enter(a);
        }

        // ---- in-game (Bearer) ----

        /// <summary>getplayerinfo (index, GET, Bearer; "random" is an encoded payload, ignored). The client
        /// splits on '"' and reads values 2..10 by position: status, id, xp, rp, notification, level,
        /// rewardboost, cosmetics (19 perk levels), nftstatus, nextlevelxp.</summary>
        Response GetPlayerInfo(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            // The notification is shown once; quotes would shift the client's positional split.
            string notification = a.Notifications.Count > 0 ? a.Notifications.Dequeue().Replace('"', '\'') : "";
            int level = LevelOf(a.Xp);
            return Response.Json(Json(
                "status", a.Blocked ? "blocked" : "success",
                "id", a.Id.ToString(),
                "xp", a.Xp.ToString(),
                "rp", a.Rp.ToString(),
                "notification", notification,
                "level", level.ToString(),
                "rewardboost", "0",
                "cosmetics", string.Join(",", a.PerkLevels),
                "nftstatus", "0",
                "nextlevelxp", (level * XpPerLevel).ToString()));
        }

        /// <summary>activityreward (index, GET, Bearer): the play-time reward, at most once per 30 minutes
        /// of server time. The client does not read the reply.</summary>
        Response ActivityReward(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            if (a.Blocked) return Error("This account is blocked.");
            if (a.LastActivityReward != null && Now - a.LastActivityReward.Value < ActivityInterval)
                return Error("The activity reward is not due yet.");
            a.Xp += ActivityXp;
            a.Rp += ActivityRp;
            a.LastActivityReward = Now;
            return Response.Json(Json("status", "success", "xp", ActivityXp.ToString(), "rp", ActivityRp.ToString()));
        }

        /// <summary>del_account (index, GET, Bearer): removes the account for good.</summary>
        Response DeleteAccount(Request request)
        {
            Account a = AccountOf(request);
            if (a == null) return Unauthorized();
            accountsByEmail.Remove(a.Email);
            accountsByKey.Remove(a.AccessKey);
            return Response.Json(Json("status", "success", "msg", "Your account has been deleted."));
        }

        /// <summary>A minimal valid binary glTF (an empty scene), served as the default avatar.</summary>
        static byte[] EmptyGlb()
        {
            string json = "{\"asset\":{\"version\":\"2.0\"},\"scene\":0,\"scenes\":[{\"nodes\":[]}]}";
            while (json.Length % 4 != 0) json += " ";
            byte[] chunk = Encoding.ASCII.GetBytes(json);
            byte[] glb = new byte[12 + 8 + chunk.Length];
            BitConverter.GetBytes(0x46546C67u).CopyTo(glb, 0);        // "glTF"
            BitConverter.GetBytes(2u).CopyTo(glb, 4);                  // version
            BitConverter.GetBytes((uint)glb.Length).CopyTo(glb, 8);
            BitConverter.GetBytes((uint)chunk.Length).CopyTo(glb, 12);
            BitConverter.GetBytes(0x4E4F534Au).CopyTo(glb, 16);       // "JSON"
            chunk.CopyTo(glb, 20);
            return glb;
        }

        // ---- test-only (in-process, never reachable over HTTP) ----

        Account Existing(string email) => AccountByEmail(email) ?? throw new ArgumentException("no account with email " + email);

        /// <summary>Test-only: the captcha code most recently shown to any client.</summary>
        public string LastCaptchaCode { get { lock (gate) return lastCaptchaCode; } }

        /// <summary>Test-only: if set, sign-in calls must send exactly this "ver".</summary>
        public string RequiredVersion
        {
            get { lock (gate) return requiredVersion; }
            set { lock (gate) requiredVersion = value; }
        }

        /// <summary>Test-only: makes an account as signup would (unverified); returns its access key.</summary>
        public string CreateAccount(string email, string password, string nickName = "player", string fullName = "Test Player")
        {
            lock (gate)
            {
                if (AccountByEmail(email) != null) throw new ArgumentException("email taken: " + email);
                return NewAccount(email, password, fullName, nickName).AccessKey;
            }
        }

        public bool HasAccount(string email) { lock (gate) return AccountByEmail(email) != null; }
        public string AccessKey(string email) { lock (gate) return Existing(email).AccessKey; }
        public int Xp(string email) { lock (gate) return Existing(email).Xp; }
        public int Rp(string email) { lock (gate) return Existing(email).Rp; }
        /// <summary>Test-only: verification and password-reset mails the account was "sent".</summary>
        public int MailsSent(string email) { lock (gate) return Existing(email).MailsSent; }
        public void VerifyAccount(string email) { lock (gate) Existing(email).Verified = true; }
        public void BlockAccount(string email) { lock (gate) Existing(email).Blocked = true; }
        public void LinkWallet(string email, string wallet) { lock (gate) Existing(email).Wallet = wallet; }
        /// <summary>Test-only: a message the next getplayerinfo poll shows.</summary>
        public void Notify(string email, string message) { lock (gate) Existing(email).Notifications.Enqueue(message); }

        /// <summary>Test-only: the account's perk (NFT) levels, in SetNftParameters order; missing ones are 0.</summary>
        public void SetPerkLevels(string email, params int[] levels)
        {
            lock (gate)
            {
                int[] perks = new int[Account.PerkCount];
                Array.Copy(levels, perks, Math.Min(levels.Length, perks.Length));
                Existing(email).PerkLevels = perks;
            }
        }
    }
}
