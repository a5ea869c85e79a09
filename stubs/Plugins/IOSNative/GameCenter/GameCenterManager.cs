// Stand-in for Stan's Assets IOS Native's GameCenterManager (third-party plug-in).
using System;
using System.Collections.Generic;
using SA.Common.Models;

/// <summary>
/// Game Center on a device without it: sign-in fails, no player, no achievements, and the
/// Game Center screens do not open.
/// </summary>
public static class GameCenterManager
{
    private const int NotSupportedCode = 15;
    private const string NotSupportedMessage = "Game Center is not available on this device.";

    private static readonly List<GK_AchievementTemplate> _achievements = new List<GK_AchievementTemplate>();

    public static event Action<Result> OnAuthFinished = delegate { };

    public static event Action<Result> OnAchievementsLoaded = delegate { };

    public static event Action<GK_AchievementProgressResult> OnAchievementsProgress = delegate { };

    public static event Action<Result> OnAchievementsReset = delegate { };

    public static bool IsPlayerAuthenticated
    {
        get { return false; }
    }

    public static GK_Player Player
    {
        get { return null; }
    }

    public static List<GK_AchievementTemplate> Achievements
    {
        get { return _achievements; }
    }

    /// <summary>
    /// Raises OnAuthFinished with the failed Result at once, inside this call. Handlers must
    /// therefore be subscribed before Init runs, whereas the plug-in reports sign-in later, when
    /// Game Center answers.
    /// </summary>
    public static void Init()
    {
        OnAuthFinished(new Result(new Error(NotSupportedCode, NotSupportedMessage)));
    }

    public static float GetAchievementProgress(string id)
    {
        foreach (GK_AchievementTemplate achievement in _achievements)
        {
            if (achievement.Id == id)
            {
                return achievement.Progress;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Does nothing and never raises OnAchievementsProgress. The achievements list stays empty, so
    /// GetAchievementProgress returns 0 for every id.
    /// </summary>
    public static void SubmitAchievement(float percent, string achievementId)
    {
    }

    public static void ResetAchievements()
    {
        OnAchievementsReset(new Result(new Error(NotSupportedCode, NotSupportedMessage)));
    }

    public static void ShowAchievements()
    {
    }

    public static void ShowLeaderboards()
    {
    }

    public static void ShowLeaderboard(string leaderboardId)
    {
    }
}
