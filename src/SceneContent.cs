using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>One of the player's lands: its name, land id and token id.</summary>
[Serializable]
public class MyLandData
{
    public string name;
    public string landId;
    public string tokenId;
}

/// <summary>One collectible the player holds: its name, the amount held and its token id.</summary>
[Serializable]
public class Nft_new
{
    public string AssetName;
    public string Supply;
    public string TokenId;
}

/// <summary>
/// The session's state for the signed-in player, one asset reached through Get(): access points and
/// roles from the sign-in, the player's lands and collectibles, and the perk levels the server's
/// cosmetics string sets.
/// </summary>
[CreateAssetMenu(fileName = "SceneContent", menuName = "Configs/SceneContent")]
public class SceneContent : ScriptableObject
{
    public string playerDetails;
    public List<string> accessPoints = new List<string>();
    public bool isEngineer;
    public bool DevTeam;
    public bool Security;
    public int nftStatus;
    public uint MyNetId;
    public List<MyLandData> MyLandsData = new List<MyLandData>();
    public List<Nft_new> allNfts = new List<Nft_new>();

    public int RunningLevel;
    public int JumpingLevel;
    public int CatWalkLevel;
    public int HappyWalkLevel;
    public int BreakDanceLevel;
    public int GangamStyleLevel;
    public int MacaranaDanceLevel;
    public int SkateLevel;
    public int RevolverWeaponLevel;
    public int UziWeaponLevel;
    public int ShotgunWeaponLevel;
    public int M4WeaponLevel;
    public int jetpack0Level;
    public int jetpack1Level;
    public int jetpack2Level;
    public int jetpack3Level;
    public int jetpack4Level;
    public int jetpack5Level;
    public int jetpack6Level;

    public static SceneContent Get()
    {
        return Resources.Load<SceneContent>("SceneContent");
    }

    /// <summary>
    /// Starts a session: perk levels back to 0 until the server's cosmetics arrive, and the access
    /// points, roles and collectibles taken from the signed-in player's details.
    /// </summary>
    public void ResetPlayerParameters()
    {
        RunningLevel = JumpingLevel = CatWalkLevel = HappyWalkLevel = BreakDanceLevel = 0;
        GangamStyleLevel = MacaranaDanceLevel = SkateLevel = 0;
        RevolverWeaponLevel = UziWeaponLevel = ShotgunWeaponLevel = M4WeaponLevel = 0;
        jetpack0Level = jetpack1Level = jetpack2Level = jetpack3Level = jetpack4Level = jetpack5Level = jetpack6Level = 0;
        isEngineer = false;
        nftStatus = 0;

        PlayerData playerData = PlayerData.Get();
        accessPoints = new List<string>((playerData.accessto ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
        string tags = "," + (playerData.tags ?? "") + ",";
        DevTeam = tags.Contains(",devteam,");
        Security = tags.Contains(",security,");
        allNfts = string.IsNullOrEmpty(playerData.nft_new)
            ? new List<Nft_new>()
            : JsonConvert.DeserializeObject<List<Nft_new>>(playerData.nft_new) ?? new List<Nft_new>();
    }

    public Nft_new ReturnNftByTokenId(string tokenId)
    {
        return allNfts.Find(x => x.TokenId == tokenId);
    }

    public string ConvertNftNameToNftId(string nftName)
    {
        return allNfts.Find(x => x.AssetName == nftName)?.TokenId;
    }

    public string ConvertNftIdToNftName(string nftId)
    {
        return ReturnNftByTokenId(nftId)?.AssetName;
    }
}
