/// <summary>
/// The game modes whose unlock PopModeOpen announces.
/// </summary>
public enum EModeOpenType
{
    None,
    SpecialMode,
    SpecialModeHard,
    CoopMode,
    CoopModeHard,
    PVPMode,
    ChampionMode,
}
