/*
 * Gathers shared game enums for player status, camera profiles, weapons, recoil, vibration, hit
 * patterns, post effects and platform achievements, plus a serializable money display struct.
 * Several enums end with a Count, End or Max member that equals the number of entries before it.
 */
using System;
using UnityEngine;

public enum ePlayerStatus
{
    /// <summary>
    /// Starts at 1, so a zero-initialized ePlayerStatus matches no named member.
    /// </summary>
    Mine   = 1,
    Opponent = 2,
    AI = 3,
};

public enum eCamProfileType
{
    Default,
    ThirdFloatingAim,
    Spectating,
    Count,
};

public enum WeaponEnumType
{
    AR,
    AS,
    AK,
    AM,
    AG,
    /// <summary>
    /// ALL (5) and NONE (6) follow the five weapon types.
    /// </summary>
    ALL,
    NONE,
};

public enum WeaponCountType
{
    Gacha,
    Mail,
    GameResult,
};

public enum RecoilType
{
    Up,
    Side,
    Back,
    Spread,
    Count,
};

public enum VibrationType
{
    AssultGun,
    HeavyGun,
    SnipeGun,
    Rocket,
    Explosion,
    WalkShake,
    End,
};

public enum ProjectileHitGroupType
{
    OnePoint,
    SpreadSideLine,
    SpreadFrontLine,
};

public enum RadiationHitGroupType
{
    OnePoint,
    FollowingTarget,
    SpreadSideLineOnce,
    SpreadSideLineRepeat,
    SpreadFrontLine,
};

public enum RESPONSE_Tendency
{
    defence,
    normal,
    attack,
};

public enum PostEffectType
{
    FxPro,
    AmplifyColor,
    Both,
};

public enum UniWebViewOrientation
{
    Portrait,
    LandScape,
};

public enum Type_Google_Achievement
{
    StoryModeClearCount_30,
    StoryModeClearCount_50,
    StoryModeClearCount_100,
    ClearAct_1_8,
    ClearAct_2_8,
    ClearAct_3_8,
    ClearAct_4_8,
    ClearAct_5_8,
    CharacterLevel_10,
    CharacterLevel_20,
    CharacterLevel_30,
    WinPVP_10,
    WinPVP_20,
    WinPVP_30,
    CollectGunCount_10,
    CollectGunCount_20,
    CollectGunCount_30,
    MercenaryLevel_10,
    MercenaryLevel_20,
    MercenaryLevel_30,
    /// <summary>
    /// Max equals 20, the number of achievement entries above it.
    /// </summary>
    Max,
};

public enum Type_Google_LeaderBoard
{
    PlayCountStoryMode,
    WinCountPVP,
    PlayCountCOOP,
    Max,
};

public enum Type_Update_Google_Achievement
{
    Progress,
    NoProgress,
};

/// <summary>
/// Serializable so Unity can save the image name and color and show them in the Inspector.
/// </summary>
[Serializable]
public struct UI_MoneyForm
{
    public string strImageName;
    public Color color;
}
