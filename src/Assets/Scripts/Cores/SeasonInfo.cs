using System;

namespace Assets.Scripts.Cores
{
    /// <summary>
    /// The current PvP season: its number and when it ends.
    /// </summary>
    public class SeasonInfo
    {
        public int season_no;
        public DateTime endDate;

        public void SetData(WebProcessor.JSResult result, int index)
        {
            season_no = result.GetValue<int>("season_no", index);
            endDate = result.GetDateTime("end_date", index);
        }
    }
}
