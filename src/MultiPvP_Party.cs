/*
 * Runs the party lobby page, where up to five members are listed; the room master starts the game
 * and the other members toggle ready. Awake initialises the three widget helpers, then InitUI
 * builds five empty member slots in the grid. RefreshUI_PartyList and RefreshUI_Button later fill
 * those slots and buttons from the registry's PartyInviteInfo. Through IsEnablePlay, lastErrorCode
 * decides whether the start and ready buttons appear active. Chat is sent to the server when the
 * player is in a server-side party and is otherwise echoed locally through OnRecv_Chat.
 */
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;
using Core = Assets.Scripts.Cores.Core;

/// <summary>
/// 파티 시스템을 이용한 게임모드 선택페이지.
/// </summary>
public class MultiPvP_Party : MultiBase
{
    public static MultiPvP_Party instance = null;

    /// <summary>
    /// Result code that IsEnablePlay compares with SUCCESS; Awake resets it to SUCCESS.
    /// </summary>
    [HideInInspector]
    public CEP_RESULT lastErrorCode = CEP_RESULT.SUCCESS;

    public UI_BasicInfo uiBasicInfo;
    public UI_Chatting uiChatting;
    public UI_ScrollView uiScrollView;
    /// <summary>
    /// Fixed slots created in InitUI. RefreshUI_PartyList fills them in order and blanks the rest.
    /// </summary>
    protected PartyItem[] uiPartyUserInfo;
    public Multi_FriendInviteTab FriendInviteTab;

    [System.Serializable]
    public class UI_BasicInfo : ControlHelper
    {
        [HideInInspector]
        public GameObject startButton;
        [HideInInspector]
        public GameObject startButton_On;
        [HideInInspector]
        public GameObject startButton_Off;
        [HideInInspector]
        public GameObject readyButton;
        [HideInInspector]
        public GameObject readyButton_On;
        [HideInInspector]
        public GameObject readyButton_Off;
        [HideInInspector]
        public GameObject readyButton_Ready;
        [HideInInspector]
        public UIButton skillSettingButton;
        [HideInInspector]
        public UIButton invenButton;

        /// <summary>
        /// The On, Off and Ready children are found relative to their buttons, so the buttons must
        /// resolve first. An exception leaves the later fields null.
        /// </summary>
        public override void Init()
        {
            try
            {
                startButton = GetUIGameObject(mainGO, "Bottom/GameStart_Bt");
                startButton_On = GetUIGameObject(startButton, "On");
                startButton_Off = GetUIGameObject(startButton, "Off");
                readyButton = GetUIGameObject(mainGO, "Bottom/GameReady_Bt");
                readyButton_On = GetUIGameObject(readyButton, "On");
                readyButton_Off = GetUIGameObject(readyButton, "Off");
                readyButton_Ready = GetUIGameObject(readyButton, "Ready");
                skillSettingButton = GetUIControl<UIButton>(mainGO, "Bottom/SkillSetting_Bt");
                invenButton = GetUIControl<UIButton>(mainGO, "Bottom/Inven_Bt");
            }
            catch (System.Exception e)
            {
            }
        }
    }

    [System.Serializable]
    public class UI_Chatting : ControlHelper
    {
        [HideInInspector]
        public UITextList textList;
        [HideInInspector]
        public UIInput chatInput;

        public override void Init()
        {
            try
            {
                textList = GetUIControl<UITextList>(mainGO, "Chat Area");
                chatInput = GetUIControl<UIInput>(mainGO, "Chat Input");
            }
            catch (System.Exception e)
            {
            }
        }
    }

    [System.Serializable]
    public class UI_ScrollView : ControlHelper
    {
        [HideInInspector]
        public UIScrollView scrollView;
        [HideInInspector]
        public LobbyGrid lobbyGrid;
        [HideInInspector]
        public UIGrid grid;

        public override void Init()
        {
            try
            {
                scrollView = mainGO.GetComponent<UIScrollView>();
                lobbyGrid = GetUIControl<LobbyGrid>(mainGO, "Grid");
                grid = GetUIControl<UIGrid>(mainGO, "Grid");
            }
            catch (System.Exception e)
            {
            }
        }
    }

