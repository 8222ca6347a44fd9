// Stand-in for WalletConnectSharp's Unity WalletConnect component and its sample WalletConnectActions (no wallet
// is reachable here): there is no session, so ActiveSession is null, signing fails and transactions are refused.
// Only a test's own call to the test-only WalletConnect.OpenTestSession opens a session; even then transactions
// are refused unless the test also sets WalletConnect.TestApproveTransactions.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using WalletConnectSharp.Core.Models.Ethereum;

namespace WalletConnectSharp.Core.Models.Ethereum
{
    public class TransactionData
    {
        public string from;
        public string to;
        public string data;
    }
}

namespace WalletConnectSharp.Unity
{
    public class WalletConnectUnitySession
    {
        internal WalletConnectUnitySession(string account)
        {
            Accounts = new[] { account };
            URI = "wc:" + Guid.NewGuid().ToString("N") + "@1?bridge=none&key=none";
        }

        public string[] Accounts { get; }
        public string URI { get; }
    }

    public class WalletConnect : MonoBehaviour
    {
        static WalletConnectUnitySession session;
        static int transactionCount;

        static WalletConnect()
        {
            Engine.Resetting += () =>
            {
                Instance = null;
                session = null;
                transactionCount = 0;
                TestApproveTransactions = false;
            };
        }

        public static WalletConnect Instance { get; private set; }
        public static WalletConnectUnitySession ActiveSession => session;
        public WalletConnectUnitySession Session => session;

        /// <summary>As the package: the first WalletConnect object is kept across scene loads.</summary>
        public bool persistThroughScenes = true;

        void Awake()
        {
            if (Instance != null) return;
            Instance = this;
            if (persistThroughScenes) DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        public void CloseSession(bool waitForNewSession = true) => session = null;

        public void CLearSession() => session = null;

        // ---- test-only (not a Unity or WalletConnect API): only a test's own call may open a wallet session ----

        /// <summary>Test-only: opens a connected session whose only account is the given address.</summary>
        public static void OpenTestSession(string account)
        {
            if (string.IsNullOrEmpty(account)) throw new ArgumentException("An account address is required.", nameof(account));
            session = new WalletConnectUnitySession(account);
        }

        /// <summary>Test-only: when set by a test, the wallet approves transactions of the session's account.</summary>
        public static bool TestApproveTransactions { get; set; }

        /// <summary>Test-only: the signature PersonalSign returns for this account and message (a stand-in scheme,
        /// not Ethereum's), so a test or the game-server stand-in can check it.</summary>
        public static string TestSignature(string account, string message)
        {
            var a = SHA256.HashData(Encoding.UTF8.GetBytes((account ?? "").ToLowerInvariant() + "\n" + message));
            var b = SHA256.HashData(Encoding.UTF8.GetBytes(message + "\n" + (account ?? "").ToLowerInvariant()));
            return "0x" + Convert.ToHexString(a.Concat(b).Append((byte)0x1b).ToArray()).ToLowerInvariant();
        }

        internal static string Sign(string message, int addressIndex)
        {
            var s = RequireSession();
            if (addressIndex < 0 || addressIndex >= s.Accounts.Length) throw new ArgumentOutOfRangeException(nameof(addressIndex));
            return TestSignature(s.Accounts[addressIndex], message);
        }

        internal static string Send(TransactionData transaction)
        {
            var s = RequireSession();
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));
            if (!TestApproveTransactions)
                throw new InvalidOperationException("The wallet refused the transaction: user rejected the request.");
            if (!s.Accounts.Any(a => string.Equals(a, transaction.from, StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException("The wallet refused the transaction: 'from' is not an account of this session.");
            transactionCount++;
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes($"{transactionCount}|{transaction.from}|{transaction.to}|{transaction.data}"));
            return "0x" + Convert.ToHexString(hash).ToLowerInvariant();
        }

        static WalletConnectUnitySession RequireSession()
        {
            if (session == null || session.Accounts == null || session.Accounts.Length == 0)
                throw new InvalidOperationException("No wallet is connected: there is no WalletConnect session.");
            return session;
        }
    }

    public class WalletConnectActions : MonoBehaviour
    {
        public Task<string> PersonalSign(string message, int addressIndex = 0)
        {
            try { return Task.FromResult(WalletConnect.Sign(message, addressIndex)); }
            catch (Exception e) { return Task.FromException<string>(e); }
        }

        public Task<string> SendTransaction(TransactionData transaction)
        {
            try { return Task.FromResult(WalletConnect.Send(transaction)); }
            catch (Exception e) { return Task.FromException<string>(e); }
        }
    }
}
