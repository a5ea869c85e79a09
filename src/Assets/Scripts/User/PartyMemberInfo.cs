/*
 * Plain per-member record for a party list. Its string fields start empty rather than null, and
 * IsReady treats any non-zero isReady byte as ready.
 */
namespace Assets.Scripts.User
{
    public class PartyMemberInfo
    {
        public string nickname = string.Empty;
        public long usn;
        public uint exp;
        public int level;
        public uint elo_point;
        public uint elo_ranking;
        public byte gunLevel;
        public byte vip_Level;
        public byte isReady;
        public string charItemCode = string.Empty;
        public string gunItemCode = string.Empty;
        public string clanName = string.Empty;
        public string clanMark = string.Empty;
        public uint os;

        public bool IsReady()
        {
            return (this.isReady != 0);
        }
    }
}
