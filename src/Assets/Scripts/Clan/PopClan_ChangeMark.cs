/*
 * Runs the popup where a player picks a clan mark and, in creation mode, also names and creates a
 * clan. EnterPopUp resets the tab and the name-check state, builds the sample list for the current
 * mark type, and refreshes the preview, the condition rows and the create button. The chosen mark
 * is held in the static clanMark_selected, which the sample list, the preview and, through
 * OnClick_Apply, the clan setting popup all share. Creation needs a name check that passed first:
 * _OnSend_CheckClanName sets IsClanNameCheckOK and checkedClanName, and OnClick_CreateClan checks
 * every condition again before _OnSend_CreateClan sends its requests in order.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.UI;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Clan
{
    public class PopClan_ChangeMark : PopUpPage
    {
        //------------------------------------------------------------------------
        // 클랜 생성 조건 체크에 사용될 enum...
        private enum eCreateConditions
        {
            Rank,
            Gold,
            ClanNameCheck,
            Count,
        };

        //------------------------------------------------------------------------
        // 클랜 생성 옵션. 
        public static bool IsCreationMode
        {
            get;
            set;
        }

        /// <summary>
        /// Set by the first instance that runs Awake; later instances leave it pointing at the
        /// first one.
        /// </summary>
        public static PopClan_ChangeMark instance = null;
        
        #region -- UI 관련 Sub Class.
        [Serializable]
        public class UI_BasicInfo : ControlHelper
        {
            [HideInInspector]
            public GameObject sub_CreateMode;
            [HideInInspector]
            public GameObject sub_ChangeMode;

            [HideInInspector]
            public GameObject created_Notice;                
            [HideInInspector]
            public UIInput input;
            [HideInInspector]
            public UILabel created_Name;

            [HideInInspector]
            public GameObject created_bt_On, created_bt_Off;
            [HideInInspector]
            public UILabel created_Condition1;
            [HideInInspector]
            public GameObject created_Condition1_Yes, created_Condition1_No;
            [HideInInspector]
            public UILabel created_Condition2;
            [HideInInspector]
            public GameObject created_Condition2_Yes, created_Condition2_No;

            public override void Init()
            {
                try
                {
                    this.sub_CreateMode = GetUIGameObject(mainGO, "Sub_CreateMode");
                    this.sub_ChangeMode = GetUIGameObject(mainGO, "Sub_ChangeMode");

                    this.created_Notice = GetUIGameObject(this.sub_CreateMode, "Created_Notice");
                    this.input = this.GetUIControl<UIInput>(this.sub_CreateMode, "Input");
                    this.created_Name = this.GetUIControl<UILabel>(this.created_Notice, "ClanName_Txt");

                    this.created_bt_On = GetUIGameObject(this.sub_CreateMode, "CreateClan_Bt/On");
                    this.created_bt_Off = GetUIGameObject(this.sub_CreateMode, "CreateClan_Bt/Off");
                    this.created_Condition1 = this.GetUIControl<UILabel>(this.sub_CreateMode, "CreateCondition/CreateCondition_1_Txt");
                    this.created_Condition1_Yes = GetUIGameObject(this.sub_CreateMode, "CreateCondition/CreateCondition_1_Txt/Icon_Yes");
                    this.created_Condition1_No = GetUIGameObject(this.sub_CreateMode, "CreateCondition/CreateCondition_1_Txt/Icon_No");
                    this.created_Condition2 = this.GetUIControl<UILabel>(this.sub_CreateMode, "CreateCondition/CreateCondition_2_Txt");
                    this.created_Condition2_Yes = GetUIGameObject(this.sub_CreateMode, "CreateCondition/CreateCondition_2_Txt/Icon_Yes");
                    this.created_Condition2_No = GetUIGameObject(this.sub_CreateMode, "CreateCondition/CreateCondition_2_Txt/Icon_No");
                }
                catch
                {
                }
            }
        }

        [Serializable]
        public class UI_Preview : ControlHelper
        {
            [HideInInspector]
            public UISprite mark_1;
            [HideInInspector]
            public UISprite mark_2;

            public override void Init()
            {
                try
                {
                    this.mark_1 = this.GetUIControl<UISprite>(this.mainGO, "Mark1");
                    this.mark_2 = this.GetUIControl<UISprite>(this.mainGO, "Mark2");
                }
                catch
                {
                }
            }
        }

        [Serializable]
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
                    this.scrollView = this.mainGO.GetComponent<UIScrollView>();
                    this.lobbyGrid = this.GetUIControl<LobbyGrid>(this.mainGO, "Grid");
                    this.grid = this.GetUIControl<UIGrid>(this.mainGO, "Grid");
                }
                catch
                {
                }
            }
        }
        #endregion

        #region -- # 인스펙터 참조 변수 선언.
        /// <summary>
        /// Tab toggles for the mark types. EnterPopUp selects index 0 to match tab_selected being
        /// reset to Mark1, and OnClick_SampleTab casts the tab number straight to eClanMarkType.
        /// </summary>
        public UIToggle[] uiTabButton;

        public UI_BasicInfo uiBasicInfo;
        public UI_Preview uiPreview;
        public UI_ScrollView uiScrollView;
        #endregion

        //------------------------------------------------------------------------
        // 클랜 생성할 때 마크 선택에 사용되는 변수.
        eClanMarkType tab_selected;
        /// <summary>
        /// _OnSend_CheckClanName reads this after the name request to see whether the name is
        /// taken, and clears it after every answer.
        /// </summary>
        public static List<string> checkClanNameList = new List<string>();
        /// <summary>
        /// Static, so the selection outlives the popup; creation mode resets it with Init on each
        /// EnterPopUp.
        /// </summary>
        public static ClanMarkInfo clanMark_selected = new ClanMarkInfo();
        /// <summary>
        /// Set only by a name check that passed. It is used together with checkedClanName, so a
        /// name edited after the check no longer counts as checked.
        /// </summary>
        bool IsClanNameCheckOK = false;
        string checkedClanName = null;

        //------------------------------------------------------------------------
        #region -- 기본 메서드.
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            // The helpers are set up only when assigned in the inspector; the refresh methods
            // later use their fields without null checks.
            if (uiBasicInfo != null) uiBasicInfo.Init();
            if (uiPreview != null) uiPreview.Init();
            if (uiScrollView != null) uiScrollView.Init();
        }

        /// <summary>
        /// Order matters. The tab and toggles go back to the first mark type, and creation mode
        /// resets the selection before InitUI so the list highlights the default sample. RefreshUI
        /// runs last, so the button reflects the cleared name check and the input emptied by
        /// RefreshUI_BasicInfo.
        /// </summary>
        public override void EnterPopUp()
		{
            base.EnterPopUp();

            tab_selected = eClanMarkType.Mark1;
            IsClanNameCheckOK = false;
            
            Util.InitRadioBtnControl(this.uiTabButton, 0);

            // 생성 모드에서는 기본 마크로 채택.
            if (IsCreationMode)
                clanMark_selected.Init();

            InitUI(tab_selected);

            CheckCreateCondition();
			RefreshUI();
        }

        /// <summary>
        /// Resets the tween if there is one, then asks GlobalUI to close this popup instead of
        /// deactivating the object here.
        /// </summary>
        public override void ClosePopUp()
        {
            if (GetComponent<TweenHelper>() != null)
                GetComponent<TweenHelper>().Reset();

            if (GlobalUI.instance != null)
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_Change_Mark);
        }

        /// <summary>
        /// Builds one sample entry per index for the given type; for example, a count of 6 gives
        /// indices 0 to 5. It then reloads the grid and turns on the toggle of the child at the
        /// selected index. If that child or its toggle is missing, the exception is swallowed and
        /// nothing is highlighted.
        /// </summary>
        private void InitUI(eClanMarkType type)
        {
            // 마크 항목들을 생성하여 스크롤뷰에 로드.
            // 리스트 데이터 생성.
            int markLength = ClanUtil.GetMaxSampleCount(type);
            List<ClanMarkSampleInfo> dataList = new List<ClanMarkSampleInfo>();
            for (byte index = 0; index < markLength; index++)
            {
                ClanMarkSampleInfo item = new ClanMarkSampleInfo();
                item.type = type;
                item.index = index;
                dataList.Add(item);
            }
            
            RefreshUI_ClanMarkList(dataList);            
            
            try
            {
                Transform child = this.uiScrollView.grid.GetChild(clanMark_selected[tab_selected]);
                UIToggle toggle = child.GetComponent<UIToggle>();
                toggle.value = true;
            }
            catch
            { }
        }
        #endregion       
        
        /// <summary>
        /// Acts only in creation mode. Each condition row gets its text tinted white when the
        /// condition is met and grey when it is not, and the yes and no icons are switched to
        /// match. The gold text is built with the same 10000 that IsCreateConditionOK compares
        /// against.
        /// </summary>
        private void CheckCreateCondition()
        {
            if (!IsCreationMode) return;

            string conditionMet = "ffffff";
            string conditionNotMet = "808080";
            string msg;

            bool isCondition1_Met = this.IsCreateConditionOK(eCreateConditions.Rank);
            msg = Util.GetStringLanguageTable(9000);
            msg = UIUtil.BBColor(msg, (isCondition1_Met ? conditionMet : conditionNotMet));
            this.uiBasicInfo.created_Condition1.text = msg;
            this.uiBasicInfo.created_Condition1_Yes.SetActive(isCondition1_Met);
            this.uiBasicInfo.created_Condition1_No.SetActive(!isCondition1_Met);

            bool isCondition2_Met = this.IsCreateConditionOK(eCreateConditions.Gold);
            msg = Util.GetIntLanguageTable(9001, 10000);
            msg = UIUtil.BBColor(msg, (isCondition2_Met ? conditionMet : conditionNotMet));
            this.uiBasicInfo.created_Condition2.text = msg;
            this.uiBasicInfo.created_Condition2_Yes.SetActive(isCondition2_Met);
            this.uiBasicInfo.created_Condition2_No.SetActive(!isCondition2_Met);
        }

        /// <summary>
        /// Reads the current user on each call, so results follow changes to level and gold. Rank
        /// passes from rank index 2 upward, and gold passes at 10000 or more, so 9999 fails. The
        /// name check passes only if a check succeeded and the input still equals the checked name
        /// exactly. Any other value returns false.
        /// </summary>
        private bool IsCreateConditionOK(eCreateConditions cc)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User as User.User;
            if (cc == eCreateConditions.Rank)
            {
                int rankIndex = UIUtil.GetCurrRankIndex(user.Level);
                return (rankIndex >= 2);
            }
            else if (cc == eCreateConditions.Gold)
            {
                return (user.GOLD >= 10000);
            }
            else if (cc == eCreateConditions.ClanNameCheck)
            {
                return this.IsClanNameCheckOK && this.uiBasicInfo.input.value == this.checkedClanName;
            }
            return false;
        }
        

        /// <summary>
        /// Stores the chosen sample index for one mark part in the shared selection. It does not
        /// redraw, so RefreshUI_Preview must be called separately to show the change.
        /// </summary>
        public void SetMarkIndex(eClanMarkType type, byte index)
        {
            clanMark_selected[type] = index;
        }

        public int GetMarkIndex(eClanMarkType type)
        {
            return clanMark_selected[type];
        }

        #region -- UI Refresh 관련 메서드.
        private void RefreshUI()
        {
            RefreshUI_BasicInfo();
            RefreshUI_Preview();            
            RefreshUI_Button();
        }

        /// <summary>
        /// Runs on every open, so the input, the created notice and the created name are cleared
        /// each time and the placeholder text is reloaded.
        /// </summary>
        private void RefreshUI_BasicInfo()
        {
            this.uiBasicInfo.sub_CreateMode.SetActive(IsCreationMode);
            this.uiBasicInfo.sub_ChangeMode.SetActive(!IsCreationMode);
            this.uiBasicInfo.created_Notice.SetActive(false);

            this.uiBasicInfo.created_Name.text = string.Empty;

            this.uiBasicInfo.input.value = string.Empty;
            this.uiBasicInfo.input.defaultText = Util.GetStringLanguageTable(5000);
        }


        /// <summary>
        /// The button is on only when every condition passes, and the loop stops at the first
        /// failure. In change mode both button objects are left untouched.
        /// </summary>
        private void RefreshUI_Button()
        {
            if (IsCreationMode)
            {                
                bool buttonOK = true;
                for (int i = 0; i < (int)eCreateConditions.Count; i++)
                {
                    if (this.IsCreateConditionOK((eCreateConditions)i) == false)
                    {
                        buttonOK = false;
                        break;
                    }
                }

                this.uiBasicInfo.created_bt_On.SetActive(buttonOK);
                this.uiBasicInfo.created_bt_Off.SetActive(!buttonOK);
            }
        }

        /// <summary>
        /// Old items are deleted and the grid's children detached before new ones are added, so
        /// Reposition lays out only the new items. The scroll view is then moved back to its start.
        /// </summary>
        private void RefreshUI_ClanMarkList(List<ClanMarkSampleInfo> clanMarkList)
        {
            this.uiScrollView.lobbyGrid.DeleteAllChild();
            this.uiScrollView.grid.transform.DetachChildren();

            for (int i = 0; i < clanMarkList.Count; i++)
            {
                this.uiScrollView.lobbyGrid.AddClanMarkItem(clanMarkList[i]);
            }

            this.uiScrollView.grid.Reposition();
            this.uiScrollView.scrollView.ResetPosition();
        }

        /// <summary>
        /// Sprites come from the Mark1 and Mark2 entries of the selection, and colors from the
        /// Mark1_Color and Mark2_Color entries, each mapped through ClanUtil.
        /// </summary>
        public void RefreshUI_Preview()
        {
            this.uiPreview.mark_1.spriteName = ClanUtil.GetMarkSprite(eClanMarkType.Mark1, clanMark_selected.GetValue(eClanMarkType.Mark1));
            this.uiPreview.mark_2.spriteName = ClanUtil.GetMarkSprite(eClanMarkType.Mark2, clanMark_selected.GetValue(eClanMarkType.Mark2));
            this.uiPreview.mark_1.color = ClanUtil.GetMarkColor(eClanMarkType.Mark1, clanMark_selected.GetValue(eClanMarkType.Mark1_Color));
            this.uiPreview.mark_2.color = ClanUtil.GetMarkColor(eClanMarkType.Mark2, clanMark_selected.GetValue(eClanMarkType.Mark2_Color));
        }
        #endregion

        #region -- 서버 통신 관련 메서드.
        private void OnSend_CreateClan()
        {
            if (!IsCreationMode) return;

            StartCoroutine(_OnSend_CreateClan());
        }

        /// <summary>
        /// The local MyClan copy is filled with the name, master, local time and mark before any
        /// request. On success it confirms the creation and then reloads MyClan; the created notice
        /// with the tinted name shows only when that reload succeeds. The clan update message is
        /// sent whenever the first request succeeded, whatever the later two return. On failure
        /// MyClan is reset, an error is shown and the name check is cleared, so the button turns
        /// off. The UI blind is lifted on both paths.
        /// </summary>
        IEnumerator _OnSend_CreateClan()
        {
            bool isSuccess = false;
            User.User user = Core.Singleton.Get<GameRegistry>().User as User.User;
            // Whitespace in the typed name is converted to spaces before the name is sent and
            // stored.
            string clanName = Util.ConvertWhitespaceToSpaces(this.uiBasicInfo.input.value, true);
            string markInfo = clanMark_selected.ConvertToString();

            // 생성시에는 클라이언트에서 임의로 MyClan 변수를 수정한다. 
            ClanUtil.myClan.Init();
            ClanUtil.myClan.clanName = clanName;
            ClanUtil.myClan.masterName = user.NickName;
            ClanUtil.myClan.creationDate = DateTime.Now;
            ClanUtil.myClan.clanMarkInfo.CopyFrom(clanMark_selected);
            
            ClanUtil.BlindUI(true);
            // Each callback overwrites isSuccess, so every later branch sees only the result of
            // the most recent request.
            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanCreation(clanName, markInfo, (bool bSuccess) =>
            {
                isSuccess = bSuccess;
            }));
            if (isSuccess)
            {
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanCreationOK((bool bSuccess) =>
                {
                    isSuccess = bSuccess;
                    if (isSuccess)
                    {
                        LobbyUI.instance.MatchingUserInfo();
                    }
                }));

                // 클랜 생성을 완료하면 MyClan 정보 갱신.
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetMyClanInfo((bool bSuccess) =>
                {
                    isSuccess = bSuccess;
                    if (isSuccess)
                    {
                        // 클랜 생성이 모두 완료되었다면 다음 화면에서 클랜명을 보여줄 준비.                        
                        string clanNameTemp = UIUtil.BBColor(clanName, "a2d2fc");
                        this.uiBasicInfo.created_Name.text = Util.GetIntLanguageTable(331, clanNameTemp);

                        this.uiBasicInfo.created_Notice.SetActive(true);
                    }
                }));

                NetUtil.OnSend_NG_CLAN_UPDATE_REQ(user.USN, user.NickName, CLAN_UPDATE_TYPE.CUT_CREATE, 0);
            }
            else
            {                
                ClanUtil.myClan.Init();

                // 오류메세지 출력해주기.
                string errorMsg = Util.GetStringLanguageTable(9002);
                ClanUtil.ParseErrCode(errorMsg, eErrorCode.ERR_DATA);

                this.IsClanNameCheckOK = false;
                this.RefreshUI_Button();
            }
            ClanUtil.BlindUI(false);
        }

        private void OnSend_CheckClanName()
        {
            StartCoroutine(_OnSend_CheckClanName());
        }

        /// <summary>
        /// Clears the check flag first, so a failed or rejected check leaves creation blocked. A
        /// local validation error stops before any request is made. Otherwise the answer is handled
        /// in order: a successful request whose name is in checkClanNameList is rejected and the
        /// input cleared, a banned-name error is reported, and success or a no-data error passes
        /// and records the name.
        /// </summary>
        IEnumerator _OnSend_CheckClanName()
        {
            string clanName = this.uiBasicInfo.input.value;
            this.IsClanNameCheckOK = false;

            // 이름 검사 처리.
            string errorMsg = ClanUtil.VerifyClanName(clanName);
            if (string.IsNullOrEmpty(errorMsg) == false)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, errorMsg);
                this.RefreshUI_Button();
                yield break;
            }            
            
            bool bExist = false;
            ClanUtil.BlindUI(true);
            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanCheckClanName(clanName, (bool bSuccess) =>
            {
                if (bSuccess)
                {
                    bExist = checkClanNameList.Exists(x => x == clanName);
                }

                if (bExist)
                {
                    this.uiBasicInfo.input.value = string.Empty;
                    string temp = Util.GetStringLanguageTable(9003);
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, temp);
                }
                else if (Core.Presenter.Get<WebProcessor>().RecvInfo.logicErrorCode == eErrorCode.ERR_BAN_NICKNAME)
                {
                    string temp = Util.GetStringLanguageTable(9004);
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, temp);
                }
                else if (bSuccess || Core.Presenter.Get<WebProcessor>().RecvInfo.logicErrorCode == eErrorCode.ERR_NO_DATA)
                {
                    // The name passes when it is not in the list and not banned; an answer with no
                    // data (no clan has the name) passes too, a failed request does not.
                    this.IsClanNameCheckOK = true;
                    this.checkedClanName = clanName;
                    string temp = Util.GetStringLanguageTable(9005);
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, temp);
                }

                checkClanNameList.Clear();                
                this.RefreshUI_Button();
            }));
            ClanUtil.BlindUI(false);
        }
        #endregion

        #region -- 버튼 메서드.
        /// <summary>
        /// Switches which mark type is listed without changing the selection or the preview.
        /// </summary>
        public void OnClick_SampleTab(int n)
        {
            tab_selected = (eClanMarkType)n;
            InitUI(tab_selected);
        }

        /// <summary>
        /// Randomises the whole selection, then rebuilds the current tab's list so its highlight
        /// follows, and redraws the preview.
        /// </summary>
        public void OnClick_RandomMark()
        {
            clanMark_selected.Random();

            InitUI(tab_selected);
            RefreshUI_Preview();
        }
        
        public void OnClick_CheckClanName()
        {
            OnSend_CheckClanName();
        }

        /// <summary>
        /// Checks run in this order and stop at the first failure, each with its own message: rank,
        /// gold, a name check that still matches the input, then local validation of the current
        /// input.
        /// </summary>
        public void OnClick_CreateClan()
        {
            // 레벨 및 보유 골드 체크.
            if (!IsCreateConditionOK(eCreateConditions.Rank))
            {
                string temp = Util.GetStringLanguageTable(5046);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, temp);
                return;
            }

            // 이 시점에서는 무조건 적으로 골드를 체크해두는 걸로~.
            if (!IsCreateConditionOK(eCreateConditions.Gold))
            {
                string temp = Util.GetStringLanguageTable(123);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, temp);
                return;
            }

            // 중복체크 검사.
            if (!IsCreateConditionOK(eCreateConditions.ClanNameCheck))
            {                
                string temp = Util.GetStringLanguageTable(9006);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, temp);
                return;
            }

            // 이름 검사 처리.
            string errorMsg = ClanUtil.VerifyClanName(this.uiBasicInfo.input.value);
            if (string.IsNullOrEmpty(errorMsg) == false)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, errorMsg);
                return;
            }

            OnSend_CreateClan();
        }

        /// <summary>
        /// Closes this popup and refreshes the main clan screen so the new clan shows.
        /// </summary>
        public void OnClick_Created_Notice()
        {
            this.ClosePopUp();
            MainClan.instance.RefreshUI();
        }

        public void OnClick_Close()
        {
            this.ClosePopUp();
        }
        #endregion

        #region -- 클랜 정보 변경 관련 메서드.
        /// <summary>
        /// When the clan setting popup exists, copies the selection into its pending clan info and
        /// redraws its preview. This popup closes and the message shows either way.
        /// </summary>
        public void OnClick_Apply()
        {
            if (PopClan_ClanSetting.instance != null)
            {
                PopClan_ClanSetting.settingClanInfo.clanMarkInfo.CopyFrom(clanMark_selected);
                PopClan_ClanSetting.instance.RefreshUI_Preview();
            }

            this.ClosePopUp();

            string temp = Util.GetStringLanguageTable(9007);
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, temp);
        }
        #endregion
    }
}
