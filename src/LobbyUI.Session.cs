using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// The rest of LobbyUI: the lobby's session side. The top bar and new marks follow the user, the
/// lobby character follows its equipment, equipment changes are saved through SFManager, matches
/// are launched through LobbyScene, and the party page hears the party's chat and voice.
/// </summary>
public partial class LobbyUI
{
    // The weapon slot the weapon pages show and change.
    public EUIWeaponSlot EWeaponSlot = EUIWeaponSlot.SlotA;

    public GameObject LobbyCam;

    // The top bar and the new marks of the lobby's buttons.
    public UILabel uiNickName;
    public UILabel uiLevel;
    public UILabel uiGold;
    public UILabel uiJewel;
    public GameObject objFriendNew;
    public GameObject objEventNew;
    public GameObject objInvenNew;

    // Without chat for this long, the lobby server gets a heartbeat instead.
    private const float ChatHeartbeatTime = 60f;
    private const string LevelKey = "LobbyUserLevel";

    private float _chatHeartbeat = ChatHeartbeatTime;
    private LobbyCharacter _lobbyCharacter;
    // Party members whose voice chat is on, by usn, with their voice id.
    private readonly Dictionary<long, string> _voiceMembers = new Dictionary<long, string>();

    void Start()
    {
        if (_currentPage == ELobbyPage.None)
        {
            ChangeTargetPage(ELobbyPage.MainLobby, 0);
        }
        isInitLobby = true;
        UpdateUserInfo();
        ProcecssShowPopups();
    }

    partial void UpdateChatHeartbeat()
    {
        _chatHeartbeat -= Time.deltaTime;
        if (_chatHeartbeat <= 0f)
        {
            ResetChatHeartbeat();
            LobbyScene scene = Core.ScenePresenter as LobbyScene;
            if (scene != null && LobbyScene.IsLobbyServerConnected)
            {
                scene.RequestHeartbeat();
            }
        }
    }

    // SFManager keeps the page so that the lobby server's invites can tell whether the lobby is up.
    partial void OnPageChanged(ELobbyPage page)
    {
        SFManager sf = Core.Presenter.Get<SFManager>();
        if (sf != null)
        {
            sf.SetCurrentPage(page);
        }
        if (CameraAnimControl.instance != null)
        {
            CameraAnimControl.instance.Set3DCameraMoveing(page, page != ELobbyPage.MainLobby);
        }
    }

    public MultiPvP_Party GetMultiPartyPage()
    {
        return (MultiPvP_Party)GetPage(ELobbyPage.MultiPVP_Party);
    }

    public void PopupBtnClick(EPopUpMenu pop)
    {
        GlobalUI.instance.PopUpClick(pop);
    }

