/*
 * Drives a Unity clan list page with three tabs: recommended clans, a name search and the player's
 * join requests. Each list is fetched by a coroutine around a WebProtocols call. The callback then
 * sorts the static clanList by the chosen column and direction, reselects the sort button, shows
 * or hides the empty-list message and rebuilds the grid rows and sort arrows. Awake registers the
 * first instance and resolves the controls of the three nested helper groups. Init must run after
 * Awake: it sets the tab, sort column and direction defaults, then requests the recommended list.
 * This class never adds entries to clanList; it only reorders and displays what the list holds
 * when a callback fires.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Clan
{
    public class MainClan_ListPage : MonoBehaviour {

        /// <summary>
        /// Set only by the first Awake to run. UI_TopbarInfo.Init reads this instance's
        /// uiTopbarButton, so it must be assigned before that Init.
        /// </summary>
        public static MainClan_ListPage instance = null;

        /// <summary>
        /// Static, so every instance shares one list. SortList replaces it with a new sorted list
        /// rather than reordering the existing one in place.
        /// </summary>
        public static  List<ClanInfo> clanList = new List<ClanInfo>();
        /// <summary>
        /// Holds one direction flag per sort column, indexed by eSortBy. Other columns' sorts also
        /// read these flags for their secondary keys. The flags are all false until Init sets them
        /// to true.
        /// </summary>
        bool[] bAscending = new bool[(int)eSortBy.Count];

        private eSortBy CurrentSortType { get; set; }
        private eTabType TabType { get; set; }
        /// <summary>
        /// The values index uiTabButton and match the argument of OnClick_Tab. Count only marks the
        /// number of tabs.
        /// </summary>
        public enum eTabType
        {
            Recommand = 0,
            JoinReq,

            Count,
        }
        /// <summary>
        /// The values index uiTopbarButton, bAscending and the four arrow arrays, and Count sizes
        /// all of them.
        /// </summary>
        public enum eSortBy
        {
            ClanName = 0,
            Tier,
            JoinType,
            MemberCount,

            Count,
        }
       
        /// <summary>
        /// Finds the search box, the on/off states of the search and refresh buttons, the count
        /// labels and the empty-list message by fixed paths under mainGO. The catch swallows any
        /// lookup failure, which leaves the failing field and every field after it unassigned.
        /// </summary>
        [System.Serializable]
        public class UI_PageInfo : ControlHelper
        {
            [HideInInspector]
            public UIInput input;
            [HideInInspector]
            public GameObject search_bt_On;
            [HideInInspector]
            public GameObject search_bt_Off;
            [HideInInspector]
            public GameObject refresh_bt_On;
            [HideInInspector]
            public GameObject refresh_bt_Off;
            [HideInInspector]
            public UILabel count;
            [HideInInspector]
            public UILabel maxCount;
            [HideInInspector]
            public UILabel message;
            public override void Init()
            {
                try
                {
                    input = GetUIControl<UIInput>(mainGO, "SubPage_01/Search/Search_Txt/Input_p");
                    search_bt_On = GetUIGameObject(mainGO, "SubPage_01/Search/Search_Txt/Search_Bt/Search_Bt_On");
                    search_bt_Off = GetUIGameObject(mainGO, "SubPage_01/Search/Search_Txt/Search_Bt/Search_Bt_Off");
                    refresh_bt_On = GetUIGameObject(mainGO, "SubPage_01/Refresh_Bt/Refresh_Bt_On");
                    refresh_bt_Off = GetUIGameObject(mainGO, "SubPage_01/Refresh_Bt/Refresh_Bt_Off");

                    count = GetUIControl<UILabel>(mainGO, "SubPage_02/Count/Curr_Count_Txt");
                    maxCount = GetUIControl<UILabel>(mainGO, "SubPage_02/Count/Max_Count_Txt");

                    message = GetUIControl<UILabel>(mainGO, "Message");
                }
                catch { }
            }
        }

        /// <summary>
        /// For each sort column, holds the up and down arrows in both the Active and Disabled
        /// branches of that column's toggle. uiTopbarButton needs at least eSortBy.Count entries.
        /// Otherwise the swallowed exception leaves the remaining slots null.
        /// </summary>
        [System.Serializable]
        public class UI_TopbarInfo : ControlHelper
        {
            [HideInInspector]
            public GameObject[] active_up;
            [HideInInspector]
            public GameObject[] active_down;

            [HideInInspector]
            public GameObject[] disabled_up;
            [HideInInspector]
            public GameObject[] disabled_down;

            public override void Init()
            {
                try
                {
                    active_up = new GameObject[(int)eSortBy.Count];
                    active_down = new GameObject[(int)eSortBy.Count];
                    disabled_up = new GameObject[(int)eSortBy.Count];
                    disabled_down = new GameObject[(int)eSortBy.Count];

                    for (int i = 0; i < (int)eSortBy.Count; ++i )
                    { 
                        // 활성화
                        active_up[i] = GetUIGameObject(instance.uiTopbarButton[i].gameObject, "Active/Up");
                        active_down[i] = GetUIGameObject(instance.uiTopbarButton[i].gameObject, "Active/Down");
                        // 비활성화
                        disabled_up[i] = GetUIGameObject(instance.uiTopbarButton[i].gameObject, "Disabled/Up");
                        disabled_down[i] = GetUIGameObject(instance.uiTopbarButton[i].gameObject, "Disabled/Down");
                    }                  
                }
                catch { }
            }
        }

        /// <summary>
        /// The scroll view is on mainGO itself, while LobbyGrid and UIGrid both come from its
        /// "Grid" child.
        /// </summary>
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
                catch { }
            }
        }


        // 컨트롤러
        public UIToggle[] uiTabButton;
        public UIToggle[] uiTopbarButton;
        public UI_PageInfo uiPageInfo;
        public UI_TopbarInfo uiTopbarInfo;
        public UI_ScrollView uiScrollView;
        
        /// <summary>
        /// The instance is assigned before the helpers' Init calls because the topbar lookup reads
        /// instance.uiTopbarButton.
        /// </summary>
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            if (uiPageInfo != null)
            {
                uiPageInfo.Init();
            }

            if (uiTopbarInfo != null)
            {
                uiTopbarInfo.Init();
            }

            if (uiScrollView != null)
            {
                uiScrollView.Init();
            }
        }

        /// <summary>
        /// The default sort is Tier with every direction flag true. The maximum count label is
        /// fixed at 10. The tab and sort radio buttons are selected before the first request goes
        /// out.
        /// </summary>
        public void Init()
        {
            TabType = eTabType.Recommand;
            CurrentSortType = eSortBy.Tier;

            // UI초기화
            uiPageInfo.maxCount.text = 10.ToString();
            for(int i = 0; i < bAscending.Length; ++i)
            {
                bAscending[i] = true;
            }
            
            Util.InitRadioBtnControl(uiTabButton, (int)TabType, false);
            Util.InitRadioBtnControl(uiTopbarButton, (int)CurrentSortType, false);   // AP랭크순
            OnSend_RecommandClanList();
        }

        // 갱신
        public void RefreshUI()
        {
            RefreshUI_Topbar();
            RefreshUI_ClanList(clanList);
        }
        /// <summary>
        /// Old rows are deleted and detached before the new ones are added. Reposition then lays
        /// out the new rows, and ResetPosition scrolls back to the top. Rows get the send-request
        /// flag only on the JoinReq tab.
        /// </summary>
        private void RefreshUI_ClanList(List<ClanInfo> clanList)
        {
            uiScrollView.lobbyGrid.DeleteAllChild();
            uiScrollView.grid.transform.DetachChildren();

            bool isSendRequest = TabType == eTabType.JoinReq;
            for (int i = 0; i < clanList.Count; ++i)
                uiScrollView.lobbyGrid.AddClanInfoItem(clanList[i], isSendRequest);
            
            uiScrollView.grid.Reposition();
            uiScrollView.scrollView.ResetPosition();
        }
        /// <summary>
        /// Sets the arrows of every column from its own flag, not just the current column. Each
        /// column's Active and Disabled branches show the same direction. The count label shows the
        /// size of the whole clanList.
        /// </summary>
        private void RefreshUI_Topbar()
        {
            // 활성화도 업데이틑 한다.
            for (int i = 0; i < bAscending.Length; ++i)
            {
                uiTopbarInfo.active_up[i].SetActive(bAscending[i]);
                uiTopbarInfo.active_down[i].SetActive(!bAscending[i]);

                uiTopbarInfo.disabled_up[i].SetActive(bAscending[i]);
                uiTopbarInfo.disabled_down[i].SetActive(!bAscending[i]);
            }

            uiPageInfo.count.text = clanList.Count.ToString();
        }

        // 네트워크
        void OnSend_RecommandClanList()
        {
            StartCoroutine(_OnSend_RecommandClanList());
        }
        /// <summary>
        /// isSuccess is written by the callback. The search box is cleared and gets its placeholder
        /// text back. The UI is blinded from before the grid is cleared until the web coroutine has
        /// finished.
        /// </summary>
        IEnumerator _OnSend_RecommandClanList()
        {
            bool isSuccess = false;
            ClanUtil.BlindUI(true);

            ShowMessage(false);

            uiPageInfo.input.value = string.Empty;
            uiPageInfo.input.defaultText = Util.GetStringLanguageTable(291);

            uiScrollView.lobbyGrid.DeleteAllChild();
            uiScrollView.grid.transform.DetachChildren();

            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanRecommandList((bool bSuccess) =>
            {
                isSuccess = bSuccess;
                string errMsg = Util.GetStringLanguageTable(9049);
                OnRecv_ClanList(isSuccess, errMsg);
            }));

            ClanUtil.BlindUI(false);
        }

        void OnSend_SearchClanList()
        {
            StartCoroutine(_OnSend_SearchClanList());
        }
        /// <summary>
        /// A non-empty result from VerifyClanName is an error message. It is shown in a popup and
        /// the coroutine ends before the UI is blinded. Unlike the recommended request, this one
        /// leaves the keyword in the search box.
        /// </summary>
        IEnumerator _OnSend_SearchClanList()
        {
            string keyword = uiPageInfo.input.value;
            string errorMsg = ClanUtil.VerifyClanName(keyword);
            if (string.IsNullOrEmpty(errorMsg) == false)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, errorMsg);
                yield break;
            }

            bool isSuccess = false;
            ClanUtil.BlindUI(true);

            ShowMessage(false);

            uiScrollView.lobbyGrid.DeleteAllChild();
            uiScrollView.grid.transform.DetachChildren();

            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanSearchList(keyword, (bool bSuccess) =>
            {
                isSuccess = bSuccess;
                string errMsg = Util.GetStringLanguageTable(9050);
                OnRecv_ClanList(isSuccess, errMsg);
            }));

            ClanUtil.BlindUI(false);
        }

        void OnSend_JoinClanList()
        {
            StartCoroutine(_OnSend_JoinClanList());
        }
        /// <summary>
        /// The count label is zeroed right away because the rows are cleared before the reply
        /// arrives. The search box is not touched.
        /// </summary>
        IEnumerator _OnSend_JoinClanList()
        {
            bool isSuccess = false;
            ClanUtil.BlindUI(true);
            ShowMessage(false);
            uiScrollView.lobbyGrid.DeleteAllChild();
            uiScrollView.grid.transform.DetachChildren();

            uiPageInfo.count.text = "0";

            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanJoinList((bool bSuccess) =>
            {
                isSuccess = bSuccess;
                string errMsg = Util.GetStringLanguageTable(9051);
                OnRecv_ClanList(isSuccess, errMsg);
            }));

            ClanUtil.BlindUI(false);
        }

        /// <summary>
        /// On failure the list is neither sorted nor the sort button reselected, but the rows are
        /// still rebuilt. The message is shown only when clanList is empty. For example, a
        /// successful reply with zero clans shows errMsg, while one with five clans hides it.
        /// </summary>
        void OnRecv_ClanList(bool bSuccess, string errMsg)
        {
            if (bSuccess)
            {
                SortList(CurrentSortType);
                Util.InitRadioBtnControl(uiTopbarButton, (int)CurrentSortType, false);
            }

            // 목록이 없다면 메시지 보이기
            ShowMessage(clanList.Count <= 0, errMsg);
            RefreshUI();
        }

        /// <summary>
        /// The text is always overwritten, so a hidden message still carries the last errMsg, and
        /// the default clears it.
        /// </summary>
        void ShowMessage(bool bShow, string errMsg = "")
        {
            // 추천 클랜이 없을 경우 메시지 뿌려줌
            uiPageInfo.message.gameObject.SetActive(bShow);
            uiPageInfo.message.text = errMsg;
        }

        /// <summary>
        /// The name order is built first; the ClanName case uses it directly. Tier and MemberCount
        /// pass their inverted flag to Order, so with the default true flags they run the opposite
        /// way to ClanName and JoinType. Every other case breaks ties with a second key and then
        /// with the name. For example, with all flags true, Tier passes false for aid points, false
        /// for member count and true for the name.
        /// </summary>
        void SortList(eSortBy sortBy)
        {
            if (sortBy >= eSortBy.Count)
                return;

            var c = clanList;
            var isAsc = bAscending[(int)sortBy];
            var result = c.Order(s => s.clanName, isAsc);
            switch (sortBy)
            {
                case eSortBy.ClanName:
                    clanList = result.ToList();
                    return;

                // 티어 순일 경우는 seasonAidPoint와 memberCount를 2차로 추후 정렬한다.
                case eSortBy.Tier:
                    result = c.Order(s => s.season_AidPoint, !isAsc).Then(s => s.memberCount, !bAscending[(int)eSortBy.MemberCount]);
                    break;

                case eSortBy.JoinType:
                    result = c.Order(s => s.joinType, isAsc).Then(s => s.memberCount, !bAscending[(int)eSortBy.MemberCount]);
                    break;

                case eSortBy.MemberCount:
                    result = c.Order(s => s.memberCount, !isAsc).Then(s => s.season_AidPoint, !bAscending[(int)eSortBy.Tier]);
                    break;
            }

            // 클랜 이름으로 2차 정렬
            clanList = result.Then(s => s.clanName, bAscending[(int)eSortBy.ClanName]).ToList();         
        }

        // Button Events
        public void OnClick_Tab(int n)
        {
            // Values other than the two tab indices are ignored, leaving TabType unchanged.
            if (n == (int)eTabType.Recommand)
            {
                TabType = eTabType.Recommand;
                OnSend_RecommandClanList();
            }
            else if (n == (int)eTabType.JoinReq)
            {
                TabType = eTabType.JoinReq;
                OnSend_JoinClanList();
            }
        }

        public void OnClick_CreateClan()
        {
            PopClan_ChangeMark.IsCreationMode = true;   // for creation
            GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_Change_Mark);
        }

        public void OnClick_Search()
        {
            OnSend_SearchClanList();
        }

        /// <summary>
        /// Always requests the recommended list, whichever tab is active, and leaves TabType as it
        /// is.
        /// </summary>
        public void OnClick_Refresh()
        {
            OnSend_RecommandClanList();
        }

        /// <summary>
        /// Pressing the current column's button flips its direction. Pressing a different column
        /// keeps that column's stored direction. For example, with Tier current and its flag true,
        /// pressing Tier sets the flag to false and re-sorts. The list is re-sorted locally, with
        /// no network request.
        /// </summary>
        public void OnClick_SortMember(int index)
        {
            if (index >= (int)eSortBy.Count)
                return;

            // 이미 같은 버튼을 눌렀을 경우 Asc를 거꿀로
            if ((int)CurrentSortType == index)
            {
                bAscending[index] = !bAscending[index];
            }

            CurrentSortType = (eSortBy)index;
            SortList(CurrentSortType);
            RefreshUI();
        }
    }
}
