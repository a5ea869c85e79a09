using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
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
    public LobbyPlayer EmployFriend_lPlayer_NoneSkinMaster;
    public long[] EmployFriendEquipWeaponISN = new long[2];
    public WeaponInven[] EmployFriendWeaponInven = new WeaponInven[2];
    public string EmployCharacterCode = string.Empty;

    public int prevStartRank;

    public uint GameRoomID;
    public ushort GameUDPPort;
    public byte TeamID;
    public byte SeatIndex;
    public uint HostID;
    public bool IsMultiGamePlayStart;

    /// <summary>
    /// The friends offered for hire, rebuilt by SFManager.GetHireList.
    /// </summary>
    public List<stFriendInfo> hireList = new List<stFriendInfo>();

    public List<stHotTime> hotTimeList = new List<stHotTime>();
    public List<stDailyBuyInfo> dailyBuyInfo = new List<stDailyBuyInfo>();

    /// <summary>
    /// The event missions running now, by EventMissionInfo.mission_Key.
    /// </summary>
    public Dictionary<int, EventMissionInfo> eventMissionList = new Dictionary<int, EventMissionInfo>();

    /// <summary>
    /// Downloaded textures by the id they were requested under.
    /// </summary>
    public Dictionary<string, stTextureInfo> TextureStore = new Dictionary<string, stTextureInfo>();

    public GunScoreReport gunScoreReport = new GunScoreReport();

    public User User { get; private set; }
    public User FriendUser { get; private set; }
    public PartyInviteInfo PartyInviteInfo { get; private set; }

    /// <summary>
    /// The mode chosen for the next match (SetGameMode); null while none is chosen.
    /// </summary>
    public dfModeInfo ModeInfo { get; set; }

    public BattleRoom BattleRoom { get; set; }
    public GameCharacter MyCharacter { get; set; }

    private Player _myPlayer;

    /// <summary>
    /// The local player of the match: the one set here, else the room's player in the master slot.
    /// </summary>
    public Player MyPlayer
    {
        get
        {
            if (_myPlayer == null && BattleRoom != null)
                return BattleRoom.Players.Find(p => p.SlotType == UserSlotType.Master);
            return _myPlayer;
        }
        set { _myPlayer = value; }
    }

    // Characters (and skins) by isn, and the isn each slot shows; the same for the friend being viewed.
    private readonly Dictionary<long, LobbyPlayer> _lobbyPlayers = new Dictionary<long, LobbyPlayer>();
    private readonly Dictionary<UserSlotType, long> _lobbySlots = new Dictionary<UserSlotType, long>();
    private readonly Dictionary<long, LobbyPlayer> _friendLobbyPlayers = new Dictionary<long, LobbyPlayer>();
    private readonly Dictionary<UserSlotType, long> _friendLobbySlots = new Dictionary<UserSlotType, long>();

    // Equip rows of characters that are in no slot, by their character isn.
    private readonly Dictionary<long, EquipData> _equipStore = new Dictionary<long, EquipData>();

    public GameRegistry()
    {
        foreach (FriendTab tab in Enum.GetValues(typeof(FriendTab)))
            addFriendList[tab] = new List<long>();

        User = new User();
        FriendUser = new User();
        PartyInviteInfo = new PartyInviteInfo();
    }

    public void ClearAddFriend(FriendTab tab)
    {
        addFriendList[tab].Clear();
    }

    /// <summary>
    /// True while any running hot time covers the type (SFManager.GetProcessingHotTime).
    /// </summary>
    public Dictionary<EHotTimeType, bool> isHotTimeList
    {
        get
        {
            SFManager sf = Core.Presenter.Get<SFManager>();
            Dictionary<EHotTimeType, bool> list = new Dictionary<EHotTimeType, bool>();
            foreach (EHotTimeType type in Enum.GetValues(typeof(EHotTimeType)))
                list[type] = sf != null && sf.GetProcessingHotTime(type) != null;
            return list;
        }
    }

    public void SetGameMode(jalvoLiaMode mode)
    {
        ModeInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfModeInfo>((int)mode);
    }

    /// <summary>
    /// The local player's net id is the one the server gave the master lobby player.
    /// </summary>
    public bool IsLocal(uint netID)
    {
        LobbyPlayer master = GetLobbyPlayer(UserSlotType.Master);
        return master != null && master.NetID == netID;
    }

    public bool IsHost()
    {
        return IsLocal(HostID);
    }

    /// <summary>
    /// Forgets the match on leaving it; the account and lobby data stay.
    /// </summary>
    public void Reset()
    {
        BattleRoom = null;
        MyPlayer = null;
        MyCharacter = null;
        GameRoomID = 0;
        GameUDPPort = 0;
        TeamID = 0;
        SeatIndex = 0;
        HostID = 0;
        IsMultiGamePlayStart = false;
    }

    public LobbyPlayer NewLobbyPlayer(long isn)
    {
        LobbyPlayer player = new LobbyPlayer(User.NickName, 0);
        _lobbyPlayers[isn] = player;
        return player;
    }

    public LobbyPlayer GetLobbyPlayer(long isn)
    {
        LobbyPlayer player;
        _lobbyPlayers.TryGetValue(isn, out player);
        return player;
    }

    public LobbyPlayer GetLobbyPlayer(UserSlotType slot)
    {
        long isn;
        return _lobbySlots.TryGetValue(slot, out isn) ? GetLobbyPlayer(isn) : null;
    }

    /// <summary>
    /// The character the slot shows: the one its equip data names (a skin), else the slot's own.
    /// </summary>
    public LobbyPlayer GetLobbyPlayerWithSkin(UserSlotType slot)
    {
        LobbyPlayer player = GetLobbyPlayer(slot);
        if (player == null)
            return null;
        return GetLobbyPlayer(player.EquipData.c_isn) ?? player;
    }

    public Dictionary<long, LobbyPlayer> GetAllLobbyPlayers()
    {
        return _lobbyPlayers;
    }

    public void SetLobbyPlayer(UserSlotType slot, long isn)
    {
        _lobbySlots[slot] = isn;
    }

    /// <summary>
    /// Puts another character into the slot's equip data; the slot keeps its lobby player and its
    /// weapons until the equip info is saved and loaded again. An empty slot takes the character's
    /// own lobby player, with the weapons of its saved equip row, as that slot's set.
    /// </summary>
    public void SetLobbyPlayerNewIsn(UserSlotType slot, long isn)
    {
        LobbyPlayer player = GetLobbyPlayer(slot);
        if (player == null && (player = GetLobbyPlayer(isn)) != null)
        {
            SetLobbyPlayer(slot, isn);
            EquipData equip = player.EquipData;
            EquipData saved = GetEquipData(isn);
            equip.usn = User.USN;
            equip.slot_no = slot == UserSlotType.Mercenary2 ? 2 : (int)slot;
            equip.helper_f = slot == UserSlotType.Master ? 'N' : 'Y';
            if (saved != null)
            {
                equip.a_itemcode = saved.a_itemcode;
                equip.a_isn = saved.a_isn;
                equip.b_itemcode = saved.b_itemcode;
                equip.b_isn = saved.b_isn;
            }
        }
        if (player != null)
            player.EquipData.c_isn = isn;
    }

    /// <summary>
    /// Empties the slots; the characters stay known by isn.
    /// </summary>
    public void ClearLobbyPlayers()
    {
        _lobbySlots.Clear();
    }

    public LobbyPlayer NewFriendLobbyPlayer(long isn)
    {
        LobbyPlayer player = new LobbyPlayer(FriendUser.NickName, 0);
        _friendLobbyPlayers[isn] = player;
        return player;
    }

    public LobbyPlayer GetFriendLobbyPlayer(long isn)
    {
        LobbyPlayer player;
        _friendLobbyPlayers.TryGetValue(isn, out player);
        return player;
    }

    public LobbyPlayer GetFriendLobbyPlayer(UserSlotType slot)
    {
        long isn;
        return _friendLobbySlots.TryGetValue(slot, out isn) ? GetFriendLobbyPlayer(isn) : null;
    }

    public void SetFriendLobbyPlayer(UserSlotType slot, long isn)
    {
        _friendLobbySlots[slot] = isn;
    }

    public void ClearFriendLobbyPlayers()
    {
        _friendLobbySlots.Clear();
    }

    /// <summary>
    /// Forgets the friend's characters as well as the slots, before another friend is viewed.
    /// </summary>
    public void ClearALLFriendLobbyPlayers()
    {
        _friendLobbySlots.Clear();
        _friendLobbyPlayers.Clear();
    }

    public void SaveEquipData(EquipData data)
    {
        _equipStore[data.c_isn] = data;
    }

    public EquipData GetEquipData(long isn)
    {
        EquipData data;
        _equipStore.TryGetValue(isn, out data);
        return data;
    }

    public void ClearEquipData()
    {
        _equipStore.Clear();
    }

    /// <summary>
    /// True when a character outside the slots has the item in its saved equip data.
    /// </summary>
    public bool IsEquip_InEtcUser(long isn)
    {
        foreach (EquipData data in _equipStore.Values)
        {
            if (data.a_isn == isn || data.b_isn == isn || data.a_cartridge_isn == isn || data.b_cartridge_isn == isn || data.IsSkillEquip(isn))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Recounts the item skills of the user's master character (the friend's for FriendUser).
    /// </summary>
    public void InitUserItemSkill(User user, dfModeInfo modeInfo, bool forDev)
    {
        LobbyPlayer master = user == FriendUser ? GetFriendLobbyPlayer(UserSlotType.Master) : GetLobbyPlayer(UserSlotType.Master);
        if (master != null)
            master.InitUserItemSkill(user, modeInfo, forDev);
    }

    /// <summary>
    /// Marks each friend for hire as hireable or still waiting by its hire time, then gives the
    /// friend at index (if any) the state asked for.
    /// </summary>
    public void SelectHireFriendState(eFriendHireState state, int index = -1)
    {
        foreach (stFriendInfo info in hireList)
            info.hireState = (info.hire_datetime - nowTime).TotalHours <= 0 ? eFriendHireState.Normal : eFriendHireState.Timer;

        if (index >= 0 && index < hireList.Count)
            hireList[index].hireState = state;
    }

    /// <summary>
    /// How many of the item were bought today.
    /// </summary>
    public int GetDailyBuyingItemCount(int itemid)
    {
        int count = 0;
        foreach (stDailyBuyInfo info in dailyBuyInfo)
        {
            if (info.itemid == itemid && info.buy_date.Date == nowTime.Date)
                count += info.buy_count;
        }
        return count;
    }

    /// <summary>
    /// How many of the item were bought in the sale period that ends at endDate.
    /// </summary>
    public int GetBetweenBuyingItemCount(int itemid, DateTime endDate)
    {
        int count = 0;
        foreach (stDailyBuyInfo info in dailyBuyInfo)
        {
            if (info.itemid == itemid && info.buy_date <= endDate)
                count += info.buy_count;
        }
        return count;
    }
}
