/*
 * Shows the clan market. On entry it asks the server to refresh the shop when a refresh is pending
 * and the clan coin covers its cost; otherwise it just fetches the current list. Either path ends
 * by redrawing the coin label and the item grid from ClanUtil.myClanSubInfo and the static
 * clanShopItemList. A manual refresh checks the cost itself, and after a successful refresh it
 * also reloads the simple clan info before redrawing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Clan
{
    /// <summary>
    /// 클랜의 마켓 페이지
    /// </summary>
    public class PopClan_Market : PopUpPage
    {
        /// <summary>
        /// 마켓의 UI 인스턴스
        /// </summary>
        public static PopClan_Market instance = null;

        /// <summary>
        /// 클랜 마켓의 판매 아이템 리스트
        /// </summary>
        public static List<ClanShopItemInfo> clanShopItemList = new List<ClanShopItemInfo>();

        /// <summary>
        /// Holds only the coin label, which Init resolves by its full path under mainGO; a failed
        /// lookup is swallowed.
        /// </summary>
        [System.Serializable]
        /// <summary>
        /// 마켓의 기본 UI
        /// </summary>
        public class UI_BasicInfo : ControlHelper
        {
            /// <summary>
            /// 클랜 자금
            /// </summary>
            [HideInInspector]
            public UILabel clanCoin;

            public override void Init()
            {
                try
                {
                    clanCoin = this.GetUIControl<UILabel>(mainGO, "Maket_Top/Maket_Info/ClanCoin/Txt_P");
                }
                catch { }
            }
        }

        /// <summary>
        /// LobbyGrid and UIGrid are both taken from the same Grid child: the first adds the item
        /// entries, the second lays them out.
        /// </summary>
        [System.Serializable]
        /// <summary>
        /// 마켓의 스크롤뷰 UI
        /// </summary>
        public class UI_ScrollView : ControlHelper
        {
            /// <summary>
            /// 스크롤뷰
            /// </summary>
            [HideInInspector]
            public UIScrollView scrollView;

            /// <summary>
            /// 로비에서 사용되는 그리드
            /// </summary>
            [HideInInspector]
            public LobbyGrid lobbyGrid;

            /// <summary>
            /// 그리드 레이아웃
            /// </summary>
            [HideInInspector]
            public UIGrid grid;

            /// <summary>
            /// The scroll view is read from mainGO itself, not from a child.
            /// </summary>
            public override void Init()
            {
                try
                {
                    scrollView = mainGO.GetComponent<UIScrollView>();
                    lobbyGrid = this.GetUIControl<LobbyGrid>(mainGO, "Grid");
                    grid = this.GetUIControl<UIGrid>(mainGO, "Grid");
                }
                catch { }
            }
        }

        public UI_BasicInfo uiBasicInfo;

        public UI_ScrollView uiScrollView;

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

            if (uiScrollView != null)
            {
                uiScrollView.Init();
            }
        }
        #endregion //-- Awake --

        #region -- EnterPopUp, ClosePopUp --
        public override void EnterPopUp()
        {
            base.EnterPopUp();

            OnSend_ShopList();
        }

        public override void ClosePopUp()
        {
            if (GetComponent<TweenHelper>() != null)
            {
                GetComponent<TweenHelper>().Reset();
            }

            if (GlobalUI.instance != null)
            {
                GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_Market);
            }
        }
        #endregion // -- EnterPopUp, ClosePopUp --

        /// <summary>
        /// Always redraws from the shared static list and myClanSubInfo, so after a failed request
        /// it shows whatever those still hold.
        /// </summary>
        public void RefreshUI()
        {
            RefreshUI_BasicInfo();
            RefreshUI_ShopList(clanShopItemList);
        }

        public void RefreshUI_BasicInfo()
        {
            uiBasicInfo.clanCoin.text = ClanUtil.myClanSubInfo.clanCoin.ToString();
        }

        private void RefreshUI_ShopList(List<ClanShopItemInfo> csiList)
        {
            // Detaching the children right away keeps the old entries out of the layout done
            // below, whatever DeleteAllChild does with them.
            uiScrollView.lobbyGrid.DeleteAllChild();
            uiScrollView.grid.transform.DetachChildren();

            for (int i = 0; i < csiList.Count; ++i )
            {
                uiScrollView.lobbyGrid.AddClanShopItem(csiList[i]);
            }

            // Reposition lays out the new entries, and ResetPosition moves the view back so the
            // list starts at its first item.
            uiScrollView.grid.Reposition();
            uiScrollView.scrollView.ResetPosition();
        }

        private void OnSend_ShopList()
        {
            // A refresh is sent on entry only when one is pending and the coin covers the cost for
            // the current refresh count; for example, with a cost of 300, a balance of 500
            // refreshes while 200 falls back to the plain list.
            if (ClanUtil.myClanSubInfo.bNeedShopRefresh
                && (long)ClanUtil.myClanSubInfo.clanCoin >= ClanUtil.GetShopRefreshCost((int)ClanUtil.myClanSubInfo.shopRefreshCount))
            {
                // The pending flag is cleared before the request starts, so reopening the market
                // does not trigger a second refresh.
                ClanUtil.myClanSubInfo.bNeedShopRefresh = false;
                StartCoroutine(_OnSend_ShopRefresh());
            }
            else
            {
                StartCoroutine(_OnSend_ShopList());
            }
        }

        private IEnumerator _OnSend_ShopList()
        {
            bool isSuccess = false;
            ClanUtil.BlindUI(true);

            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().ClanShopList(delegate(bool bSuccess)
            {
                isSuccess = bSuccess;
            }));

            // A failed fetch only shows message 9008; the grid is still rebuilt from the existing
            // list.
            if (isSuccess == false)
            {
                string strMsg = Util.GetStringLanguageTable(9008);
                ClanUtil.ParseErrCode(strMsg, eErrorCode.ErrMessageMsg);
            }

            RefreshUI();

            ClanUtil.BlindUI(false);
        }

        private void OnSend_ShopRefresh()
        {
            StartCoroutine(_OnSend_ShopRefresh());
        }

        private IEnumerator _OnSend_ShopRefresh()
        {
            // The cost is checked again here because OnClick_ShopRefresh reaches this path without
            // OnSend_ShopList; when the coin falls short, the method exits before raising the
            // blind, so there is nothing to lower.
            int cost = ClanUtil.GetShopRefreshCost((int)ClanUtil.myClanSubInfo.shopRefreshCount);
            if ((long)ClanUtil.myClanSubInfo.clanCoin < cost)
            {
                string strMsg = Util.GetStringLanguageTable(5056);
                ClanUtil.ParseErrCode(strMsg, eErrorCode.ErrMessageMsg);
                yield break;
            }

            bool isSuccess = false;
            ClanUtil.BlindUI(true);

            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().ClanShopRefresh(delegate(bool bSuccess)
            {
                isSuccess = bSuccess;
            }));

            // The clan info reload runs only after a successful refresh and reuses isSuccess, so
            // message 9009 appears if either step fails.
            if (isSuccess == true)
            {
                yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetMyClanInfo_Simple(delegate(bool bSuccess)
                {
                    isSuccess = bSuccess;
                }));
            }

            if (isSuccess == false)
            {
                string strMsg = Util.GetStringLanguageTable(9009);
                ClanUtil.ParseErrCode(strMsg, eErrorCode.ErrMessageMsg);
            }

            // The redraw runs on every path past the cost check, whether the requests succeeded or
            // not.
            RefreshUI();

            ClanUtil.BlindUI(false);
        }

        public void OnClick_ShopRefresh()
        {
            OnSend_ShopRefresh();
        }

        public void OnClick_Close()
        {
            ClosePopUp();
        }
    }
}