    protected bool IsEnablePlay
    {
        get { return (lastErrorCode == CEP_RESULT.SUCCESS); }
    }

    void Awake()
    {
        pageOpen = true;

        if (instance == null)
        {
            instance = this;
        }

        // The helpers are initialised before InitUI because InitUI reads uiScrollView's grid and
        // scroll view.
        if (uiBasicInfo != null)
        {
            uiBasicInfo.Init();
        }
        if (uiChatting != null)
        {
            uiChatting.Init();
        }
        if (uiScrollView != null)
        {
            uiScrollView.Init();
        }

        lastErrorCode = CEP_RESULT.SUCCESS;

        InitUI();
    }

    private void InitUI()
    {
        // Existing grid children are removed and detached first, so the grid holds only the five
        // new items.
        uiScrollView.lobbyGrid.DeleteAllChild();
        uiScrollView.grid.transform.DetachChildren();

        int createCnt = 5;
        uiPartyUserInfo = new PartyItem[createCnt];
        for (int i = 0; i < uiPartyUserInfo.Length; i++)
            uiPartyUserInfo[i] = uiScrollView.lobbyGrid.AddPartyInfoItem(null);

        // Repositions the grid and resets the scroll view after the slots are added, so the items
        // are laid out and the view starts at its origin.
        uiScrollView.grid.Reposition();
        uiScrollView.scrollView.ResetPosition();

        if (uiChatting != null)
        {
            uiChatting.Init();
        }
    }

    public override void EnterPage()
    {
        base.EnterPage();

        /// 친구 초대
        if (FriendInviteTab != null)
        {
            // The invite tab is shown and bound to this page before the member list and buttons
            // are refreshed.
            FriendInviteTab.gameObject.SetActive(true);
            FriendInviteTab.Init(this);
        }

        RefreshUI();
        UpdateNewMark();
    }

    public override void UpdatePage()
    {
        base.UpdatePage();

        if (FriendInviteTab != null)
        {
            // Refreshes the friend list on every page update, passing -1 where
            // RefreshUI_FriendList otherwise forwards a user number.
            FriendInviteTab.RefreshUI_FriendList(-1);
        }

        UpdateNewMark();
    }

    public override void ClosePage()
    {
        base.ClosePage();
    }

    public override void ChangeTargetPage()
    {
        base.ChangeTargetPage();
    }

    protected void RefreshUI()
    {
        RefreshUI_PartyList();
        RefreshUI_Button();
    }

    public void RefreshUI_PartyList()
    {
        PartyInviteInfo pi = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
        if (pi.partyMemberList == null)
            return;

        // Puts the room master first, because true sorts above false in a descending order, then
        // the rest by nickname. With master Zed and members Bob and Amy, the slots read Zed, Amy,
        // Bob, then two empty. Members past the fifth are not shown, and a null member list leaves
        // the slots untouched.
        var orderList = pi.partyMemberList.OrderByDescending(s=>s.usn==pi.RoomMasterUSN).ThenBy(s=>s.nickname).ToList();
        for ( int i = 0; i < uiPartyUserInfo.Length; i++ )
        {
            if (i >= orderList.Count)
                uiPartyUserInfo[i].SetItem(null);
            else
                uiPartyUserInfo[i].SetItem(orderList[i]);
        }
    }
    /// 친구 초대
    public void RefreshUI_FriendList(long usn)
    {
        if (FriendInviteTab != null)
        {
            FriendInviteTab.RefreshUI_FriendList(usn);
        }
    }

