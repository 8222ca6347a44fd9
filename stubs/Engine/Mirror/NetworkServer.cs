// Stand-in for Mirror's NetworkServer (package not available here): the server role of the one process. Spawning
// gives an object a NetworkIdentity and a new netId and calls OnStartServer/OnStartClient as the role implies.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public static class NetworkServer
    {
        static uint nextNetId = 1;

        public static bool active { get; internal set; }
        public static Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        /// <summary>
        /// This dictionary also serves as NetworkClient.spawned, while Mirror keeps separate server
        /// and client dictionaries.
        /// </summary>
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        public static Action<NetworkConnectionToClient> OnConnectedEvent;
        public static Action<NetworkConnectionToClient> OnDisconnectedEvent;

        static NetworkServer()
        {
            Engine.Resetting += Reset;
            SceneManager.sceneLoaded += (scene, mode) => { if (active || NetworkClient.ready) SpawnSceneObjects(); };
            MirrorSyncVars.Touch();
        }

        static void Reset()
        {
            active = false;
            connections = new Dictionary<int, NetworkConnectionToClient>();
            spawned.Clear();
            nextNetId = 1;
            OnConnectedEvent = null; OnDisconnectedEvent = null;
        }

        public static void Listen(int maxConns)
        {
            // Listen ignores maxConns and opens no transport, while Mirror stores the limit and
            // starts the transport listening.
            active = true;
        }

        // Spawns the scene's network objects that are not spawned yet; false when the server is not active.
        public static bool SpawnObjects()
        {
            if (!active) return false;
            SpawnSceneObjects();
            return true;
        }

        internal static void SpawnSceneObjects()
        {
            var ids = Engine.FindObjects(typeof(NetworkIdentity), true).Cast<NetworkIdentity>()
                .Where(id => id.netId == 0 && !id.fromPrefab).ToList();
            foreach (var id in ids) Assign(id, null, true);
            foreach (var id in ids) StartCallbacks(id);
        }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            // Spawn works while the server is inactive and adds a missing NetworkIdentity, while
            // Mirror logs an error and spawns nothing in either case.
            if (obj == null) { Debug.LogError("NetworkServer.Spawn: the object is null"); return; }
            var id = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            if (id.netId != 0 && spawned.ContainsKey(id.netId)) { Debug.LogWarning($"{obj} with netId={id.netId} was already spawned."); return; }
            Assign(id, ownerConnection as NetworkConnectionToClient, false);
            StartCallbacks(id);
        }

        public static void Spawn(GameObject obj, GameObject ownerPlayer)
        {
            var owner = ownerPlayer != null ? ownerPlayer.GetComponent<NetworkIdentity>() : null;
            Spawn(obj, owner != null ? owner.connectionToClient : null);
        }

        static void Assign(NetworkIdentity id, NetworkConnectionToClient owner, bool scene)
        {
            id.m_NetId = nextNetId++;
            id.sceneObject = scene;
            if (!scene) id.fromPrefab = true;
            if (scene && id.sceneId == 0) id.sceneId = id.netId;
            spawned[id.netId] = id;
            if (owner != null)
            {
                id.connectionToClient = owner;
                owner.owned.Add(id);
                if (ReferenceEquals(owner, NetworkClient.peer))
                {
                    id.isOwned = true;
                    id.connectionToServer = NetworkClient.connection;
                }
            }
        }

        // Runs the start callbacks the current role implies, each once.
        internal static void StartCallbacks(NetworkIdentity id)
        {
            if (id == null) return;
            if (active && !id.serverStarted) { id.serverStarted = true; id.Each(b => b.OnStartServer()); }
            if (NetworkClient.active && NetworkClient.ready && !id.clientStarted)
            {
                id.clientStarted = true;
                if (id.isOwned) id.Each(b => b.OnStartAuthority());
                id.Each(b => b.OnStartClient());
            }
            if (id.clientStarted && id.isLocalPlayer && !id.localPlayerStarted)
            {
                id.localPlayerStarted = true;
                id.Each(b => b.OnStartLocalPlayer());
            }
        }

        internal static void StopClientCallbacks(NetworkIdentity id)
        {
            if (id.localPlayerStarted) { id.localPlayerStarted = false; id.Each(b => b.OnStopLocalPlayer()); }
            if (id.clientStarted)
            {
                id.clientStarted = false;
                if (id.isOwned) id.Each(b => b.OnStopAuthority());
                id.Each(b => b.OnStopClient());
            }
        }

        static void StopCallbacks(NetworkIdentity id)
        {
            StopClientCallbacks(id);
            if (id.serverStarted) { id.serverStarted = false; id.Each(b => b.OnStopServer()); }
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            var id = obj.GetComponent<NetworkIdentity>();
            if (id != null && id.netId != 0) Forget(id);
            UnityEngine.Object.Destroy(obj);
        }

        static void Forget(NetworkIdentity id)
        {
            StopCallbacks(id);
            spawned.Remove(id.netId);
            id.connectionToClient?.owned.Remove(id);
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            if (conn == null || player == null) { Debug.LogError("AddPlayerForConnection: connection or player is null"); return false; }
            // A missing NetworkIdentity is added here, while Mirror logs and returns false when
            // the player has none.
            var id = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
            if (conn.identity != null) { Debug.Log("AddPlayer: player object already exists"); return false; }
            conn.identity = id;
            id.connectionToClient = conn;
            conn.owned.Add(id);
            if (ReferenceEquals(conn, NetworkClient.peer))
            {
                id.isLocalPlayer = true;
                id.isOwned = true;
                id.connectionToServer = NetworkClient.connection;
                NetworkClient.localPlayer = id;
                if (NetworkClient.connection != null) NetworkClient.connection.identity = id;
            }
            if (id.netId == 0) Assign(id, conn, false);
            StartCallbacks(id);
            return true;
        }

        public static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            foreach (var id in conn.owned.ToList()) if (id != null && id.netId != 0) Destroy(id.gameObject);
            conn.owned.Clear();
            if (conn.identity != null) Destroy(conn.identity.gameObject);
            conn.identity = null;
        }

        internal static void AddConnection(NetworkConnectionToClient conn)
        {
            connections[conn.connectionId] = conn;
            OnConnectedEvent?.Invoke(conn);
        }

        // The server's side of a disconnect: the manager's OnServerDisconnect, or the player is destroyed.
        internal static void RemoveConnection(NetworkConnectionToClient conn)
        {
            if (!connections.Remove(conn.connectionId)) return;
            if (OnDisconnectedEvent != null) OnDisconnectedEvent(conn);
            else DestroyPlayerForConnection(conn);
        }

        internal static void DisconnectConnection(NetworkConnectionToClient conn)
        {
            if (ReferenceEquals(conn, NetworkClient.peer)) NetworkClient.Disconnect();
            else RemoveConnection(conn);
        }

        public static void DisconnectAll()
        {
            foreach (var conn in connections.Values.ToList()) DisconnectConnection(conn);
        }

        public static void Shutdown()
        {
            if (!active) return;
            DisconnectAll();
            foreach (var id in spawned.Values.ToList())
            {
                if (id == null) continue;
                StopCallbacks(id);
                if (id.sceneObject) id.ResetState();
                else UnityEngine.Object.Destroy(id.gameObject);
            }
            spawned.Clear();
            connections.Clear();
            active = false;
            nextNetId = 1;
        }

        internal static void PruneSpawned()
        {
            foreach (var pair in spawned.Where(p => p.Value == null).ToList()) spawned.Remove(pair.Key);
        }
    }
}
