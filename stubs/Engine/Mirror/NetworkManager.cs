// Stand-in for Mirror's NetworkManager (package not available here): start calls set the role of the one process
// (server, client, host); starting a client connects one local connection and the server
// side creates the player prefab for it (OnServerAddPlayer). No transport, no scene switching.
using System;
using UnityEngine;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }

    [DisallowMultipleComponent]
    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public GameObject playerPrefab;

        static NetworkManager singletonRef;
        // Set in Awake; when that was hidden by a subclass, the live manager is found on first use.
        public static NetworkManager singleton
        {
            get
            {
                // Mirror has no such lookup: its singleton stays null until a manager's Awake sets
                // it.
                if (singletonRef == null) singletonRef = FindObjectOfType<NetworkManager>();
                return singletonRef;
            }
            internal set => singletonRef = value;
        }

        [NonSerialized] NetworkManagerMode m_Mode;
        public NetworkManagerMode mode { get => m_Mode; private set => m_Mode = value; }

        static NetworkManager()
        {
            Engine.Resetting += () => singleton = null;
            MirrorSyncVars.Touch();
        }

        // ---------------- Unity messages ----------------
        public virtual void Awake()
        {
            if (!InitializeSingleton()) return;
        }

        public virtual void Start() { }
        public virtual void LateUpdate() { }
        public virtual void OnDestroy() { }
        public virtual void OnApplicationQuit()
        {
            if (NetworkClient.active) StopClient();
            if (NetworkServer.active) StopServer();
        }
        public virtual void OnValidate() { }
        public virtual void Reset() { }

        bool InitializeSingleton()
        {
            if (singletonRef != null && singletonRef == this) return true;
            if (singletonRef != null)
            {
                Debug.LogWarning("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will be destroyed.");
                Destroy(gameObject);
                return false;
            }
            singleton = this;
            // The manager always persists across scene loads here, while Mirror unparents it and
            // keeps it only when its dontDestroyOnLoad option is set.
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
            return true;
        }

        void RegisterHandlers()
        {
            if (singletonRef == null) singletonRef = this;
            NetworkServer.OnConnectedEvent = conn => OnServerConnect(conn);
            NetworkServer.OnDisconnectedEvent = conn => OnServerDisconnect(conn);
            NetworkClient.OnConnectedEvent = () => OnClientConnect();
            NetworkClient.OnDisconnectedEvent = () =>
            {
                mode = NetworkServer.active ? NetworkManagerMode.ServerOnly : NetworkManagerMode.Offline;
                OnClientDisconnect();
            };
        }

        // ---------------- start and stop ----------------
        public void StartServer()
        {
            if (NetworkServer.active) { Debug.LogWarning("Server already started."); return; }
            mode = NetworkManagerMode.ServerOnly;
            SetupServer();
            NetworkServer.SpawnObjects();
        }

        void SetupServer()
        {
            RegisterHandlers();
            // The limit is fixed at 100 here, while Mirror passes the manager's maxConnections
            // setting.
            NetworkServer.Listen(100);
            Call(OnStartServer);
        }

        public void StartClient()
        {
            if (NetworkClient.active) { Debug.LogWarning("Client already started."); return; }
            mode = NetworkServer.active ? NetworkManagerMode.Host : NetworkManagerMode.ClientOnly;
            RegisterHandlers();
            Call(OnStartClient);
            NetworkClient.Connect(networkAddress);
        }

        public void StartClient(Uri uri)
        {
            if (uri != null) networkAddress = uri.Host;
            StartClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            Call(OnStopServer);
            NetworkServer.Shutdown();
            mode = NetworkClient.active ? NetworkManagerMode.ClientOnly : NetworkManagerMode.Offline;
        }

        public void StopClient()
        {
            if (!NetworkClient.active) return;
            Call(OnStopClient);
            NetworkClient.Disconnect();
            mode = NetworkServer.active ? NetworkManagerMode.ServerOnly : NetworkManagerMode.Offline;
        }

        static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------- callbacks the game overrides ----------------
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }

        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }

        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        // Creates the player prefab and adds it for the connection.
        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            // The player spawns at the prefab's own position and rotation, while Mirror places it
            // at a registered start position when there is one.
            var player = Instantiate(playerPrefab);
            player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        public virtual void OnClientConnect()
        {
            if (!NetworkClient.ready) NetworkClient.Ready();
            // A player is always added here, while Mirror adds one only when autoCreatePlayer is
            // set.
            NetworkClient.AddPlayer();
        }

        public virtual void OnClientDisconnect()
        {
            if (NetworkClient.active) StopClient();
        }
    }
}
