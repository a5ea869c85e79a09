// Stand-in for Stan's Assets IOS Native's GK_AchievementTemplate (third-party plug-in).

/// <summary>
/// An achievement and the player's progress on it, in percent.
/// </summary>
public class GK_AchievementTemplate
{
    public string Id = string.Empty;

    public float Progress;
}
