/*
 * Shows a clan's members in a sortable, searchable popup. EnterPopUp sets the sort to Position,
 * sets every column to ascending, and starts a coroutine. That coroutine empties the shared static
 * clanMemberList and the grid, then runs two web requests in sequence, and sorts and redraws when
 * the second succeeds. Sorting and searching read the static list, and sorting replaces it. Each
 * column's direction is kept in bAscending, indexed by the eSortBy value. The nested helpers find
 * NGUI controls by child path in Awake, and UI_TopbarInfo reaches the header buttons through the
 * static instance that Awake assigns just before.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Clan
{
	public class PopClan_MemberInfo : PopUpPage
	{
		/// <summary>
		/// The values double as indexes into uiTopbarButton and bAscending: the first six are the
		/// six header columns and Count is one past them.
		/// </summary>
		public enum eSortBy
		{
			Rank,
			Nickname,
			Position,
			Week_AidPoint,
			Season_AidPoint,
			Contact,
			Count
		}

		[Serializable]
		public class UI_PageInfo : ControlHelper
		{
			[HideInInspector]
			public UIInput input;

			[HideInInspector]
			public UILabel memberCount;

			public override void Init()
			{
				try
				{
					this.input = base.GetUIControl<UIInput>(base.mainGO, "SubPage_01/Search/Search_Txt/Input_p");
					this.memberCount = base.GetUIControl<UILabel>(base.mainGO, "SubPage_02/Count_Txt");
				}
				catch
				{
				}
			}
		}

		[Serializable]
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
					// The four arrays hold six entries each, one per header toggle, so
					// uiTopbarButton needs at least six elements; an exception from a short array
					// is swallowed and leaves later slots null.
					this.active_up = new GameObject[6];
					this.active_down = new GameObject[6];
					this.disabled_up = new GameObject[6];
					this.disabled_down = new GameObject[6];
					for (int i = 0; i < 6; i++)
					{
						this.active_up[i] = base.GetUIGameObject(PopClan_MemberInfo.instance.uiTopbarButton[i].gameObject, "Active/Up");
						this.active_down[i] = base.GetUIGameObject(PopClan_MemberInfo.instance.uiTopbarButton[i].gameObject, "Active/Down");
						this.disabled_up[i] = base.GetUIGameObject(PopClan_MemberInfo.instance.uiTopbarButton[i].gameObject, "Disabled/Up");
						this.disabled_down[i] = base.GetUIGameObject(PopClan_MemberInfo.instance.uiTopbarButton[i].gameObject, "Disabled/Down");
					}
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
					// The UIScrollView sits on mainGO itself, while LobbyGrid and UIGrid are both
					// taken from the same "Grid" child.
					this.scrollView = this.mainGO.GetComponent<UIScrollView>();
					this.lobbyGrid = base.GetUIControl<LobbyGrid>(this.mainGO, "Grid");
					this.grid = base.GetUIControl<UIGrid>(this.mainGO, "Grid");
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Set only by the first Awake to run; later instances leave it pointing at the first.
		/// </summary>
		public static PopClan_MemberInfo instance = null;

		public UIToggle[] uiTopbarButton;

		public PopClan_MemberInfo.UI_PageInfo uiPageInfo;

		public PopClan_MemberInfo.UI_TopbarInfo uiTopbarInfo;

		public PopClan_MemberInfo.UI_ScrollView uiScrollView;

		public static List<ClanMemberInfo> clanMemberList = new List<ClanMemberInfo>();

		private PopClan_MemberInfo.eSortBy CurrentSortType
		{
			get;
			set;
		}

		private void Awake()
		{
			if (PopClan_MemberInfo.instance == null)
			{
				PopClan_MemberInfo.instance = this;
			}
			if (this.uiPageInfo != null)
			{
				this.uiPageInfo.Init();
			}
			if (this.uiTopbarInfo != null)
			{
				this.uiTopbarInfo.Init();
			}
			if (this.uiScrollView != null)
			{
				this.uiScrollView.Init();
			}
		}

		public override void EnterPopUp()
		{
			base.EnterPopUp();
			// Position is index 2, so the third header toggle becomes the selected radio button.
			this.CurrentSortType = PopClan_MemberInfo.eSortBy.Position;
			Util.InitRadioBtnControl(this.uiTopbarButton, (int)this.CurrentSortType, false);
			this.InitUI();
			this.OnSend_MemberList();
		}

		public override void ClosePopUp()
		{
			if (base.GetComponent<TweenHelper>() != null)
			{
				base.GetComponent<TweenHelper>().Reset();
			}
			if (GlobalUI.instance != null)
			{
				GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_MemberInfo);
			}
		}

		private void InitUI()
		{
			for (int i = 0; i < this.bAscending.Length; i++)
			{
				this.bAscending[i] = true;
			}
		}

		public void RefreshUI()
		{
			this.RefreshUI_PageInfo();
			this.RefreshUI_Topbar();
			this.RefreshUI_ClanMemberList(PopClan_MemberInfo.clanMemberList);
		}

		private void RefreshUI_PageInfo()
		{
			// Count over the fixed cap of 50, e.g. 37 members gives "37/50"; the search box is
			// also cleared here.
			this.uiPageInfo.memberCount.text = PopClan_MemberInfo.clanMemberList.Count.ToString() + "/" + 50.ToString();
			this.uiPageInfo.input.value = string.Empty;
		}

		private void RefreshUI_Topbar()
		{
			for (int i = 0; i < this.bAscending.Length; i++)
			{
				// Each column shows its up graphic when its flag is true and its down graphic
				// otherwise, for both the active and disabled states.
				this.uiTopbarInfo.active_up[i].SetActive(this.bAscending[i]);
				this.uiTopbarInfo.active_down[i].SetActive(!this.bAscending[i]);
				this.uiTopbarInfo.disabled_up[i].SetActive(this.bAscending[i]);
				this.uiTopbarInfo.disabled_down[i].SetActive(!this.bAscending[i]);
			}
		}

		private void RefreshUI_ClanMemberList(List<ClanMemberInfo> cmList)
		{
			// DetachChildren unparents whatever is still under the grid transform, so Reposition
			// then lays out only the items added by the loop.
			this.uiScrollView.lobbyGrid.DeleteAllChild();
			this.uiScrollView.grid.transform.DetachChildren();
			for (int i = 0; i < cmList.Count; i++)
			{
				this.uiScrollView.lobbyGrid.AddClanMemberItem(cmList[i]);
			}
			this.uiScrollView.grid.Reposition();
			this.uiScrollView.scrollView.ResetPosition();
		}

		private void SortList(PopClan_MemberInfo.eSortBy sortBy)
		{
			List<ClanMemberInfo> list = PopClan_MemberInfo.clanMemberList;
			// flag is the chosen column's direction. The nickname key always uses bAscending[1],
			// both as the main key for a Nickname sort and as the tie-breaker for other columns,
			// which are given !flag. Example: right after EnterPopUp all flags are true, so
			// Position is ordered with false and ties with true.
			bool flag = this.bAscending[(int)sortBy];
			IOrderedEnumerable<ClanMemberInfo> source = GLOBAL.Order<ClanMemberInfo, string>(list, (ClanMemberInfo s) => s.nickname, this.bAscending[1]);
			switch (sortBy)
			{
			// The Nickname sort returns here, with no secondary key.
			case PopClan_MemberInfo.eSortBy.Nickname:
				PopClan_MemberInfo.clanMemberList = source.ToList<ClanMemberInfo>();
				return;
			case PopClan_MemberInfo.eSortBy.Rank:
				source = GLOBAL.Order<ClanMemberInfo, int>(list, (ClanMemberInfo s) => s.level, !flag);
				break;
			case PopClan_MemberInfo.eSortBy.Position:
				source = GLOBAL.Order<ClanMemberInfo, byte>(list, (ClanMemberInfo s) => s.position, !flag);
				break;
			case PopClan_MemberInfo.eSortBy.Week_AidPoint:
				source = GLOBAL.Order<ClanMemberInfo, uint>(list, (ClanMemberInfo s) => s.week_AidPoint, !flag);
				break;
			case PopClan_MemberInfo.eSortBy.Season_AidPoint:
				source = GLOBAL.Order<ClanMemberInfo, uint>(list, (ClanMemberInfo s) => s.season_AidPoint, !flag);
				break;
			case PopClan_MemberInfo.eSortBy.Contact:
				source = GLOBAL.Order<ClanMemberInfo, DateTime>(list, (ClanMemberInfo s) => s.visitDate, !flag);
				break;
			}
			// Adds nickname as a second key on top of the column ordering and stores the result as
			// a new list.
			PopClan_MemberInfo.clanMemberList = GLOBAL.Then<ClanMemberInfo, string>(source, (ClanMemberInfo s) => s.nickname, this.bAscending[1]).ToList<ClanMemberInfo>();
		}

		public void RemoveMemberInfo(long target_usn)
		{
			// Removal is skipped while the popup is hidden, so the list stays unchanged.
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			// Matches on usn, and only the first match is removed. RefreshUI redraws from the full
			// list in its existing order and clears the search box.
			ClanMemberInfo clanMemberInfo = PopClan_MemberInfo.clanMemberList.Find((ClanMemberInfo x) => x.usn.Equals(target_usn));
			if (clanMemberInfo != null)
			{
				PopClan_MemberInfo.clanMemberList.Remove(clanMemberInfo);
				this.RefreshUI();
			}
		}

		public void OnSend_MemberList()
		{
			base.StartCoroutine(this._OnSend_MemberList());
		}

		private IEnumerator _OnSend_MemberList()
		{
			// Both callbacks write isSuccess, so only the second request's result decides whether
			// the list is sorted and redrawn. The second request runs whatever the first returned,
			// and BlindUI wraps both.
			bool isSuccess = false;
			ClanUtil.BlindUI(true);
			// Emptying the list and the grid first keeps the old rows off screen while the
			// requests are pending.
			PopClan_MemberInfo.clanMemberList.Clear();
			this.RefreshUI_ClanMemberList(PopClan_MemberInfo.clanMemberList);
			yield return base.StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanMemberList(ClanUtil.myClan.clid, delegate(bool bSuccess)
			{
				isSuccess = bSuccess;
			}));
			yield return base.StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanMemberListEx(delegate(bool bSuccess)
			{
				isSuccess = bSuccess;
				if (isSuccess)
				{
					this.SortList(this.CurrentSortType);
					this.RefreshUI();
				}
			}));
			ClanUtil.BlindUI(false);
			yield break;
		}

		public void OnClick_SortMember(int index)
		{
			// Indexes of 6 or more, from Count upward, are ignored.
			if (index >= 6)
			{
				return;
			}
			// Clicking the column that is already selected reverses its direction. Clicking
			// another column reuses that column's stored flag. Example: with Position selected,
			// clicking 2 sets bAscending[2] to false, while clicking 4 sorts by weekly aid points
			// with bAscending[4].
			if ((int)this.CurrentSortType == index)
			{
				this.bAscending[index] = !this.bAscending[index];
			}
			this.CurrentSortType = (PopClan_MemberInfo.eSortBy)index;
			this.SortList(this.CurrentSortType);
			// The count label and search text are left as they are; only the arrows and rows are
			// redrawn.
			this.RefreshUI_Topbar();
			this.RefreshUI_ClanMemberList(PopClan_MemberInfo.clanMemberList);
		}

		public void OnClick_SearchMember()
		{
			string name = this.uiPageInfo.input.value;
			if (string.IsNullOrEmpty(name))
			{
				string stringLanguageTable = Util.GetStringLanguageTable(5064);
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, stringLanguageTable);
				return;
			}
			// An exact string.Equals match on nickname; only the first matching member is shown,
			// and the stored list is not changed.
			ClanMemberInfo clanMemberInfo = PopClan_MemberInfo.clanMemberList.Find((ClanMemberInfo x) => x.nickname.Equals(name));
			if (clanMemberInfo != null)
			{
				List<ClanMemberInfo> list = new List<ClanMemberInfo>();
				list.Add(clanMemberInfo);
				this.RefreshUI_ClanMemberList(list);
			}
			else
			{
				// When no member matches, a message is shown and the input is cleared.
				string stringLanguageTable2 = Util.GetStringLanguageTable(9010);
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, stringLanguageTable2);
				this.uiPageInfo.input.value = string.Empty;
			}
		}

		/// <summary>
		/// Fetches everything again but keeps the current sort column and directions.
		/// </summary>
		public void OnClick_Refresh()
		{
			this.OnSend_MemberList();
		}

		public void OnClick_Close()
		{
			this.ClosePopUp();
		}

		/// <summary>
		/// Six direction flags, one per eSortBy column; InitUI sets all of them to true on each
		/// entry.
		/// </summary>
		private bool[] bAscending = new bool[6];
	}
}
