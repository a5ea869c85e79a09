/*
 * Runs the clan donation pop-up. A click on a tier stores it in SelectedType and opens a
 * confirmation dialog. The confirm handler then sends that tier to the server in a coroutine,
 * which shows a success or failure message and raises ClanUtil's blind while it waits.
 * SelectedType is reset to the Count sentinel on every entry, so a confirm without a fresh pick
 * sends nothing.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Clan
{
    /// <summary>
    /// 클랜의 출석 페이지
    /// </summary>
    public class PopClan_Donation : PopUpPage
    {
        /// <summary>
        /// 출석 페이지의 UI 인스턴스
        /// </summary>
        public static PopClan_Donation instance = null;

        /// <summary>
        /// Finds its controls by path under mainGO; if a lookup throws, the empty catch skips the
        /// rest and leaves those fields null.
        /// </summary>
        [System.Serializable]
        /// <summary>
        /// 출석 페이지의 기본 UI
        /// </summary>
        public class UI_BasicInfo : ControlHelper
        {
            /// <summary>
            /// 생성 모드
            /// </summary>
            [HideInInspector]
            public GameObject sub_CreateMode;

            /// <summary>
            /// 생성한 클랜의 이름
            /// </summary>
            [HideInInspector]
            public UILabel created_Name;

            /// <summary>
            /// 체크 마크 : 출석 인원 수 조건
            /// </summary>
            [HideInInspector]
            public UISprite created_Condition2_No;

            public override void Init()
            {
                try
                {
                    sub_CreateMode = GetUIGameObject(mainGO, "Sub_CreateMode");
                    created_Name = this.GetUIControl<UILabel>(mainGO, "ClanName_Txt");
                    created_Condition2_No = this.GetUIControl<UISprite>(mainGO, "Icon_No");
                }
                catch { }
            }
        }

        /// <summary>
        /// Count is not a tier: it marks "nothing selected" and bounds the valid indices 0..2.
        /// </summary>
        public enum eDonationType
        {
            NormalType,
            PremiumType,
            SuperPremiumType,
            Count
        }

        [System.Serializable]
        /// <summary>
        /// 출석 페이지의 슬롯 리스트 UI
        /// </summary>
        public class UI_SlotInfo : ControlHelper
        {
            /// <summary>
            /// 생성 모드
            /// </summary>
            [HideInInspector]
            public GameObject sub_CreateMode;

            /// <summary>
            /// 생성한 클랜의 이름
            /// </summary>
            [HideInInspector]
            public UILabel created_Name;

            /// <summary>
            /// 체크 마크 : 출석 인원 수 조건
            /// </summary>
            [HideInInspector]
            public UISprite created_Condition2_No;

            public override void Init()
            {
                try
                {
                    sub_CreateMode = GetUIGameObject(mainGO, "Sub_CreateMode");
                    created_Name = this.GetUIControl<UILabel>(mainGO, "ClanName_Txt");
                    created_Condition2_No = this.GetUIControl<UISprite>(mainGO, "Icon_No");
                }
                catch { }
            }
        }

        public UI_BasicInfo uiBasicInfo;

        public UI_SlotInfo[] uiSlotInfo;

        /// <summary>
        /// Tier waiting for confirmation, with Count meaning none.
        /// </summary>
        eDonationType SelectedType;

        #region -- Awake --
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            if (uiBasicInfo != null)
            {
                uiBasicInfo.Init();
            }
            // Every entry of the Inspector array is initialised, and the loop reads
            // uiSlotInfo.Length without a null check, so the array has to be assigned.
            for (int i = 0; i < uiSlotInfo.Length; ++i )
            {
                uiSlotInfo[i].Init();
            }
        }
        #endregion //-- Awake --

        #region -- EnterPopUp, ClosePopUp --
        public override void EnterPopUp()
        {
            base.EnterPopUp();
            // Clearing the pick on entry keeps a choice made during an earlier opening from being
            // sent by a later confirm.
            SelectedType = eDonationType.Count;

            RefreshUI();
        }

        public override void ClosePopUp()
        {
            if (GetComponent<TweenHelper>() != null)
            {
                GetComponent<TweenHelper>().Reset();
            }

            if (GlobalUI.instance != null)
            {
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_Donation);
            }
        }
        #endregion // -- EnterPopUp, ClosePopUp --

        private void RefreshUI()
        {

        }

        private void OnSend_Donation()
        {
            // With no pick since entry, SelectedType is still Count and the confirm does nothing.
            if (SelectedType >= eDonationType.Count)
            {
                return;
            }
            StartCoroutine(_OnSend_Donation((int)SelectedType));
        }

        /// <summary>
        /// The tier is sent as its enum index: NormalType 0, PremiumType 1, SuperPremiumType 2.
        /// </summary>
        private IEnumerator _OnSend_Donation(int n)
        {
            // The blind is lowered only after the request coroutine finishes, whichever message
            // the callback showed.
            ClanUtil.BlindUI(true);

            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().ClanDonation(n,
            delegate(bool bSuccess)
            {
                // Each outcome shows its own language-table message; SelectedType is not cleared,
                // so another confirm sends the same tier again.
                if (bSuccess == true)
                {
                    string strMeg = Util.GetStringLanguageTable(9206);
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strMeg);
                }
                else
                {
                    string strMeg = Util.GetStringLanguageTable(9207);
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strMeg);
                }
            }));

            ClanUtil.BlindUI(false);
        }

        public void OnClick_Donation(int n)
        {
            // The int comes from the button's setup; values of 3 or more are ignored and leave the
            // previous pick in place.
            eDonationType eType = (eDonationType)n;
            if (eType >= eDonationType.Count)
            {
                return;
            }

            SelectedType = eType;

            string strMeg = Util.GetStringLanguageTable(9204);
            // Only the confirmation dialog opens here; the request itself is sent by
            // OnClick_Donation_OK.
            Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_ClanDonation(strMeg);
        }

        public void OnClick_Donation_OK()
        {
            OnSend_Donation();
        }

        public void OnClick_Close()
        {
            ClosePopUp();
        }
    }
}
