using UnityEngine;

/// <summary>
/// The signed-in player's details as the server's sign-in reply gives them, one asset reached
/// through Get(); LoginManager_New fills it and the game reads it.
/// </summary>
[CreateAssetMenu(fileName = "PlayerData", menuName = "Configs/PlayerData")]
public class PlayerData : ScriptableObject
{
    public string status;
    public string fullname;
    public string id;
    public string accesskey;
    public string accessto;
    public string avatar;
    public string buildings;
    public string date;
    public string lands;
    public string datediff;
    public string nft;
    public string tags;
    public string wallet;
    public string token_badge;
    public string use_def_avatar;
    public string eventstatus;
    public string nft_new;
    public string userclan;
    public string clanname;
    public string server;
    public string mtvt;
    public string gbex;
    public string jetpack;

    public static PlayerData Get()
    {
        return Resources.Load<PlayerData>("PlayerData");
    }
}
