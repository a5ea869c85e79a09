/*
 * Six clan popups follow one pattern. Awake stores the first instance in a static field and
 * initializes the sub-panel helpers. EnterPopUp calls the base and fills the controls, and
 * ClosePopUp resets any TweenHelper and asks GlobalUI to close the popup by its EPopUpMenu value.
 * Server actions run as coroutines that blind the UI through ClanUtil, wait on a WebProtocols or
 * SFManager request whose callback reports success, show a localized message and unblind; all but
 * the reward claim then close the popup. Shared clan state lives in ClanUtil.myClan and
 * myClanSubInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Clan
{
    /// <summary>
    /// Disband or leave confirmation. A clan master must type the localized disband word and be the
    /// only member before the clan is disbanded; any other member gets a plain leave confirmation.
    /// </summary>
    public class PopClan_PopupBreakup : PopUpPage
    {
        /// <summary>
        /// Set by the first Awake only; a later instance does not overwrite it.
        /// </summary>
        public static PopClan_PopupBreakup instance = null;

        [System.Serializable]
        public class UI_SubInfo1 : ControlHelper
        {
            /// <summary>
            /// Looked up under the panel's mainGO by the name Input; if the lookup throws, the
            /// exception is swallowed and input stays null.
            /// </summary>
            [HideInInspector] public UIInput input = null;

            public override void Init()
            {
                try
                {
                    input = GetUIControl<UIInput>(mainGO, "Input");
                }
                catch
                {
                }
            }
        }
        [System.Serializable]
        public class UI_SubInfo2 : ControlHelper
        {
            public override void Init ()
            {
            }
        }

        /// <summary>
        /// Master panel holding the disband-word input, shown only when IsClanMaster is true.
        /// </summary>
        public UI_SubInfo1 uiSubInfo1;
        /// <summary>
        /// Non-master panel shown in place of uiSubInfo1; it needs no controls of its own.
        /// </summary>
        public UI_SubInfo2 uiSubInfo2;

        /// <summary>
        /// Localized word (string 9025) the master must type; loaded once in Awake and compared
        /// case-insensitively in OnClick_OK.
        /// </summary>
        string disband_string = string.Empty;

        /// <summary>
        /// Cached by InitUI on each opening so OnClick_OK chooses between disbanding and leaving
        /// without querying the clan again.
        /// </summary>
        bool IsClanMaster { get; set; }

        void Awake ()
        {
            if (instance == null) {
                instance = this;
            }

            // Helpers resolve their child controls here, before InitUI reads uiSubInfo1.input on
            // the first EnterPopUp.
            if (uiSubInfo1 != null) uiSubInfo1.Init();
            if (uiSubInfo2 != null) uiSubInfo2.Init();

            disband_string = Util.GetStringLanguageTable (9025);
        }

        public override void EnterPopUp ()
        {
            base.EnterPopUp();

            InitUI ();
            RefreshUI ();
        }

        /// <summary>
        /// Does not call the base implementation; the tween is rewound so the next opening starts
        /// from its initial state, and closing goes through GlobalUI with this popup's menu id.
        /// </summary>
        public override void ClosePopUp ()
        {
            if (GetComponent<TweenHelper>() != null)
                GetComponent<TweenHelper>().Reset ();

            if (GlobalUI.instance != null)
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_PopupBreakup);
        }

        private void InitUI ()
        {
            // Read on every opening, so a role change since the last opening is picked up.
            IsClanMaster = ClanUtil.myClan.IsClanMaster ();

            uiSubInfo1.mainGO.SetActive (IsClanMaster);
            uiSubInfo2.mainGO.SetActive (!IsClanMaster);

            // Clears any text typed during an earlier opening; the placeholder is string 9026, the
            // same text shown on a mismatch.
            uiSubInfo1.input.value = string.Empty;
            uiSubInfo1.input.defaultText = Util.GetStringLanguageTable (9026);
        }

        private void RefreshUI ()
        {
        }

        private void OnSend_ClanBreakOut ()
        {
            StartCoroutine( _OnSend_ClanBreakOut () );
        }
        /// <summary>
        /// The callback only records the outcome; because the yield waits for the request coroutine
        /// to finish, isSuccess is set before the branch below reads it.
        /// </summary>
        private IEnumerator _OnSend_ClanBreakOut ()
        {
            bool isSuccess = false;
            // Blinds input for the duration of the request; the matching BlindUI(false) below runs
            // on both outcomes.
            ClanUtil.BlindUI (true);

            yield return StartCoroutine ( Core.Presenter.Get<WebProtocols>().GetClanBreakOut (

                (bSuccess) =>
                {
                    isSuccess = bSuccess;
                }

            ));

            if (isSuccess)
            {
                // On success the main clan page is closed, message 9022 is shown, the cached clan
                // data is reset through myClan.Init and the clan chat history is cleared.
                if (MainClan.instance != null)
                    MainClan.instance.OnClick_Close ();

                string issueMessage = Util.GetStringLanguageTable (9022);
                GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);

                ClanUtil.myClan.Init();
                ClanUtil.ClearChattingMessage ();
            }
            else
            {
                string issueMessage = Util.GetStringLanguageTable (9023);
                // ParseErrCode receives the fallback text 9023 and the CommonUserNetLogic
                // category.
                ClanUtil.ParseErrCode (issueMessage, eErrorCode.CommonUserNetLogic);
            }
            // Unblind and close run whatever the outcome, so the popup does not stay open after a
            // send.
            ClanUtil.BlindUI (false);
            ClosePopUp ();
        }

        private void OnSend_ClanLeave ()
        {
            StartCoroutine( _OnSend_ClanLeave () );
        }
        private IEnumerator _OnSend_ClanLeave ()
        {
            bool isSuccess = false;
            ClanUtil.BlindUI (true);

            yield return StartCoroutine ( Core.Presenter.Get<WebProtocols>().GetClanLeave (

                (bSuccess) =>
                {
                    isSuccess = bSuccess;
                }

            ));

            if (isSuccess)
            {
                // Announces the departure over the game network with the user's own USN and
                // nickname and the CUT_LEAVE update type.
                Assets.Scripts.User.User myInfo = Core.Singleton.Get<GameRegistry>().User;
                GameNetwork.NetUtil.OnSend_NG_CLAN_UPDATE_REQ ((long)myInfo.USN, myInfo.NickName, CLAN_UPDATE_TYPE.CUT_LEAVE, 0);

                if (MainClan.instance != null)
                    MainClan.instance.OnClick_Close ();
                
                string issueMessage = Util.GetStringLanguageTable (9052);
                GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);

                // Resets the cached clan data through myClan.Init after the server accepted the
                // leave.
                ClanUtil.myClan.Init ();
            }
            else
            {
                string issueMessage = Util.GetStringLanguageTable (9023);
                ClanUtil.ParseErrCode (issueMessage, eErrorCode.CommonUserNetLogic);
            }
            ClanUtil.BlindUI (false);
            ClosePopUp ();
        }

        public void OnClick_OK ()
        {
            // Master path: input equal to string 9025 ignoring case, with memberCount 1, reaches
            // OnSend_ClanBreakOut. A mismatch shows 9026, and a match with memberCount 2 or more
            // shows 9027 without sending.
            if (IsClanMaster)
            {
                // ToLower on both sides makes the comparison case-insensitive; the text is not
                // trimmed, so surrounding spaces cause a mismatch.
                string input_text = uiSubInfo1.input.value.ToLower ();
                string disband = disband_string.ToLower ();
                if (input_text != disband)
                {
                    string issueMessage = Util.GetStringLanguageTable (9026);
                    GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);
                }
                else if (ClanUtil.myClan.memberCount > 1)
                {
                    string issueMessage = Util.GetStringLanguageTable (9027);
                    GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);
                }
                else
                {
                    OnSend_ClanBreakOut ();
                }
            }
            else
            {
                // Non-masters leave without any typed confirmation.
                OnSend_ClanLeave ();
            }
        }

        public void OnClick_Close ()
        {
            ClosePopUp ();
        }
    }

    /// <summary>
    /// Clan-name popup. Sub-panel 1 shows a coupon count and sub-panel 2 leads to the market;
    /// CouponCount decides which one is visible.
    /// </summary>
    public class PopClan_PopupClanName : PopUpPage
    {
        public static PopClan_PopupClanName instance = null;

        [System.Serializable]
        public class UI_SubInfo1 : ControlHelper
        {
            [HideInInspector] public UIInput input = null;
            /// <summary>
            /// Label named Count under mainGO; RefreshUI writes CouponCount into it.
            /// </summary>
            [HideInInspector] public UILabel couponCount = null;

            public override void Init()
            {
                try
                {
                    input = GetUIControl<UIInput>(mainGO, "Input");
                    couponCount = GetUIControl<UILabel>(mainGO, "Count");
                }
                catch
                {
                }
            }
        }
        [System.Serializable]
        public class UI_SubInfo2 : ControlHelper
        {
            public override void Init ()
            {
            }
        }

        public UI_SubInfo1 uiSubInfo1;
        public UI_SubInfo2 uiSubInfo2;

        /// <summary>
        /// Decides which sub-panel RefreshUI shows; InitUI sets it to 0 on every opening.
        /// </summary>
        int CouponCount { get; set; }

        void Awake ()
        {
            if (instance == null) {
                instance = this;
            }

            if (uiSubInfo1 != null) uiSubInfo1.Init();
            if (uiSubInfo2 != null) uiSubInfo2.Init();
        }

        public override void EnterPopUp ()
        {
            base.EnterPopUp();

            InitUI ();
            RefreshUI ();
        }

        public override void ClosePopUp ()
        {
            if (GetComponent<TweenHelper>() != null)
                GetComponent<TweenHelper>().Reset ();

            if (GlobalUI.instance != null)
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_PopupClanName);
        }

        private void InitUI ()
        {
            // Reset before RefreshUI, which EnterPopUp calls right after this.
            CouponCount = 0;
        }

        private void RefreshUI ()
        {
            // With CouponCount at 0, as InitUI leaves it, bGotoShop is false: uiSubInfo2 is shown
            // and uiSubInfo1 hidden, though its label still receives the count text.
            bool bGotoShop = (CouponCount > 0);
            uiSubInfo1.mainGO.SetActive (bGotoShop);
            uiSubInfo2.mainGO.SetActive (!bGotoShop);

            uiSubInfo1.couponCount.text = CouponCount.ToString ();
        }

        public void OnClick_CheckName ()
        {
        }

        public void OnClick_ChangeOK ()
        {
        }

        public void OnClick_GotoShopOK ()
        {
            // Closes this popup and the main clan page before queuing the market page with
            // argument 4.
            ClosePopUp ();

            MainClan.instance.ClosePage ();
            LobbyUI.instance.ChangeQueuePage(ELobbyPage.Market, 4);
        }

        public void OnClick_Close ()
        {
            ClosePopUp ();
        }
    }

    /// <summary>
    /// Edits the clan's main notice. Only a clan master of a valid clan can send a change, and the
    /// local notice is updated only after the server accepts it.
    /// </summary>
    public class PopClan_PopupMainNotice : PopUpPage
    {
        public static PopClan_PopupMainNotice instance = null;

        [System.Serializable]
        public class UI_Notice : ControlHelper
        {
            [HideInInspector] public UIInput input = null;

            public override void Init()
            {
                try
                {
                    input = GetUIControl<UIInput>(mainGO, "Input");
                }
                catch
                {
                }
            }
        }

        public UI_Notice uiNotice;

        void Awake ()
        {
            if (instance == null) {
                instance = this;
            }

            if (uiNotice != null) uiNotice.Init();
        }

        public override void EnterPopUp ()
        {
            base.EnterPopUp();

            InitUI ();
        }

        public override void ClosePopUp ()
        {
            if (GetComponent<TweenHelper>() != null)
                GetComponent<TweenHelper>().Reset ();

            if (GlobalUI.instance != null)
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_PopupMainNotice);
        }

        private void InitUI ()
        {
            // Seeds the input with the current notice so the master edits the existing text; a
            // null or empty notice becomes an empty string.
            if (string.IsNullOrEmpty (ClanUtil.myClan.notice)) {
                uiNotice.input.value = string.Empty;
            } else {
                uiNotice.input.value = ClanUtil.myClan.notice;
            }
            uiNotice.input.defaultText = Util.GetStringLanguageTable (9028);
        }

        private void OnSend_ChangeMainNotice ()
        {
            StartCoroutine ( _OnSend_ChangeMainNotice () );
        }
        private IEnumerator _OnSend_ChangeMainNotice ()
        {
            // Both checks exit without a message or blinding, leaving the popup open.
            if (!ClanUtil.myClan.IsValid ()) {
                yield break;
            }
            if (!ClanUtil.myClan.IsClanMaster ()) {
                yield break;
            }

            // Whitespace is normalized before comparison and validation, so the text that is saved
            // is the normalized form.
            string new_message = Util.ConvertWhitespaceToSpaces(uiNotice.input.value, true);
            // An unchanged notice closes the popup without a request. Since InitUI seeds the input
            // from the notice, confirming right after opening ends here unless normalization
            // alters the text.
            if (new_message == ClanUtil.myClan.notice) {
                OnClick_Close();
                yield break;
            }

            // A non-empty result is an error message to show; the input is then restored to the
            // current notice.
            string errMsg = ClanUtil.CheckMessageString(new_message);
            if(!String.IsNullOrEmpty(errMsg)) {
                uiNotice.input.value = ClanUtil.myClan.notice;
                GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, errMsg);
                yield break;
            }

            bool isSuccess = false; 
            // Blinding starts only after all early exits, so none of them leaves the UI blinded.
            ClanUtil.BlindUI (true);

            yield return StartCoroutine ( Core.Presenter.Get<WebProtocols>().GetClanChangeMainNotice (new_message,

                (bSuccess) =>
                {
                    isSuccess = bSuccess;
                    if (isSuccess)
                    {
                        // The local copy changes only on success, and MainClan.RefreshUI then
                        // redraws the page from it.
                        ClanUtil.myClan.notice = new_message;

                        string issueMessage = Util.GetStringLanguageTable (9029);
                        GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);

                        if (MainClan.instance != null)
                            MainClan.instance.RefreshUI ();
                    }
                    else
                    {
                        // On failure the input reverts to the stored notice and ParseErrCode
                        // reports with fallback text 9030.
                        uiNotice.input.value = ClanUtil.myClan.notice;

                        string issueMessage = Util.GetStringLanguageTable (9030);
                        ClanUtil.ParseErrCode (issueMessage, eErrorCode.CommonUserNetLogic);
                    }
                }
                    
                ));
            // Runs after the request completes on both outcomes; the popup closes before the blind
            // is lifted.
            OnClick_Close();

            ClanUtil.BlindUI (false);
        }

        public void OnClick_OK ()
        {
            OnSend_ChangeMainNotice ();
        }

        public void OnClick_Close ()
        {
            ClosePopUp ();
        }
    }

    /// <summary>
    /// Actions on one other user: accept or reject their clan join request, send them a friend
    /// request, or load their friend info and open their inventory page.
    /// </summary>
    public class PopClan_PopupMenuJoin : PopUpPage
    {
        public static PopClan_PopupMenuJoin instance = null;

        /// <summary>
        /// Callers must set target_usn and target_nickname before opening the popup; EnterPopUp and
        /// every action read them, and nothing here clears them.
        /// </summary>
        public static long target_usn = 0L;
        public static string target_nickname = string.Empty;

        public UILabel uiNickname = null;
        /// <summary>
        /// Exactly one of the two invite buttons is active, chosen by IsMyFriend in EnterPopUp.
        /// </summary>
        public GameObject uiInvite_Bt_On = null;
        public GameObject uiInvite_Bt_Off = null;

        bool IsMyFriend { get; set; }

        void Awake ()
        {
            if (instance == null) {
                instance = this;
            }
        }

        public override void EnterPopUp ()
        {
            base.EnterPopUp();

            uiNickname.text = target_nickname;
            // Recomputed on each opening; an existing friend sees the inactive invite button, and
            // OnSend_FriendInvite then skips the request.
            IsMyFriend = UIUtil.IsFriendStateForUser (target_usn, true, false);
            uiInvite_Bt_On.SetActive (!IsMyFriend);
            uiInvite_Bt_Off.SetActive (IsMyFriend);
        }

        public override void ClosePopUp ()
        {
            if (GetComponent<TweenHelper>() != null)
                GetComponent<TweenHelper>().Reset ();

            if (GlobalUI.instance != null)
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_PopupMenuJoin);
        }

        private void OnSend_JoinYesNo (bool bYes)
        {
            StartCoroutine ( _OnSend_JoinYesNo (bYes) );
        }
        private IEnumerator _OnSend_JoinYesNo (bool bYes)
        {
            bool isSuccess = false;
            ClanUtil.BlindUI (true);

            string issueMsg = string.Empty;
            // The nickname is wrapped in a color tag by UIUtil.BBColor and formatted into 9031 for
            // an accept or 9032 for a reject, before the request starts.
            string bb_nickname = UIUtil.BBColor (target_nickname, "e3a51a");
            if (bYes) {
                issueMsg = Util.GetIntLanguageTable (9031, new object[]{ bb_nickname });
            } else {
                issueMsg = Util.GetIntLanguageTable (9032, new object[]{ bb_nickname });
            }

            yield return StartCoroutine ( Core.Presenter.Get<WebProtocols>().GetClanJoinYesNo (target_usn, bYes,

                (bSuccess) =>
                {
                    isSuccess = bSuccess;
                }
                    
                ));

            if (isSuccess)
            {
                GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMsg);

                if (bYes) {
                    // Only an accepted request is announced over the game network, with type
                    // CUT_JOIN and the target's USN and nickname.
                    GameNetwork.NetUtil.OnSend_NG_CLAN_UPDATE_REQ (target_usn, target_nickname, CLAN_UPDATE_TYPE.CUT_JOIN, 2);
                }
            }
            else
            {
                string issueMessage = Util.GetStringLanguageTable (9033);
                ClanUtil.ParseErrCode (issueMessage, eErrorCode.CommonUserNetLogic);
            }

            // Runs on success and failure alike. If the join-request page is open, the first entry
            // with the target's USN is removed from the static joinReqList and the page redrawn,
            // so a handled request leaves the list.
            if (PopClan_Noticeboard_Sub3Page.instance != null)
            {
                if (PopClan_Noticeboard_Sub3Page.instance.gameObject.activeSelf)
                {
                    ClanMemberInfo deleteReq = PopClan_Noticeboard_Sub3Page.joinReqList.Find (x => x.usn.Equals(target_usn));
                    if (deleteReq != null)
                    {
                        PopClan_Noticeboard_Sub3Page.joinReqList.Remove (deleteReq);
                        PopClan_Noticeboard_Sub3Page.instance.RefreshUI ();
                    }
                }
            }

            ClanUtil.BlindUI (false);
            ClosePopUp ();
        }

        private void OnSend_FriendInvite ()
        {
            // An existing friend gets the ERR_EXIST_FRIEND_LIST message and the popup closes
            // without contacting the server.
            if (!IsMyFriend) {
                StartCoroutine ( _OnSend_FriendInvite() );
            } else {
                UIUtil.CheckFriendErrorCode (eErrorCode.ERR_EXIST_FRIEND_LIST, target_nickname);
                ClosePopUp ();
            }
        }
        private IEnumerator _OnSend_FriendInvite ()
        {
            ClanUtil.BlindUI (true);

            yield return StartCoroutine ( Core.Presenter.Get<SFManager>().AddFriend (target_usn, false,

                (bSuccessed) =>
                {
                    if (bSuccessed)
                    {
                        string bb_nickname = UIUtil.BBColor (target_nickname, "e3a51a");
                        string issueMessage = Util.GetIntLanguageTable (9020, new object[]{ bb_nickname });
                        GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);
                    }
                    else
                    {
                        // The failure reason comes from GameRegistry.errCode_Friend, read inside
                        // the callback after AddFriend finishes.
                        UIUtil.CheckFriendErrorCode (Core.Singleton.Get<GameRegistry>().errCode_Friend, target_nickname);
                    }
                }

            ));

            ClanUtil.BlindUI (false);
            ClosePopUp ();
        }

        private void OnSend_VisitUser ()
        {
            StartCoroutine( _OnSend_VisitUser() );
        }
        private IEnumerator _OnSend_VisitUser ()
        {
            bool isSuccess = false;
            ClanUtil.BlindUI (true);

            // The friend-info request must succeed before navigating; its callback only records
            // the outcome.
            yield return StartCoroutine ( Core.Presenter.Get<SFManager>().Get_FriendInfo (target_usn,
                (bSuccess) =>
                {
                    isSuccess = bSuccess;
                }

                ));
            if (isSuccess)
            {
                // On success the noticeboard popup is closed, LobbyUI.isFriendPage is set, and the
                // Inventory page is queued with MainClan locked as the previous page.
                if (PopClan_Noticeboard.instance != null) PopClan_Noticeboard.instance.ClosePopUp ();

                LobbyUI.instance.isFriendPage = true;
                LobbyUI.instance.ChangeQueuePageLockPrev (ELobbyPage.Inventory, ELobbyPage.MainClan, 0);
            }
            else
            {
                // On failure, the colored nickname is formatted into message 9021.
                string bb_nickname = UIUtil.BBColor (target_nickname, "e3a51a");
                string issueMessage = Util.GetIntLanguageTable (9021, new object[]{ bb_nickname });
                GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);
            }

            ClanUtil.BlindUI (false);
            ClosePopUp ();
        }

        public void OnClick_FriendInvite ()
        {
            OnSend_FriendInvite ();
        }

        public void OnClick_FriendVisit ()
        {
            OnSend_VisitUser ();
        }

        public void OnClick_JoinYes ()
        {
            OnSend_JoinYesNo (true);
        }
        public void OnClick_JoinNo ()
        {
            OnSend_JoinYesNo (false);
        }

        public void OnClick_Close ()
        {
            ClosePopUp ();
        }
    }

    /// <summary>
    /// Posts a new entry to the clan noticeboard. A master or admin of a valid clan can send it,
    /// and the input starts empty on each opening.
    /// </summary>
    public class PopClan_PopupNotice : PopUpPage
    {
        public static PopClan_PopupNotice instance = null;

        [System.Serializable]
        public class UI_Notice : ControlHelper
        {
            [HideInInspector] public UIInput input = null;

            public override void Init()
            {
                try
                {
                    input = GetUIControl<UIInput>(mainGO, "Input");
                }
                catch
                {
                }
            }
        }

        public UI_Notice uiNotice;

        void Awake ()
        {
            if (instance == null) {
                instance = this;
            }

            if (uiNotice != null) uiNotice.Init();
        }

        public override void EnterPopUp ()
        {
            base.EnterPopUp();

            InitUI ();
        }

        public override void ClosePopUp ()
        {
            if (GetComponent<TweenHelper>() != null)
                GetComponent<TweenHelper>().Reset ();

            if (GlobalUI.instance != null)
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_PopupNotice);
        }

        private void InitUI ()
        {
            // Unlike the main notice popup, no existing text is preloaded; the placeholder is
            // string 9034.
            uiNotice.input.value = string.Empty;
            uiNotice.input.defaultText = Util.GetStringLanguageTable (9034);
        }

        private void OnSend_ChangeNotice ()
        {
            StartCoroutine ( _OnSend_ChangeNotice() );
        }
        private IEnumerator _OnSend_ChangeNotice ()
        {
            if (!ClanUtil.myClan.IsValid ()) {
                yield break;
            }
            // Either role passes; anyone else leaves silently with the popup still open.
            if (!ClanUtil.myClan.IsClanMaster () && !ClanUtil.myClan.IsClanAdmin ()) {
                yield break;
            }

            string new_message = Util.ConvertWhitespaceToSpaces(uiNotice.input.value, true);
            string errMsg = string.Empty;
            // A null or empty normalized text gets message 9067 without reaching
            // CheckMessageString; any other text is validated by CheckMessageString.
            if (String.IsNullOrEmpty (new_message)) {
                errMsg = Util.GetStringLanguageTable (9067);
            } else {
                errMsg = ClanUtil.CheckMessageString (new_message);
            }

            if (!String.IsNullOrEmpty (errMsg))
            {
                // On an error the typed text is cleared, not restored, and the error message is
                // shown.
                uiNotice.input.value = string.Empty;
                GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, errMsg);
                yield break;
            }
            // Blinding begins only after validation passes, so the early exits do not leave the UI
            // blinded.
            ClanUtil.BlindUI (true);

            yield return StartCoroutine ( Core.Presenter.Get<WebProtocols>().GetClanChangeNotice (new_message,

                (bSuccess) =>
                {
                    // On success the noticeboard is redrawn by reselecting tab 0; a failure shows
                    // no message here.
                    if (bSuccess) {
                        PopClan_Noticeboard.instance.OnClick_Tab (0);
                    }
                }

                ));
            // Unblind and close run after the request on both outcomes.
            ClanUtil.BlindUI (false);
            ClosePopUp ();
        }

        public void OnClick_OK ()
        {
            OnSend_ChangeNotice ();
        }

        public void OnClick_Close ()
        {
            ClosePopUp ();
        }
    }

    /// <summary>
    /// Shows the clan's daily aid points against three reward tiers at 100, 250 and 400 points, and
    /// lets the player request a reward for a tier that has been reached and not yet claimed.
    /// </summary>
    public class PopClan_PopupReward : PopUpPage
    {
        public static PopClan_PopupReward instance = null;

        [System.Serializable]
        public class UI_BasicInfo : ControlHelper
        {
            [HideInInspector] public UILabel aidPoint_text = null;

            public override void Init()
            {
                try
                {
                    // Label at the child path Pop_Up/Aid_point_Txt; RefreshUI writes the current
                    // points over 800 into it.
                    aidPoint_text = GetUIControl<UILabel>(mainGO, "Pop_Up/Aid_point_Txt");
                }
                catch
                {
                }
            }
        }

        [System.Serializable]
        public class UI_ItemInfo : ControlHelper
        {
            [HideInInspector] public GameObject receipt = null;     // 활성시 받은상
            [HideInInspector] public GameObject closed = null;      // 활성시 비활성화
            [HideInInspector] public UILabel desc = null;

            public override void Init()
            {
                try
                {
                    // All lookups and the default states share one try block, so if any lookup
                    // throws, the remaining steps are skipped.
                    receipt = GetUIGameObject(mainGO, "Receipt");
                    closed = GetUIGameObject(mainGO, "Closed");
                    desc = GetUIControl<UILabel>(mainGO, "Desc");

                    receipt.SetActive(false);
                    closed.SetActive(true);
                }
                catch
                {
                }
            }

            /// <summary>
            /// Resets the tier to locked and unclaimed; RefreshUI calls it for every tier before
            /// reapplying the current points and claim count.
            /// </summary>
            public void InitUI ()
            {
                receipt.SetActive (false);
                closed.SetActive (true);
            }
        }

        public UI_BasicInfo uiBasicInfo;
        /// <summary>
        /// Tiers by index: 0 needs 100 points, 1 needs 250 and 2 needs 400; RefreshUI and
        /// OnClick_Reward index 0 to 2 directly.
        /// </summary>
        public UI_ItemInfo[] uiItemInfo;

        void Awake ()
        {
            if (instance == null) {
                instance = this;
            }

            if (uiBasicInfo != null) uiBasicInfo.Init();

            // Each tier's description is string 325 followed by its threshold, so index 1 gets the
            // text plus " 250"; an index past 2 keeps minAp at 0.
            string desc = Util.GetStringLanguageTable(325);
            for (int n = 0; n < uiItemInfo.Length; ++n)
            {
                uiItemInfo[n].Init ();

                int minAp = 0;
                if (n == 0)
                    minAp = 100;
                else if (n == 1)
                    minAp = 250;
                else if (n == 2)
                    minAp = 400;
                uiItemInfo[n].desc.text = desc + " " + minAp.ToString ();
            }
        }

        public override void EnterPopUp ()
        {
            base.EnterPopUp();

            RefreshUI ();
        }

        public override void ClosePopUp ()
        {
            if (GetComponent<TweenHelper>() != null)
                GetComponent<TweenHelper>().Reset ();

            if (GlobalUI.instance != null)
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_PopupReward);
        }

        private void RefreshUI ()
        {
            // Every tier is reset first so states from an earlier opening or claim do not linger.
            for (int n = 0; n < uiItemInfo.Length; ++n) {
                uiItemInfo [n].InitUI ();
            }

            uint cur_ap = ClanUtil.myClanSubInfo.daily_AidPoint;
            // The label reads current points over a fixed 800, for example "300/800".
            uiBasicInfo.aidPoint_text.text = cur_ap.ToString () + "/" + 800.ToString();

            // Example: 300 points with clanRewardCount 1 unlocks tiers 0 and 1 and marks only tier
            // 0 as claimed; tier 2 stays closed.
            if(cur_ap >= 400)   uiItemInfo[2].closed.SetActive(false);
            if(cur_ap >= 250)   uiItemInfo[1].closed.SetActive(false);
            if(cur_ap >= 100)   uiItemInfo[0].closed.SetActive(false);
            // clanRewardCount marks that many tiers as claimed, counting from tier 0.
            int rewardIndex = (int)ClanUtil.myClanSubInfo.clanRewardCount;
            if(rewardIndex >= 3)  uiItemInfo[2].receipt.SetActive(true);
            if(rewardIndex >= 2)  uiItemInfo[1].receipt.SetActive(true);
            if(rewardIndex >= 1)  uiItemInfo[0].receipt.SetActive(true);
        }

        private void OnSend_AidReward ()
        {
            StartCoroutine ( _OnSend_AidReward() );
        }
        private IEnumerator _OnSend_AidReward ()
        {
            ClanUtil.BlindUI (true);

            // The request carries no tier index. On success RefreshUI redraws from
            // ClanUtil.myClanSubInfo and message 9035 is shown; on failure ParseErrCode reports
            // with fallback 9036. The popup stays open either way.
            yield return StartCoroutine ( Core.Presenter.Get<WebProtocols>().ClanAidReward (

                (bSuccess) =>
                {
                    if (bSuccess) {
                        RefreshUI ();

                        string issueMessage = Util.GetStringLanguageTable (9035);
                        GlobalUI.instance.PopUpClick (EPopUpMenu.POP_Message, issueMessage);
                    } else {
                        string issueMessage = Util.GetStringLanguageTable (9036);
                        ClanUtil.ParseErrCode (issueMessage, eErrorCode.CommonUserNetLogic);
                    }
                }

                ));
            ClanUtil.BlindUI (false);
        }

        /// <summary>
        /// 리스트 받기.
        /// 활성화되어 있고, 비활성화 되어 있지 않은것들만 보상받기
        /// </summary>
        public void OnClick_Reward (int n)
        {
            // Tier n is claimable only when points reach its threshold and fewer than n+1 rewards
            // are claimed, so tiers are claimed in order. With 260 points and count 1, tier 1
            // passes, tier 0 is already claimed and tier 2 lacks points.
            uint cur_ap = ClanUtil.myClanSubInfo.daily_AidPoint;
            int rewardIndex = (int)ClanUtil.myClanSubInfo.clanRewardCount;

            if (n == 0) //100
            {
                if (cur_ap < 100 || rewardIndex >= 1)
                    return;
            } 
            else if (n == 1) //250
            {
                if (cur_ap < 250 || rewardIndex >= 2)
                    return;
            } 
            else if (n == 2) //400
            {
                if (cur_ap < 400 || rewardIndex >= 3)
                    return;
            }

            OnSend_AidReward ();
        }

        public void OnClick_Close ()
        {
            ClosePopUp ();
        }
    }
}
