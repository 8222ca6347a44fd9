// Stand-in for Mirror's NetworkManager (package not available here): start calls set the role of the one process
// (server, client, host); starting a client connects one local connection and the server
// side creates the player prefab for it (OnServerAddPlayer). No transport, no scene switching.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }
    public enum PlayerSpawnMethod { Random, RoundRobin }

    [DisallowMultipleComponent]
    public class NetworkManager : MonoBehaviour
    {
        public bool dontDestroyOnLoad = true;
        public string networkAddress = "localhost";
        public GameObject playerPrefab;
        public PlayerSpawnMethod playerSpawnMethod;

        static NetworkManager singletonRef;
        // Set in Awake; when that was hidden by a subclass, the live manager is found on first use.
        public static NetworkManager singleton
        {
            get
            {
                if (singletonRef == null) singletonRef = FindObjectOfType<NetworkManager>();
                return singletonRef;
            }
            internal set => singletonRef = value;
        }
        public static List<Transform> startPositions = new List<Transform>();
        public static int startPositionIndex;

        [NonSerialized] NetworkManagerMode m_Mode;
        public NetworkManagerMode mode { get => m_Mode; private set => m_Mode = value; }

        static NetworkManager()
        {
            Engine.Resetting += () => { singleton = null; startPositions.Clear(); startPositionIndex = 0; };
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
            if (dontDestroyOnLoad)
            {
                if (singletonRef != null)
                {
                    Debug.LogWarning("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will be destroyed.");
                    Destroy(gameObject);
                    return false;
                }
                singleton = this;
                transform.SetParent(null);
                DontDestroyOnLoad(gameObject);
            }
            else singleton = this;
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

        // ---------------- player creation ----------------
        public static void RegisterStartPosition(Transform start) { if (!startPositions.Contains(start)) startPositions.Add(start); }
        public static void UnRegisterStartPosition(Transform start) => startPositions.Remove(start);

        public Transform GetStartPosition()
        {
            startPositions.RemoveAll(t => t == null);
            if (startPositions.Count == 0) return null;
            if (playerSpawnMethod == PlayerSpawnMethod.Random) return startPositions[UnityEngine.Random.Range(0, startPositions.Count)];
            var t = startPositions[startPositionIndex % startPositions.Count];
            startPositionIndex = (startPositionIndex + 1) % startPositions.Count;
            return t;
        }

        // ---------------- callbacks the game overrides ----------------
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }

        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }

        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        // Creates the player prefab (at a start position if there is one) and adds it for the connection.
        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            var start = GetStartPosition();
            var player = start != null
                ? Instantiate(playerPrefab, start.position, start.rotation)
                : Instantiate(playerPrefab);
            player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        public virtual void OnClientConnect()
        {
            if (!NetworkClient.ready) NetworkClient.Ready();
            NetworkClient.AddPlayer();
        }

        public virtual void OnClientDisconnect()
        {
            if (NetworkClient.active) StopClient();
        }
    }
}