    /// <summary>
    /// The popups the lobby shows on entering: the day's first attendance (which goes on to the
    /// continuous attendance and the packages), and over it the notices of newly opened modes.
    /// </summary>
    public void ProcecssShowPopups()
    {
        SFManager sf = Core.Presenter.Get<SFManager>();
        bManualAtteandanceCheck = false;
        bManualPackageCheck = false;
        if (sf != null && sf.bAttendanceFirst)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Attendance);
        }
        if (ModeOpenQueue.Count > 0)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_ModeOpen);
        }
    }

    public void UpdateUserInfo()
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        if (user == null)
        {
            return;
        }
        int savedLevel = PlayerPrefs.GetInt(LevelKey, user.Level);
        if (savedLevel < user.Level)
        {
            UIUtil.CheckRankUp(savedLevel, user.Level);
            UIUtil.ShowRankUpUI();
        }
        SaveUserLevel_LocalSave();
        uiNickName.text = user.NickName;
        uiLevel.text = user.Level.ToString();
        uiGold.text = string.Format("{0:n0}", (long)user.GOLD);
        uiJewel.text = string.Format("{0:n0}", (long)user.JEWEL);
        CheckNewFriend();
        UpdateEventMark();
        objInvenNew.SetActive(InvenUpgradeCheck());
    }

    /// <summary>
    /// Keeps the level from before a reward, so that UpdateUserInfo after it shows a rank up.
    /// </summary>
    public void SaveUserLevel_LocalSave()
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        if (user != null)
        {
            PlayerPrefs.SetInt(LevelKey, user.Level);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// After a purchase: the money and marks shown follow the user's new state. The page is
    /// refreshed by the callers (UpdatePage) once all the data they reload has come.
    /// </summary>
    public void MatchingUserInfo()
    {
        UpdateUserInfo();
    }

    public void CheckNewFriend()
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        List<stFriendInfo> answers;
        bool hasNew = registry.bIsAddFriend || (registry.User.friendData.TryGetValue(FriendTab.AnswerList, out answers) && answers.Count > 0);
        objFriendNew.SetActive(hasNew);
    }

    public void UpdateEventMark()
    {
        objEventNew.SetActive(Check_MonthJewel() > 0 || Core.Singleton.Get<GameRegistry>().User.IsFreeGiveTime());
    }

    /// <summary>
    /// The monthly jewel package (a calendar item): the days left while today's jewels can be
    /// taken, -1 without the item, -2 when today's were taken, -3 when it has run out.
    /// </summary>
    public int Check_MonthJewel()
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        ItemInven item = registry.User.ItemInvenData.Find(inven => inven.itemCode.Contains("FF009998"));
        if (item == null)
        {
            return -1;
        }
        DateTime now = registry.nowTime;
        if (item.endDate_dateTime < now)
        {
            return -3;
        }
        if (item.startdate_datetime.Date == now.Date && item.use_cnt <= 0)
        {
            return -2;
        }
        return (item.endDate_dateTime - now).Days + 1;
    }

    public UserSlotType GetWeaponSlotMaster()
    {
        return UserSlotType.Master;
    }

    /// <summary>
    /// True when the weapon in the slot has a further evolution.
    /// </summary>
    public bool WeaponEvolutionCheck(UserSlotType slotMaster, EUIWeaponSlot slot)
    {
        WeaponSpec spec;
        return GetSlotWeapon(slotMaster, slot, out spec) && Core.Presenter.Get<SFManager>().GetWeaponEvolutionDataFactoryIndex(Util.GetFactoryIndexFromItemCode(spec.itemcode), spec.weaponGunStar) != 0;
    }

    /// <summary>
    /// True when the weapon in the slot can go up: an evolution at max level, else a level with
    /// the upgrade material (T/K items) the user holds.
    /// </summary>
    public bool GetEachSlotUpgradeCheck(UserSlotType slotMaster, EUIWeaponSlot slot)
    {
        WeaponSpec spec;
        if (!GetSlotWeapon(slotMaster, slot, out spec))
        {
            return false;
        }
        if (spec.maxLevel)
        {
            return WeaponEvolutionCheck(slotMaster, slot);
        }
        GameFactory factory = Core.Presenter.Get<GameFactory>();
        return Core.Singleton.Get<GameRegistry>().User.ItemInvenData.Exists(inven =>
        {
            dfItemInfo info = factory.GetItemInfo(inven.itemCode);
            return info != null && info.itemtype == "T" && info.part_type == "K" && inven.use_cnt > 0;
        });
    }

    public bool InvenUpgradeCheck()
    {
        return GetEachSlotUpgradeCheck(GetWeaponSlotMaster(), EUIWeaponSlot.SlotA) || GetEachSlotUpgradeCheck(GetWeaponSlotMaster(), EUIWeaponSlot.SlotB);
    }

    public IEnumerator SaveEquipInfo(UserSlotType type, Action<bool> onComplete)
    {
        bool success = false;
        SFManager sf = Core.Presenter.Get<SFManager>();
        yield return sf.StartCoroutine(sf.SaveEquipInfo(type, bSuccess => success = bSuccess));
        onComplete(success);
    }

    public IEnumerator SaveEquipInfo(EquipData data, Action<bool> onComplete)
    {
        bool success = false;
        SFManager sf = Core.Presenter.Get<SFManager>();
        yield return sf.StartCoroutine(sf.SaveEquipInfo(data, bSuccess => success = bSuccess));
        onComplete(success);
    }

    /// <summary>
    /// Puts the weapon into the lobby's weapon slot of the character at once, then saves; a failed
    /// save takes the old weapon back.
    /// </summary>
    public IEnumerator ChangeWeapon(long isn, string itemCode, UserSlotType slotMaster, Action<bool> onComplete)
    {
        EquipData equip = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(slotMaster).EquipData;
        EquipData before = equip.Clone();
        if (EWeaponSlot == EUIWeaponSlot.SlotB)
        {
            equip.b_isn = isn;
            equip.b_itemcode = itemCode;
        }
        else
        {
            equip.a_isn = isn;
            equip.a_itemcode = itemCode;
        }
        bool success = false;
        yield return StartCoroutine(SaveEquipInfo(slotMaster, bSuccess => success = bSuccess));
        if (!success)
        {
            equip.a_isn = before.a_isn;
            equip.a_itemcode = before.a_itemcode;
            equip.b_isn = before.b_isn;
            equip.b_itemcode = before.b_itemcode;
        }
        UpdateLobbyCharacter();
        onComplete(success);
    }

    /// <summary>
    /// Makes the character (isn) the master's, saves it and loads the equip info again.
    /// </summary>
    public IEnumerator ChangeCharacter(long isn, Action<bool> onComplete)
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        SFManager sf = Core.Presenter.Get<SFManager>();
        registry.SetLobbyPlayerNewIsn(UserSlotType.Master, isn);
        bool success = false;
        yield return StartCoroutine(SaveEquipInfo(UserSlotType.Master, bSuccess => success = bSuccess));
        if (success)
        {
            yield return sf.StartCoroutine(sf.GetEquipInfo(bSuccess => success = bSuccess));
        }
        UpdateLobbyCharacter();
        UpdatePage();
        onComplete(success);
    }

    public LobbyCharacter GetLobbyCharacter
    {
        get
        {
            if (_lobbyCharacter == null)
            {
                _lobbyCharacter = FindObjectOfType<LobbyCharacter>();
            }
            return _lobbyCharacter;
        }
    }

    /// <summary>
    /// Arms the lobby character with the slot's weapon A again after its equipment changed.
    /// </summary>
    public void UpdateLobbyCharacter()
    {
        LobbyCharacter character = GetLobbyCharacter;
        LobbyPlayer player = character != null ? Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(character.userSlotType) : null;
        if (player != null)
        {
            character.AttachWeapon(player.EquipData.a_itemcode);
        }
    }

    public void SetVisibleLobbyCharacter(bool visible)
    {
        if (GetLobbyCharacter != null)
        {
            GetLobbyCharacter.gameObject.SetActive(visible);
        }
    }

    public void InitRotateLobbyCharacter()
    {
        if (GetLobbyCharacter != null)
        {
            GetLobbyCharacter.Init_Rotation_LobbyCharacter();
        }
    }

    /// <summary>
    /// A match on this device: training, or a bot match when there is no game server.
    /// </summary>
    public void SingleGameLaunchingProcess()
    {
        LobbyScene scene = (LobbyScene)Core.ScenePresenter;
        if (Util.IsTrainingModePlay())
        {
            scene.StartTraningMode();
        }
        else
        {
            scene.StartSingleGame();
        }
    }

    /// <summary>
    /// A match through the game server: matchmaking runs until the server answers, in its popup
    /// instead of the wait overlay, so that cancelling it gives the lobby back.
    /// </summary>
    public void MultiGameLaunchingProcess()
    {
        GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Stop);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MatchMaking);
        ((LobbyScene)Core.ScenePresenter).StartGameMatch();
    }

    public void RefreshUI_MultiParty()
    {
        if (MultiPvP_Party.instance != null)
        {
            MultiPvP_Party.instance.UpdatePage();
            MultiPvP_Party.instance.RefreshUI_PartyList();
        }
    }

    public void RefreshUI_MultiParty_FriendList(long usn)
    {
        if (MultiPvP_Party.instance != null)
        {
            MultiPvP_Party.instance.RefreshUI_FriendList(usn);
        }
    }

    public void RefreshUI_MultiParty_PartyList()
    {
        if (MultiPvP_Party.instance != null)
        {
            MultiPvP_Party.instance.RefreshUI_PartyList();
        }
    }

    public void OnRecv_Chat_MultiParty(string userName, string message)
    {
        if (MultiPvP_Party.instance != null)
        {
            MultiPvP_Party.instance.OnRecv_Chat(userName, message);
        }
    }

    public void ResetChatHeartbeat()
    {
        _chatHeartbeat = ChatHeartbeatTime;
    }

    public void VoiecOnOff(bool on, string voiceID, long usn)
    {
        if (on)
        {
            _voiceMembers[usn] = voiceID;
        }
        else
        {
            _voiceMembers.Remove(usn);
        }
    }

    public void MemberVoiceOff(long usn)
    {
        _voiceMembers.Remove(usn);
    }

    /// <summary>
    /// The party is gone: every member's voice is off and this player leaves the voice room.
    /// </summary>
    public void ALLVoiecOff()
    {
        _voiceMembers.Clear();
        if (UILobbyVoiceEnterButton.Instance != null)
        {
            UILobbyVoiceEnterButton.Instance.LeaveRoom();
        }
    }

    // False when the character has no weapon in the slot.
    private bool GetSlotWeapon(UserSlotType slotMaster, EUIWeaponSlot slot, out WeaponSpec spec)
    {
        LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(slotMaster);
        long isn = player != null ? player.GetEquippedWeaponISN(slot) : 0;
        spec = isn != 0 ? Core.Presenter.Get<SFManager>().GetWeaponSpec(isn, 0) : default(WeaponSpec);
        return isn != 0;
    }
}
