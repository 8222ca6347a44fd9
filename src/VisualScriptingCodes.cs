/*
 * Shared game enums in the global namespace: control types, skating modes, NFT kinds, bone names,
 * build platform and game type, network mode, and camera post-process types.
 */
using UnityEngine;

public enum ControlType
{
    Walking,
    Skate,
    JetPack,
    Hourse,
    Motor,
    Helicopter,
    Airplane,
    /// <summary>
    /// None sits between Airplane and Weapon, so its value is 7, not 0.
    /// </summary>
    None,
    Weapon
}

public enum SkatingMode
{
    idle,
    Walk,
    LowSkate,
    NormalSkate,
    FastSkate
}

public enum NftType
{
    Running,
    Jumping,
    CatWalk,
    HappyWalk,
    BreakDance,
    GangamStyle,
    MacarenaDance,
    Skate,
    RevolverWeapon,
    UziWeapon,
    ShotgunWeapon,
    M4Weapon,
    Land,
    /// <summary>
    /// Jetpack0 through Jetpack6 take the values 13 to 19.
    /// </summary>
    Jetpack0,
    Jetpack1,
    Jetpack2,
    Jetpack3,
    Jetpack4,
    Jetpack5,
    Jetpack6
}

public enum BoneType
{
    Spine,
    Neck,
    LeftShoulder,
    LeftArm,
    LeftForArm,
    LeftHand,
    RighShoulder,
    RightArm,
    RightForarm,
    RightHand,
    LeftUpLeg,
    LeftKnee,
    LeftFoot,
    RightUpLeg,
    RightKnee,
    RightFoot,
}

public enum BuildPlatform
{
    Standalone,
    Mobile
}

public enum BuildGameType
{
    Client,
    Server
}

public enum NetworkMode
{
    Offline,
    Online
}

public enum CameraPostProcessType
{
    Normal,
    GraveYard,
    DragonEvent,
    Zombies

}
