using System.Collections.Generic;

/// <summary>
/// Shows a player's PvP record. PvP_MyInfo holds the local player's, PvP_UserInfo the viewed
/// player's; the web replies fill them.
/// </summary>
public class PopPvPUserInfo : PopUpPage
{
    public class PvPInfo
    {
        public int EloRankingPVP;

        // The PvP info reply per game type, copied because the web processor reuses its result.
        public Dictionary<int, WebProcessor.JSResult> pvpInfo = new Dictionary<int, WebProcessor.JSResult>();

        public void SetTopleagueRankingData(WebProcessor.JSResult result)
        {
            EloRankingPVP = result.ContainsKey("elo_ranking") ? result.GetValue<int>("elo_ranking") : 0;
        }

        public void SetPvPInfoData(WebProcessor.JSResult result, int gameTypeIndex)
        {
            WebProcessor.JSResult copy = new WebProcessor.JSResult(result.GetIndexLength());
            Dictionary<string, string>[] rows;
            result.GetRaw(out rows);
            for (int i = 0; i < rows.Length; ++i)
            {
                foreach (KeyValuePair<string, string> pair in rows[i])
                {
                    copy.Add(pair.Key, pair.Value, i);
                }
            }
            pvpInfo[gameTypeIndex] = copy;
        }
    }

    public static PvPInfo PvP_MyInfo = new PvPInfo();
    public static PvPInfo PvP_UserInfo = new PvPInfo();
}