    /// <summary>
    /// The room master gets the start button, lit only when IsEnablePlay holds, and keeps the skill
    /// and inventory buttons enabled. Other members get the ready button: off when play is not
    /// enabled, on when enabled and not ready, ready when enabled and ready. Their skill and
    /// inventory buttons are locked while ready, and if the local user is not in the member list
    /// nothing changes.
    /// </summary>
    public void RefreshUI_Button()
    {
        bool enablePlay = IsEnablePlay;
        PartyInviteInfo pi = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
        PartyMemberInfo m = pi.GetPartyMember(Core.Singleton.Get<GameRegistry>().User.USN);
        if( m != null )
        {
            bool isRoomMaster = pi.IsRoomMaster(m.usn);
            uiBasicInfo.startButton.SetActive(isRoomMaster);
            uiBasicInfo.readyButton.SetActive(!isRoomMaster);
            if (isRoomMaster == true)
            {
                uiBasicInfo.startButton_On.SetActive(enablePlay);
                uiBasicInfo.startButton_Off.SetActive(!enablePlay);
                if (uiBasicInfo.skillSettingButton != null)
                    uiBasicInfo.skillSettingButton.isEnabled = true;
                if (uiBasicInfo.invenButton != null)
                    uiBasicInfo.invenButton.isEnabled = true;
            }
            else
            {
                bool isReady = m.IsReady();
                uiBasicInfo.readyButton_On.SetActive(enablePlay && !isReady);
                uiBasicInfo.readyButton_Off.SetActive(!enablePlay);
                uiBasicInfo.readyButton_Ready.SetActive(enablePlay && isReady);
                if (uiBasicInfo.skillSettingButton != null)
                    uiBasicInfo.skillSettingButton.isEnabled = !isReady;
                if (uiBasicInfo.invenButton != null)
                    uiBasicInfo.invenButton.isEnabled = !isReady;
            }
        }
    }

    public override byte GetServerGameMode()
    {
        return 6;
    }

    public override byte GetTeamPlayerCount()
    {
        return 5;
    }

    public void OnClick_GameReady()
    {
        OnGameReady();
    }


    public override void OnGameStart()
    {
        if (CheckEnableGameStart(true) == false) return;

        NetUtil.OnSend_NG_PARTY_START_BATTLE_REQ();
    }

    private void OnGameReady()
    {
        var reg = Core.Singleton.Get<GameRegistry>();
        PartyInviteInfo pi = reg.PartyInviteInfo;
        PartyMemberInfo m = pi.GetPartyMember(reg.User.USN);
        // CheckEnableGameStart is consulted only for a member who is not yet ready. An
        // already-ready member, or a user not found in the party, sends the ready request without
        // that check.
        if ( m != null && m.IsReady() == false && CheckEnableGameStart(true) == false )
        {
            return;
        }
        else
        {
            NetUtil.OnSend_NG_PARTY_READY_BATTLE_REQ(255);
        }
    }

    public void OnClick_PartyChat()
    {
        string text = uiChatting.chatInput.value;
        // Empty input is ignored.
        if (false == string.IsNullOrEmpty(text))
        {
            if( Util.IsInParty_onServer() == true )
            {
                NetUtil.OnSend_NG_CHAT_MSG_REQ(3, text);
            }
            else
            {
                // Outside a server-side party, the message is shown locally under the player's own
                // nickname instead of being sent.
                User user = Core.Singleton.Get<GameRegistry>().User;
                OnRecv_Chat(user.NickName, text);
            }
            // The input is cleared and deselected after either path.
            uiChatting.chatInput.value = string.Empty;
            uiChatting.chatInput.isSelected = false;
        }
    }

    public void OnRecv_Chat(string nickname, string text)
    {
		// Drops messages with an empty nickname or empty text. The player's own name gets a
		// different colour from other senders. Prohibited words are filtered before formatting,
		// and the line is built as [nickname] text with the body in a third colour.
		if(!(string.IsNullOrEmpty(nickname) || string.IsNullOrEmpty(text))) 
		{
			var color = "19b0f5";
			User user = Core.Singleton.Get<GameRegistry>().User;
			if (nickname == user.NickName)
			{
				color = "e3a51a";
			}
			text = ProhibitWordFilter.ModifyProhibitWord(text, ProhibitWordFilter.EFilterType.Chat);
			var replaceText = UIUtil.BBColor("[" + nickname, color) + UIUtil.BBColor("]", color) + " " + UIUtil.BBColor(text, "f0f0f0");
			uiChatting.textList.Add(replaceText);
		}
    }

    public void ClearChattingMessage()
    {
        if (uiChatting != null)
        {
            uiChatting.textList.Clear();
        }
    }

    public void OnClick_SkillSetting()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SkillSetting);
    }
}
