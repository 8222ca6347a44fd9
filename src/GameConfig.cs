using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>One jetpack model: its prefab name under Resources, the menu name, the fitting offsets on the spine and its flight values.</summary>
[Serializable]
public class JetpackConfigs
{
    public string name;
    public string showName;
    public Vector3 customPos;
    public Vector3 customRot;
    public Vector3 customScale = Vector3.one;
    public float flyTime;
    public float height;
    public float acceleration;
    public float coolDownTime;
}

[Serializable]
public class MusicDetails
{
    public string musicName;
}

/// <summary>A music category of the land builder; its clips are Resources "HomeBuilder/Music/&lt;categoryName&gt;/&lt;index&gt;".</summary>
[Serializable]
public class MusicBuilderConfig
{
    public string categoryName;
    public List<MusicDetails> musicDetails = new List<MusicDetails>();
}

[Serializable]
public class SoundsDetails
{
    public string soundName;
}

/// <summary>A sound category of the land builder; its clips are Resources "HomeBuilder/Sounds/&lt;categoryName&gt;/&lt;index + 1&gt;".</summary>
[Serializable]
public class SoundsBuilderConfig
{
    public string categoryName;
    public List<SoundsDetails> soundsDetails = new List<SoundsDetails>();
}

[Serializable]
public class VfxDetails
{
    public string vfxName;
}

/// <summary>A particle-effect category of the land builder; each effect is Resources "HomeBuilder/Vfx/&lt;categoryName&gt;/&lt;vfxName&gt;".</summary>
[Serializable]
public class VfxHomeBuilderConfig
{
    public string categoryName;
    public List<VfxDetails> VfxDetails = new List<VfxDetails>();
}

[Serializable]
public class TemplateDetails
{
    public string templateName;
}

[Serializable]
public class TemplateBuilderConfig
{
    public string categoryName;
    public List<TemplateDetails> templateDetails = new List<TemplateDetails>();
}

[Serializable]
public class NpcRigAnimationConfig
{
    public string animationName;
    public AnimationClip animationClip;
}

[Serializable]
public class NpcAnimationHomeBuilderConfig
{
    public string categoryName;
    public List<NpcRigAnimationConfig> animations = new List<NpcRigAnimationConfig>();
}

/// <summary>
/// The game's settings asset, reached through Get(): the server addresses, the build's role and
/// platform, versions, frame limits and the land builder's content lists.
/// </summary>
[CreateAssetMenu(fileName = "GameConfig", menuName = "Configs/GameConfig")]
public class GameConfig : ScriptableObject
{
    public string endPointBaseURL;
    public string panelBaseURL;
    public string assetBaseURL;
    public string ServerVersion;
    public string UserVersion;
    public string ServerIp;
    public string landCodeFromDeeplink;

    public BuildGameType buildGameType = BuildGameType.Client;
    public BuildPlatform CurrentPlatform = BuildPlatform.Standalone;
    public bool voiceChat = true;

    public bool WindowMode;
    public bool ShowIntro;
    public bool TestTutorial;
    public bool CustomFunctions;
    public bool DebugConsoleOnServer;
    public bool autoActivateCheatCodes;
    public bool onlineServerTest;
    public bool dontLoadOtherBuildings;

    public int maxFpsMobile = 30;
    public int maxFpsStandalone = 60;
    public float maxFarDistance = 1000f;
    public float accelerationJetPackController = 1f;
    public Vector3 initialSpawnTestPoint;

    public List<JetpackConfigs> jetpackConfigsList = new List<JetpackConfigs>();
    public List<TMP_FontAsset> templatesFonts = new List<TMP_FontAsset>();
    public List<MusicBuilderConfig> musicBuilderConfigs = new List<MusicBuilderConfig>();
    public List<SoundsBuilderConfig> soundsBuilder = new List<SoundsBuilderConfig>();
    public List<VfxHomeBuilderConfig> vfxHomeBuilder = new List<VfxHomeBuilderConfig>();
    public List<TemplateBuilderConfig> templateBuilderConfigs = new List<TemplateBuilderConfig>();
    public List<NpcAnimationHomeBuilderConfig> npcAnimationHomeBuilderConfigs = new List<NpcAnimationHomeBuilderConfig>();

    public static GameConfig Get()
    {
        return Resources.Load<GameConfig>("GameConfig");
    }

    public bool IsServer()
    {
        return buildGameType == BuildGameType.Server;
    }

    public bool IsMobilePlatform()
    {
        return CurrentPlatform == BuildPlatform.Mobile;
    }

    public bool VoiceIsActive()
    {
        return voiceChat;
    }

    public string GetServerIp()
    {
        return ServerIp;
    }

    /// <summary>
    /// Takes the jetpacks' flight values the sign-in sent (PlayerData.jetpack: one entry per jetpack,
    /// '|' between entries, "flyTime,height,acceleration,coolDownTime" in each); jetpacks with no
    /// entry keep the asset's values.
    /// </summary>
    public static void SetJetPackData()
    {
        string data = PlayerData.Get().jetpack;
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        List<JetpackConfigs> configs = Get().jetpackConfigsList;
        string[] entries = data.Split('|');
        for (int i = 0; i < entries.Length && i < configs.Count; i++)
        {
            string[] values = entries[i].Split(',');
            if (values.Length < 4)
            {
                continue;
            }

            configs[i].flyTime = float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
            configs[i].height = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
            configs[i].acceleration = float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture);
            configs[i].coolDownTime = float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public AnimationClip ReturnIdleAnimation(int category, int index)
    {
        return npcAnimationHomeBuilderConfigs[category].animations[index].animationClip;
    }

    public List<NpcRigAnimationConfig> ReturnNpcRigAnimationsByCategory(int category)
    {
        return npcAnimationHomeBuilderConfigs[category].animations;
    }

    public string ReturnTemplateNameByValues(int category, int selection)
    {
        return templateBuilderConfigs[category].templateDetails[selection].templateName;
    }

    /// <summary>The particle effect of that category and name from Resources, or null when there is none.</summary>
    public GameObject LoadParticleObject(string category, string item)
    {
        return Resources.Load<GameObject>("HomeBuilder/Vfx/" + category + "/" + item);
    }
}
