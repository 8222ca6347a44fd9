// Stand-in for Mirror's NetworkIdentity (package not available here): the object's network id, owner and role flags.
using System;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        // Set for prefab assets (and so their clones) and objects spawned on request: never taken for scene objects.
        [HideInInspector] [SerializeField] internal bool fromPrefab = Engine.BuildingAsset;

        [NonSerialized] internal uint m_NetId;
        [NonSerialized] internal bool sceneObject;
        [NonSerialized] internal bool serverStarted;
        [NonSerialized] internal bool clientStarted;
        [NonSerialized] internal bool localPlayerStarted;
        [NonSerialized] internal bool m_IsLocalPlayer;
        [NonSerialized] internal bool m_IsOwned;
        [NonSerialized] internal NetworkConnectionToClient m_ConnectionToClient;
        [NonSerialized] internal NetworkConnection m_ConnectionToServer;
        [NonSerialized] internal ulong m_SceneId;

        public uint netId => m_NetId;
        /// <summary>
        /// Always 0 in this stub, while Mirror gives each registered prefab a nonzero id derived
        /// from its asset.
        /// </summary>
        public uint assetId => 0;
        public ulong sceneId { get => m_SceneId; internal set => m_SceneId = value; }
        /// <summary>
        /// Role flags follow the process here, while Mirror sets them per identity when it is
        /// spawned on the server or client side.
        /// </summary>
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        public bool isLocalPlayer { get => m_IsLocalPlayer; internal set => m_IsLocalPlayer = value; }
        public bool isOwned { get => m_IsOwned; internal set => m_IsOwned = value; }
        [Obsolete("use isOwned")] public bool hasAuthority => isOwned;
        public NetworkConnectionToClient connectionToClient { get => m_ConnectionToClient; internal set => m_ConnectionToClient = value; }
        public NetworkConnection connectionToServer { get => m_ConnectionToServer; internal set => m_ConnectionToServer = value; }
        public NetworkBehaviour[] NetworkBehaviours =>
            GetComponentsInChildren<NetworkBehaviour>(true).Where(b => b.netIdentity == this).ToArray();

        void OnDestroy()
        {
            if (m_NetId != 0 && NetworkServer.spawned.TryGetValue(m_NetId, out var id) && ReferenceEquals(id, this))
                NetworkServer.spawned.Remove(m_NetId);
            if (ReferenceEquals(NetworkClient.localPlayer, this)) NetworkClient.localPlayer = null;
            if (connectionToClient != null && ReferenceEquals(connectionToClient.identity, this)) connectionToClient.identity = null;
        }

        internal void ResetState()
        {
            m_NetId = 0;
            serverStarted = clientStarted = localPlayerStarted = false;
            isLocalPlayer = isOwned = false;
            connectionToClient = null;
            connectionToServer = null;
        }

        internal void Each(Action<NetworkBehaviour> call)
        {
            foreach (var b in NetworkBehaviours)
            {
                try { call(b); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
