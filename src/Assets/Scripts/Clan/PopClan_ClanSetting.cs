/*
 * Drives the clan settings pop-up. On entry it copies the player's clan record (ClanUtil.myClan)
 * into the shared draft settingClanInfo. It then shows either the master-only controls or their
 * disabled twins, depending on whether the player is clan master. Arrow clicks, the introduction
 * input and the mark editor change only the draft. Apply runs a coroutine that compares the draft
 * with myClan field by field and sends one change request per difference, always in the same
 * order. When every request succeeds the whole draft is copied over myClan and the pop-up closes;
 * on a failure the pop-up stays open.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;

namespace Assets.Scripts.Clan
{
    /// <summary>
    /// 클랜의 상세 설정 페이지
    /// </summary>
    public class PopClan_ClanSetting : PopUpPage
    {
        /// <summary>
        /// 세팅 페이지의 UI 인스턴스
        /// </summary>
        public static PopClan_ClanSetting instance = null;

        /// <summary>
        /// Groups the page's buttons as On/Off pairs; RefreshUI_ButtonInfo activates one object of
        /// each pair, the working one for the clan master and the disabled twin for everyone else,
        /// and picks between the disband and leave buttons the same way.
        /// </summary>
        [System.Serializable]
        /// <summary>
        /// 세팅 페이지의 버튼 UI
        /// </summary>
        public class UI_ButtonInfo : ControlHelper
        {
            /// <summary>
            /// 클랜 해체 버튼
            /// </summary>
            [HideInInspector]
            public GameObject breakupClan;

            /// <summary>
            /// 클랜 탈퇴 버튼
            /// </summary>
            [HideInInspector]
            public GameObject leaveClan;

            /// <summary>
            /// 클랜 마크 수정
            /// </summary>
            [HideInInspector]
            public GameObject changeMark_On;

            /// <summary>
            /// 클랜 마크 수정 (클랜장 아님)
            /// </summary>
            [HideInInspector]
            public GameObject changeMark_Off;

            /// <summary>
            /// 화살표 : 왼쪽 (가입 방식)
            /// </summary>
            [HideInInspector]
            public GameObject joinLeftArrow_On;

            /// <summary>
            /// 화살표 : 왼쪽 (클랜장 아님)
            /// </summary>
            [HideInInspector]
            public GameObject joinLeftArrow_Off;

            /// <summary>
            /// 화살표 : 우측 (가입 방식)
            /// </summary>
            [HideInInspector]
            public GameObject joinRightArrow_On;

            /// <summary>
            /// 화살표 : 우측 (클랜장 아님)
            /// </summary>
            [HideInInspector]
            public GameObject joinRightArrow_Off;

            /// <summary>
            /// 화살표 : 왼쪽 (계급 조건)
            /// </summary>
            [HideInInspector]
            public GameObject levelLeftArrow_On;

            /// <summary>
            /// 화살표 : 왼쪽 (클랜장 아님)
            /// </summary>
            [HideInInspector]
            public GameObject levelLeftArrow_Off;

            /// <summary>
            /// 화살표 : 우측 (계급 조건)
            /// </summary>
            [HideInInspector]
            public GameObject levelRightArrow_On;

            /// <summary>
            /// 화살표 : 우측 (클랜장 아님)
            /// </summary>
            [HideInInspector]
            public GameObject levelRightArrow_Off;

            /// <summary>
            /// 버튼 : 변경 적용/완료
            /// </summary>
            [HideInInspector]
            public GameObject apply_On;

            /// <summary>
            /// 버튼 : 변경 적용/완료 (클랜장 아님)
            /// </summary>
            [HideInInspector]
            public GameObject apply_Off;

            /// <summary>
            /// Finds each button under mainGO by its path in the prefab; each Off object is the
            /// sibling path ending in _Disabled.
            /// </summary>
            public override void Init()
            {
                // If any lookup throws, the empty catch skips the remaining assignments, so every
                // field after the failing path stays null.
                try
                {
                    breakupClan = GetUIGameObject(mainGO, "Breakup_Bt");
                    leaveClan = GetUIGameObject(mainGO, "Leave_Bt");
                    changeMark_On = GetUIGameObject(mainGO, "Mark_Preview/ChangeMark_Bt");
                    changeMark_Off = GetUIGameObject(mainGO, "Mark_Preview/ChangeMark_Bt_Disabled");
                    joinLeftArrow_On = GetUIGameObject(mainGO, "Join_G/Left_Bt");
                    joinLeftArrow_Off = GetUIGameObject(mainGO, "Join_G/Left_Bt_Disabled");
                    joinRightArrow_On = GetUIGameObject(mainGO, "Join_G/Right_Bt");
                    joinRightArrow_Off = GetUIGameObject(mainGO, "Join_G/Right_Bt_Disabled");
                    levelLeftArrow_On = GetUIGameObject(mainGO, "Level_G/Left_Bt");
                    levelLeftArrow_Off = GetUIGameObject(mainGO, "Level_G/Left_Bt_Disabled");
                    levelRightArrow_On = GetUIGameObject(mainGO, "Level_G/Right_Bt");
                    levelRightArrow_Off = GetUIGameObject(mainGO, "Level_G/Right_Bt_Disabled");
                    apply_On = GetUIGameObject(mainGO, "Apply_Bt");
                    apply_Off = GetUIGameObject(mainGO, "Apply_Bt_Disabled");
                }
                catch { }
            }
        }

        /// <summary>
        /// Holds the mark sprites, labels and introduction input that RefreshUI_ClanInfo and
        /// RefreshUI_Preview write from the draft record.
        /// </summary>
        [System.Serializable]
        /// <summary>
        /// 세팅 페이지의 정보 UI
        /// </summary>
        public class UI_ClanInfo : ControlHelper
        {
            /// <summary>
            /// 클랜 미리보기 마크 (뒤)
            /// </summary>
            [HideInInspector]
            public UISprite mark_1;

            /// <summary>
            /// 클랜 미리보기 마크 (앞)
            /// </summary>
            [HideInInspector]
            public UISprite mark_2;

            /// <summary>
            /// 클랜 이름
            /// </summary>
            [HideInInspector]
            public UILabel clanName;

            /// <summary>
            /// 가입 방식
            /// </summary>
            [HideInInspector]
            public UILabel joinType;

            /// <summary>
            /// 계급 조건
            /// </summary>
            [HideInInspector]
            public UILabel rankType;

            /// <summary>
            /// 클랜 소개
            /// </summary>
            [HideInInspector]
            public UIInput introductionInput;

            /// <summary>
            /// Resolves each control by path under mainGO; joinType and rankType both sit at a
            /// content/_Txt child, one under Join_G and one under Level_G, and a throw skips the
            /// rest as in UI_ButtonInfo.
            /// </summary>
            public override void Init()
            {
                try
                {
                    mark_1 = this.GetUIControl<UISprite>(mainGO, "Mark_Preview/Mark1");
                    mark_2 = this.GetUIControl<UISprite>(mainGO, "Mark_Preview/Mark2");
                    clanName = this.GetUIControl<UILabel>(mainGO, "Clan_Name/ClanName_Txt");
                    joinType = this.GetUIControl<UILabel>(mainGO, "Join_G/content/_Txt");
                    rankType = this.GetUIControl<UILabel>(mainGO, "Level_G/content/_Txt");
                    introductionInput = this.GetUIControl<UIInput>(mainGO, "Clan_Introduce");
                }
                catch { }
            }
        }

        /// <summary>
        /// Awake initialises a group only when it is not null, but the refresh methods use both
        /// groups without a check, so both have to be assigned in the Inspector.
        /// </summary>
        public UI_ButtonInfo uiButtonInfo;

        public UI_ClanInfo uiClanInfo;

        #region -- Awake --
        /// <summary>
        /// Only the first instance to wake registers itself in the static instance; a later one
        /// leaves the earlier reference in place.
        /// </summary>
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            if (uiButtonInfo != null)
            {
                uiButtonInfo.Init();
            }

            if (uiClanInfo != null)
            {
                uiClanInfo.Init();
            }
        }
        #endregion //-- Awake --

        #region -- EnterPopUp, ClosePopUp --
        /// <summary>
        /// InitUI has to run before RefreshUI because the refresh reads the draft; taking a fresh
        /// copy of myClan here also discards edits left unsaved from an earlier opening.
        /// </summary>
        public override void EnterPopUp()
        {
            base.EnterPopUp();

            InitUI();
            RefreshUI();
        }

        /// <summary>
        /// Resets the tween when a TweenHelper is attached, then asks GlobalUI to close this
        /// pop-up; the draft is left as it is until the next EnterPopUp overwrites it.
        /// </summary>
        public override void ClosePopUp()
        {
            if (GetComponent<TweenHelper>() != null)
            {
                GetComponent<TweenHelper>().Reset();
            }

            if (GlobalUI.instance != null)
            {
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_ClanSetting);
            }
        }
        #endregion // -- EnterPopUp, ClosePopUp --

        private void InitUI()
        {
            settingClanInfo.CopyFrom(ClanUtil.myClan);
        }

        /// <summary>
        /// Static draft of the settings, shared by every instance and kept after the pop-up closes;
        /// edits land here so that myClan keeps its current values until Apply succeeds.
        /// </summary>
        public static ClanInfo settingClanInfo = new ClanInfo();

        private void RefreshUI()
        {
            // The master flag is read once and passed to both refreshes, so the buttons and the
            // introduction's collider always agree on the player's role.
            bool bClanMaster = ClanUtil.myClan.IsClanMaster();

            RefreshUI_ButtonInfo(bClanMaster);
            RefreshUI_ClanInfo(bClanMaster);
            // The preview reads the draft's mark, which right after EnterPopUp equals myClan's
            // mark.
            RefreshUI_Preview();
        }

        private void RefreshUI_ClanInfo(bool bClanMaster)
        {
            uiClanInfo.clanName.text = settingClanInfo.clanName;
            // The input is filled from myClan rather than from the draft; the two match here only
            // because InitUI has just copied one into the other.
            uiClanInfo.introductionInput.value = ClanUtil.myClan.introduction;
            // The placeholder changes only when there is no introduction: a master gets
            // language-table entry 355, others get an empty string; otherwise defaultText keeps
            // whatever it held.
            if (string.IsNullOrEmpty(ClanUtil.myClan.introduction))
            {
                if (bClanMaster)
                {
                    uiClanInfo.introductionInput.defaultText = Util.GetStringLanguageTable(355);
                }
                else
                {
                    uiClanInfo.introductionInput.defaultText = string.Empty;
                }
            }
            // Both labels come from ClanUtil helpers that turn the draft's numeric join type and
            // join rank into display strings.
            uiClanInfo.joinType.text = ClanUtil.GetJoinTypeString(settingClanInfo.joinType);
            uiClanInfo.rankType.text = ClanUtil.GetJoinRankNameString(settingClanInfo.joinRank);
        }

        private void RefreshUI_ButtonInfo(bool bClanMaster)
        {
            uiButtonInfo.breakupClan.SetActive(bClanMaster);
            uiButtonInfo.leaveClan.SetActive(!bClanMaster);

            uiButtonInfo.changeMark_On.SetActive(bClanMaster);
            uiButtonInfo.changeMark_Off.SetActive(!bClanMaster);

            uiButtonInfo.joinLeftArrow_On.SetActive(bClanMaster);
            uiButtonInfo.joinLeftArrow_Off.SetActive(!bClanMaster);

            uiButtonInfo.joinRightArrow_On.SetActive(bClanMaster);
            uiButtonInfo.joinRightArrow_Off.SetActive(!bClanMaster);

            uiButtonInfo.levelLeftArrow_On.SetActive(bClanMaster);
            uiButtonInfo.levelLeftArrow_Off.SetActive(!bClanMaster);

            uiButtonInfo.levelRightArrow_On.SetActive(bClanMaster);
            uiButtonInfo.levelRightArrow_Off.SetActive(!bClanMaster);

            uiButtonInfo.apply_On.SetActive(bClanMaster);
            uiButtonInfo.apply_Off.SetActive(!bClanMaster);

            // The introduction input has no disabled twin, so switching off its collider is what
            // keeps non-masters from focusing it.
            uiClanInfo.introductionInput.GetComponent<Collider>().enabled = bClanMaster;
        }

        /// <summary>
        /// Each mark layer takes its sprite from its Mark entry and its tint from the matching
        /// _Color entry of the draft's clanMarkInfo, so calling it again redraws the preview from
        /// the draft's current mark.
        /// </summary>
        public void RefreshUI_Preview()
        {
            uiClanInfo.mark_1.spriteName = ClanUtil.GetMarkSprite(eClanMarkType.Mark1, settingClanInfo.clanMarkInfo[eClanMarkType.Mark1]);
            uiClanInfo.mark_1.color = ClanUtil.GetMarkColor(eClanMarkType.Mark1, settingClanInfo.clanMarkInfo[eClanMarkType.Mark1_Color]);
            uiClanInfo.mark_2.spriteName = ClanUtil.GetMarkSprite(eClanMarkType.Mark2, settingClanInfo.clanMarkInfo[eClanMarkType.Mark2]);
            uiClanInfo.mark_2.color = ClanUtil.GetMarkColor(eClanMarkType.Mark2, settingClanInfo.clanMarkInfo[eClanMarkType.Mark2_Color]);
        }

        private void OnSend_ChangeSetting()
        {
            StartCoroutine(_OnSend_ChangeSetting());
        }

        /// <summary>
        /// Sends one request per changed field, in turn, each awaited before the next. If any
        /// request fails, the local record is not overwritten and the pop-up stays open.
        /// </summary>
        private IEnumerator _OnSend_ChangeSetting()
        {
            // The blind covers the whole request sequence and is lowered before the failure check,
            // so it comes down on both the success and the failure path.
            ClanUtil.BlindUI(true);

            bool bChanged = false;
            bool bFailed = false;

            // Marks are compared through their string form, which is also the value sent, so the
            // mark counts as changed only when that string differs.
            string oldMark = ClanUtil.myClan.clanMarkInfo.ConvertToString();
            string newMark = settingClanInfo.clanMarkInfo.ConvertToString();
            if (oldMark != newMark)
            {
                bChanged = true;
                // Every callback ORs a failure into bFailed, so one failed request stays recorded
                // even if later ones succeed.
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanChangeSetting(1, newMark, delegate(bool bSuccess) { bFailed |= !bSuccess; }));
                // Unlike the other fields, the mark is copied into myClan and a
                // CUT_CLANMARK_CHANGED clan update is sent as soon as its own request succeeds, so
                // the new mark is kept even if a later request fails.
                if (!bFailed)
                {
                    ClanUtil.myClan.clanMarkInfo.CopyFrom(settingClanInfo.clanMarkInfo);

                    User.User user = Core.Singleton.Get<GameRegistry>().User;
                    NetUtil.OnSend_NG_CLAN_UPDATE_REQ(user.USN, user.NickName, CLAN_UPDATE_TYPE.CUT_CLANMARK_CHANGED, 0);
                }
            }
            // The later checks do not look at bFailed, so the remaining changed fields are still
            // sent after an earlier failure.
            if (ClanUtil.myClan.joinRank != settingClanInfo.joinRank)
            {
                bChanged = true;
                // Rank and join type are sent as their ToString text; for example, a draft
                // joinRank of 7 goes out as "7".
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanChangeSetting(2, settingClanInfo.joinRank.ToString(), delegate(bool bSuccess) { bFailed |= !bSuccess; }));
            }
            // The draft's introduction changes only through OnSubmit_Introduction, so this
            // compares myClan with the last accepted, whitespace-converted text.
            if (ClanUtil.myClan.introduction != settingClanInfo.introduction)
            {
                bChanged = true;
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanChangeSetting(4, settingClanInfo.introduction, delegate(bool bSuccess) { bFailed |= !bSuccess; }));
            }
            if (ClanUtil.myClan.joinType != settingClanInfo.joinType)
            {
                bChanged = true;
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanChangeSetting(5, settingClanInfo.joinType.ToString(), delegate(bool bSuccess) { bFailed |= !bSuccess; }));
            }

            ClanUtil.BlindUI(false);
            // On failure the coroutine stops here: myClan keeps its old values apart from a mark
            // already copied above, and the pop-up stays open with the draft's edits.
            if (bFailed) yield break;

            // This full copy is the only place where join rank, join type and introduction reach
            // myClan.
            ClanUtil.myClan.CopyFrom(settingClanInfo);
            ClosePopUp();

            // When nothing differed, no request was sent and the pop-up still closes, but no
            // message is shown.
            if (bChanged)
            {
                string strMsg = Util.GetStringLanguageTable(9087);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strMsg);
            }
        }

        /// <summary>
        /// Puts the mark editor in non-creation mode and seeds it with the draft's mark rather than
        /// myClan's, so unsaved mark edits carry over.
        /// </summary>
        public void OnClick_ChangeMark()
        {
            PopClan_ChangeMark.IsCreationMode = false;
            PopClan_ChangeMark.clanMark_selected.CopyFrom(settingClanInfo.clanMarkInfo);
            GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_Change_Mark);
        }

        public void OnClick_ChangeClanName()
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupClanName);
        }

        public void OnClick_BreakupClan()
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupBreakup);
        }

        public void OnClick_LeaveClan()
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupBreakup);
        }

        public void OnClick_JoinLeftArrow()
        {
            // Join type cycles through 0..2: stepping left from 0 gives -1, which wraps to 2.
            settingClanInfo.joinType--;
            if (settingClanInfo.joinType < 0) settingClanInfo.joinType = 2;

            uiClanInfo.joinType.text = ClanUtil.GetJoinTypeString(settingClanInfo.joinType);
        }

        public void OnClick_JoinRightArrow()
        {
            // Stepping right from 2 gives 3, which wraps to 0.
            settingClanInfo.joinType++;
            if (settingClanInfo.joinType > 2) settingClanInfo.joinType = 0;

            uiClanInfo.joinType.text = ClanUtil.GetJoinTypeString(settingClanInfo.joinType);
        }

        public void OnClick_LevelLeftArrow()
        {
            // Join rank cycles through 0..19: stepping left from 0 wraps to 19.
            settingClanInfo.joinRank--;
            if (settingClanInfo.joinRank < 0) settingClanInfo.joinRank = 19;

            uiClanInfo.rankType.text = ClanUtil.GetJoinRankNameString(settingClanInfo.joinRank);
        }

        public void OnClick_LevelRightArrow()
        {
            // Stepping right from 19 wraps to 0; only the draft and the label change, and no
            // request is sent until Apply.
            settingClanInfo.joinRank++;
            if (settingClanInfo.joinRank > 19) settingClanInfo.joinRank = 0;

            uiClanInfo.rankType.text = ClanUtil.GetJoinRankNameString(settingClanInfo.joinRank);
        }

        public void OnClick_Apply()
        {
            OnSend_ChangeSetting();
        }

        /// <summary>
        /// Handler for the disabled twins: instead of acting, it shows language-table message 5040.
        /// </summary>
        public void OnClick_DisableButton()
        {
            string strMsg = Util.GetStringLanguageTable(5040);
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strMsg);
        }

        public void OnSubmit_Introduction()
        {
            // Whitespace in the raw input is converted to spaces first, and this converted text,
            // not the raw value, is what gets checked and stored.
            string input = Util.ConvertWhitespaceToSpaces(uiClanInfo.introductionInput.value, true);
            string filtered = ClanUtil.CheckMessageString(input);
            
            // A non-empty result from CheckMessageString is shown as a message, the input is
            // rolled back to myClan's introduction, and the draft keeps its previous value.
            if (!string.IsNullOrEmpty(filtered))
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, filtered);
                uiClanInfo.introductionInput.value = ClanUtil.myClan.introduction;
            }
            else
            {
                // Only accepted text reaches the draft; myClan stays unchanged until Apply.
                settingClanInfo.introduction = input;
            }
        }

        public void OnClick_Close()
        {
            ClosePopUp();
        }
    }
}
