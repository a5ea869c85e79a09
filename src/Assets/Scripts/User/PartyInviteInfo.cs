/*
 * Keeps the details of one party invitation: who sent it to whom, the party and its room master,
 * mode and level settings, and the party's member list. The constructor calls Init, which resets
 * every value so one instance can be reused for the next invitation. The room-master checks and
 * SetRoomMaster compare with, or write, the signed-in user's USN taken from the GameRegistry.
 */
namespace Assets.Scripts.User
{
    using Assets.Scripts.Cores;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class PartyInviteInfo
    {
        /// <summary>
        /// Init clears this list in place rather than replacing it, so references held elsewhere
        /// stay valid.
        /// </summary>
        public List<PartyMemberInfo> partyMemberList = new List<PartyMemberInfo>();

        public PartyInviteInfo()
        {
            this.Init();
        }

        public void Init()
        {
            this.from_usn = 0L;
            this.from_nickname = string.Empty;
            this.to_usn = 0L;
            this.PartyID = 0;
            this.RoomMasterUSN = 0L;
            this.maxUserCount = 0;
            this.gameModeIndex = 0;
            this.GameLevel = 0;
            this.modeInfoIndex = 0;
            this.partyMemberList.Clear();
            this.bInParty_onServer = false;
        }

        /// <summary>
        /// RoomMasterUSN is 0 after Init or after SetRoomMaster(false), so passing 0 also returns
        /// true in that state.
        /// </summary>
        public bool IsRoomMaster(long usn)
        {
            return (usn == this.RoomMasterUSN);
        }

        public bool IsRoomMaster()
        {
            User user = Core.Singleton.Get<GameRegistry>().User;
            return this.IsRoomMaster((long) user.USN);
        }

        /// <summary>
        /// Passing true stores the current user's USN; passing false clears it to 0 rather than
        /// naming another member.
        /// </summary>
        public void SetRoomMaster(bool bRoomMaster)
        {
            User user = Core.Singleton.Get<GameRegistry>().User;
            this.RoomMasterUSN = bRoomMaster ? (long) user.USN : 0L;
        }

        /// <summary>
        /// Linear search that returns the first member with that USN, or null when none matches;
        /// the nickname overload below works the same way.
        /// </summary>
        public PartyMemberInfo GetPartyMember(long usn)
        {
            for (int i = 0; i < this.partyMemberList.Count; i++)
            {
                if (usn == this.partyMemberList[i].usn)
                {
                    return this.partyMemberList[i];
                }
            }
            return null;
        }

        public PartyMemberInfo GetPartyMember(string nickname)
        {
            for (int i = 0; i < this.partyMemberList.Count; i++)
            {
                if (nickname == this.partyMemberList[i].nickname)
                {
                    return this.partyMemberList[i];
                }
            }
            return null;
        }

        public ushort modeInfoIndex { get; set; }

        public byte GameLevel { get; set; }

        public long from_usn { get; set; }

        public string from_nickname { get; set; }

        public long to_usn { get; set; }

        public byte gameModeIndex { get; set; }

        public byte maxUserCount { get; set; }

        public uint PartyID { get; set; }

        public long RoomMasterUSN { get; set; }

        public bool bInParty_onServer { get; set; }
    }
}
