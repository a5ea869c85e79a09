/// <summary>
/// How far the season reset has come: None until the last hour and ten minutes of a season.
/// </summary>
public enum ESeasonResetStep
{
    None,
    Ten_Minutes_Left,
    InProgress,
    Completed,
}
