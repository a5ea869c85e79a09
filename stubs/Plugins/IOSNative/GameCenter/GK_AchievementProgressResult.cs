// Stand-in for Stan's Assets IOS Native's GK_AchievementProgressResult (third-party plug-in).
using SA.Common.Models;

/// <summary>
/// The outcome of submitting progress on an achievement.
/// </summary>
public class GK_AchievementProgressResult : Result
{
}
