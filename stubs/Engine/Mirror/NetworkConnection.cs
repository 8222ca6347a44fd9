// Stand-in for Mirror's connections (package not available here): one local connection, no transport.
using System.Collections.Generic;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public readonly int connectionId;
        public NetworkIdentity identity { get; internal set; }
        public readonly HashSet<NetworkIdentity> owned = new HashSet<NetworkIdentity>();

        internal NetworkConnection(int connectionId) { this.connectionId = connectionId; }

        public virtual string address => "localhost";
        public abstract void Disconnect();
        public override string ToString() => $"connection({connectionId})";
    }

    // The server's side of a client's connection.
    public class NetworkConnectionToClient : NetworkConnection
    {
        public NetworkConnectionToClient(int networkConnectionId) : base(networkConnectionId) { }

        public override void Disconnect() => NetworkServer.DisconnectConnection(this);
    }

    // The client's side of its connection to the server.
    public class NetworkConnectionToServer : NetworkConnection
    {
        public NetworkConnectionToServer() : base(0) { }

        public override void Disconnect() => NetworkClient.Disconnect();
    }
}
