using UnityEngine;

public enum LanguageIDs
{
    Spanish,
    English,
    /// <summary>
    /// Explicit 3 leaves value 2 unused; every later language numbers on from it, so inserting or
    /// reordering entries shifts stored language values.
    /// </summary>
    French = 3,
    Italian,
    Portuguese,
    Chinese,
    German,
    Swedish,
    Polish,
    Turkish,
    Russian,
    Indonesian,
    Dutch
}

/// <summary>
/// Stored profile entries follow this order; appending is the only change that keeps earlier
/// members' values.
/// </summary>
public enum ProfileData
{
    LastCompletedLevel,
    BestScoreLevel01,
    BestScoreLevel02,
    BestScoreLevel03,
    BestScoreLevel04,
    BestScoreLevel05,
    BestStarsLevel01,
    BestStarsLevel02,
    BestStarsLevel03,
    BestStarsLevel04,
    BestStarsLevel05,
    DifficultySelectedHard,
    MutedMusic,
    MutedSound,
    TotalHealedBruises,
    TotalHealedOrgans,
    ComingFromNextLevel,
    LastLevelPlayed,
    StarNoErrorsLevel01,
    StarNoErrorsLevel02,
    StarNoErrorsLevel03,
    StarNoErrorsLevel04,
    StarNoErrorsLevel05,
    StarTimeLevel01,
    StarTimeLevel02,
    StarTimeLevel03,
    StarTimeLevel04,
    StarTimeLevel05,
    Language,
}

public enum StitchTypeId
{
    StitchMed,
    StitchLarge
}

public enum ToolType
{
    ToolLaser = 0,
    ToolCottonBall = 1,
    ToolIce = 2,
    ToolScalpel = 3,
    ToolSuction = 4,
    ToolForceps = 5,
    ToolNeedle = 6,
    /// <summary>
    /// ToolMAX comes after the last tool, so it equals the tool count (7) and works as an exclusive
    /// bound.
    /// </summary>
    ToolMAX,
}

/// <summary>
/// Scene build indices of the levels and menus; LevelConfigManager casts Application.loadedLevel to
/// it.
/// </summary>
public enum GameplaySceneIDs
{
    Level01 = 1,
    Level02,
    Level03,
    Level04,
    Level05,
    MainMenu = 6,
    LevelSelection = 7
}

public enum Achievements
{
    CompleteLevels,
    GetStars1,
    GetStars2,
    HealBruises,
    HealOrgans
}

/// <summary>
/// Numbered from 0 without gaps, since EffectPoolManager casts indices to it.
/// </summary>
public enum EffectId
{
    WoundHealed,
    WoundHealFail,
    TutorialIndicator
}

/// <summary>
/// Rising with depth: BodyPartManager pushes a layer only when the next one is deeper.
/// </summary>
public enum BodyLayerTypeId
{
    OutBody,
    InsideBody,
    InsideOrgan
}

public enum UISceneIDs
{
    Intro,
    /// <summary>
    /// Explicit values pin MainMenu to 6 and LevelSelection to 7 regardless of the gaps before
    /// them.
    /// </summary>
    MainMenu = 6,
    LevelSelection = 7,
    None = 100
}

public enum WoundTypeId
{
    Bruise = 0,
    Fat = 1,
    Burn = 2,
    WoundHealed = 3,
    BandageHIVHands = 4,
    /// <summary>
    /// Values skip 6; casts from raw integers can produce undeclared values.
    /// </summary>
    WoundBloodVessel = 5,
    WoundSmallOpen = 7,
    WoundSmallOpenSwollen = 8,
    WoundSmallOpenSwollenInfected = 9,
    WoundSmallClosedSwollenInfected = 10,
    WoundMedOpen = 11,
    WoundMedOpenObject = 12,
    WoundMedOpenInfected = 13,
    WoundMedOpenInfectedObject = 14,
    WoundLargeOpen = 15,
    WoundScalpelPath = 16,
    WoundSmallSealed = 17,
    WoundMedSealed = 18,
    WoundLargeSealed = 19,
    WoundSmallClosed = 20,
    WoundMedClosed = 21,
    WoundLargeClosed = 22,
    WoundOrgan = 23,
    /// <summary>
    /// WoundTypeMAX is fixed at 30, above every declared wound, not one past the last.
    /// </summary>
    WoundTypeMAX = 30,
}
