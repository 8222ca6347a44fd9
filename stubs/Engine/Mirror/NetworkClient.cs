// Stand-in for Mirror's NetworkClient (package not available here): the client role of the one process, with one
// local connection to the (simulated) server side; no transport.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public enum ConnectState { None, Connecting, Connected, Disconnecting, Disconnected }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }
        public static ConnectState connectState { get; internal set; }
        public static bool ready { get; internal set; }
        public static NetworkConnection connection { get; internal set; }
        public static NetworkIdentity localPlayer { get; internal set; }
        public static string serverIp { get; internal set; } = "";
        public static Dictionary<uint, NetworkIdentity> spawned => NetworkServer.spawned;

        public static Action OnConnectedEvent;
        public static Action OnDisconnectedEvent;

        // The server's side of the local connection.
        internal static NetworkConnectionToClient peer;

        static NetworkClient()
        {
            Engine.Resetting += Reset;
            MirrorSyncVars.Touch();
        }

        static void Reset()
        {
            active = false; connectState = ConnectState.None; ready = false;
            connection = null; localPlayer = null; peer = null; serverIp = "";
            OnConnectedEvent = null; OnDisconnectedEvent = null;
        }

        // Connects at once: the server side accepts the one local connection (OnServerConnect), then OnClientConnect.
        public static void Connect(string address)
        {
            if (active) { Debug.LogWarning("NetworkClient is already connected."); return; }
            active = true;
            serverIp = address ?? "";
            connectState = ConnectState.Connected;
            connection = new NetworkConnectionToServer();
            peer = new NetworkConnectionToClient(NetworkServer.active ? 0 : 1);
            NetworkServer.AddConnection(peer);
            if (!active) return;
            OnConnectedEvent?.Invoke();
        }

        // Marks the client ready: the scene's network objects are spawned for it (OnStartClient).
        public static bool Ready()
        {
            if (ready) { Debug.LogError("NetworkClient is already ready. It shouldn't be called twice."); return false; }
            if (connection == null) { Debug.LogError("Ready() called with invalid connection object: conn=null"); return false; }
            ready = true;
            NetworkServer.SpawnSceneObjects();
            foreach (var id in spawned.Values.ToList()) NetworkServer.StartCallbacks(id);
            return true;
        }

        // Asks the server side for a player: the manager's OnServerAddPlayer runs for the local connection.
        public static bool AddPlayer()
        {
            if (connection == null) { Debug.LogError("AddPlayer requires a valid NetworkClient.connection."); return false; }
            if (!ready) { Debug.LogError("AddPlayer requires a ready NetworkClient."); return false; }
            if (connection.identity != null) { Debug.LogError("NetworkClient.AddPlayer: a PlayerController was already added. Did you call AddPlayer twice?"); return false; }
            var manager = NetworkManager.singleton;
            if (manager != null) manager.OnServerAddPlayer(peer);
            else Debug.LogError("NetworkClient.AddPlayer: no NetworkManager to create the player.");
            return true;
        }

        public static void Disconnect()
        {
            if (!active) return;
            var serverSide = peer;
            foreach (var id in spawned.Values.ToList()) if (id != null) NetworkServer.StopClientCallbacks(id);
            active = false;
            ready = false;
            connectState = ConnectState.Disconnected;
            connection = null;
            localPlayer = null;
            peer = null;
            if (serverSide != null) NetworkServer.RemoveConnection(serverSide);
            if (!NetworkServer.active)
            {
                // a client alone forgets what the server had spawned for it
                foreach (var id in spawned.Values.ToList())
                {
                    if (id == null) continue;
                    if (id.sceneObject) id.ResetState();
                    else UnityEngine.Object.Destroy(id.gameObject);
                }
                spawned.Clear();
            }
            OnDisconnectedEvent?.Invoke();
        }

        public static void Shutdown() => Disconnect();
    }
}
