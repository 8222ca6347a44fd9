using Mirror;
using UnityEngine;

/// <summary>
/// The game's network manager: connects to the game server the sign-in chose (GameConfig.ServerIp) and
/// spawns the player prefab for each connection, as Mirror's NetworkManager does.
/// </summary>
public class MNetworkManager : NetworkManager
{
    /// <summary>Points the client at the server address from the game's settings.</summary>
    public void SetServerIp()
    {
        networkAddress = GameConfig.Get().GetServerIp();
    }
}
