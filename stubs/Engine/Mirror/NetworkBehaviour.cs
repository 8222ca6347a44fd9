// Stand-in for Mirror's NetworkBehaviour (package not available here): role flags follow the one process's role
// (server, client, host); the network callbacks are called by the NetworkServer/NetworkClient stand-ins.
using System;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] NetworkIdentity identityCache;
        [NonSerialized] internal object[] syncVarsSeen;

        protected NetworkBehaviour() => MirrorSyncVars.Register(this);

        public NetworkIdentity netIdentity
        {
            get
            {
                if (identityCache is null || identityCache.destroyed)
                {
                    if (gameObject == null) return null;
                    identityCache = GetComponent<NetworkIdentity>() ?? GetComponentInParent<NetworkIdentity>(true);
                }
                return identityCache;
            }
        }

        /// <summary>
        /// Both flags follow the process's role, so they hold for any behaviour, spawned or not; in
        /// Mirror they come from the identity and hold only once that object is spawned on that
        /// side.
        /// </summary>
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public bool isOwned => netIdentity != null && netIdentity.isOwned;
        [Obsolete("use isOwned")] public bool hasAuthority => isOwned;
        public uint netId => netIdentity != null ? netIdentity.netId : 0;
        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;
        public NetworkConnection connectionToServer => netIdentity != null ? netIdentity.connectionToServer : null;

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStopLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }
    }
}
