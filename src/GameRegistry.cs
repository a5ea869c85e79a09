using System;
using System.Collections.Generic;
using Assets.Scripts.User;

/// <summary>
/// The session store (a Core.Singleton): who is playing, the match being joined and the lobby
/// state that pages hand to each other.
/// </summary>
public class GameRegistry
{
    public string guestNick = string.Empty;
    public string prevGuestNick = string.Empty;
    public bool isRetainGuest;

    /// <summary>
    /// Server time minus the device's clock, from the last answer that carried the server time.
    /// </summary>
    public TimeSpan errorTimetoDB;

    public DateTime nowTime { get { return DateTime.Now + errorTimetoDB; } }

    public List<long> convertUSN = new List<long>();

    public eUserType crtUserType = eUserType.MyUser;
    public FriendTab selectTab = FriendTab.None;
    public int selectIndex = -1;
    public eErrorCode errCode_Friend;

    public Dictionary<FriendTab, List<long>> addFriendList = new Dictionary<FriendTab, List<long>>();
    public bool bIsAddFriend;

    public bool IsEmployFriend;
    public long EmployFriend_Usn;
    public string EmployFriend_nickName = string.Empty;
    public long EmployFriend_isn;
    public long EmployFriend_NoneSkinMaster_isn;
    public long[] EmployFriendEquipWeaponISN = new long[2];
    public string EmployCharacterCode = string.Empty;

    public int prevStartRank;

    public uint GameRoomID;
    public ushort GameUDPPort;
    public byte TeamID;
    public byte SeatIndex;
    public uint HostID;
    public bool IsMultiGamePlayStart;

    public GameRegistry()
    {
        foreach (FriendTab tab in Enum.GetValues(typeof(FriendTab)))
            addFriendList[tab] = new List<long>();
    }

    public void ClearAddFriend(FriendTab tab)
    {
        addFriendList[tab].Clear();
    }
}
