/*
 * Helpers for mission-related UI and platform calls: a test of tutorial move codes, a lookup of
 * the local player's team result, and forwarding of achievement and leaderboard updates to
 * PluginManager with their results ignored.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;
using Assets.Scripts.Utility;
using Assets.Scripts.SF;
using Assets.Scripts.User;

public partial class MissionManager : MonoBehaviour
{
    /// <summary>
    /// True only for the nine listed tutorial codes; moveindex is cast to HallTutorialQuestCode, so
    /// any other value gives false.
    /// </summary>
    public bool CheckMoveLocation(int moveindex)
    {
        switch ((HallTutorialQuestCode)moveindex)
        {
            case HallTutorialQuestCode.Shop:
            case HallTutorialQuestCode.Shop2:
            case HallTutorialQuestCode.상점슬라임:
            case HallTutorialQuestCode.상점배너:
            case HallTutorialQuestCode.CharacterManagement:
            case HallTutorialQuestCode.Workshop:
            case HallTutorialQuestCode.CircleFriend:
            case HallTutorialQuestCode.Mess:
            case HallTutorialQuestCode.Stage:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the current game's team entry whose iTeamID matches the local player's TeamID, or
    /// null when none matches.
    /// </summary>
    public TeamInfo Getkillresult()
    {
        int myTeamId = Core.Singleton.Get<GameRegistry>().MyPlayer.TeamID;
        TeamInfo info = null;

        for (int i = 0; i < GameEngine.instance.currentGameinfo.teamInfos.Length; i++)
        {
            TeamInfo teamInfo = GameEngine.instance.currentGameinfo.teamInfos[i];
            if (teamInfo.iTeamID == myTeamId)
            {
                info = teamInfo;
                break;
            }
        }
        return info;
    } 

    /// <summary>
    /// Sends the same count for every listed achievement; an empty list sends nothing.
    /// </summary>
    public void StartAchive(Type_Update_Google_Achievement type, int cnt, params Type_Google_Achievement[] ments)
    {
        if (ments.Length <= 0)
            return;

        for (int i = 0; i < ments.Length; i++)
            Core.Presenter.Get<PluginManager>().Google_UpdateAchievement
                (type, ments[i],
                    cnt, delegate(bool bSuccess) { });
    }
    /// <summary>
    /// Submits the user's stored counter plus one for the three listed boards; other board types
    /// send nothing.
    /// </summary>
    public void StartLeader(Type_Google_LeaderBoard type)
    {
        User user = Core.Singleton.Get<GameRegistry>().User;

        switch (type)
        {
            case Type_Google_LeaderBoard.PlayCountStoryMode: //스토리 모드 플레이 횟수
                Core.Presenter.Get<PluginManager>().Google_UpdateLeaderboard(type, (int)user.pve_count+1, delegate(bool bSuccess) { });
                break;
            case Type_Google_LeaderBoard.WinCountPVP: //PvP 모드 승리 획수
                Core.Presenter.Get<PluginManager>().Google_UpdateLeaderboard(type, (int)user.pvp_win+1, delegate(bool bSuccess) { });
                break;
            case Type_Google_LeaderBoard.PlayCountCOOP: //협동 모드 플레이 횟수
                Core.Presenter.Get<PluginManager>().Google_UpdateLeaderboard(type, (int)user.coop_count+1, delegate(bool bSuccess) { });
                break;
            default:
                break;
        }
    }
}
