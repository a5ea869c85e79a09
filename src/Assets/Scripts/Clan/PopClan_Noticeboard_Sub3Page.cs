/*
 * Lists pending clan join requests with a count and three sortable columns: rank, nickname and
 * request time. Awake stores the first instance in a static field before initialising the top bar,
 * whose arrow lookups read that instance's toggle buttons. Init resets sorting to nickname with
 * every direction flag true and empties the static joinReqList. A tab click runs two requests in
 * sequence, sorts when the second one succeeds, then redraws; a header click re-sorts and redraws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{
	public class PopClan_Noticeboard_Sub3Page : MonoBehaviour
	{
		public UIToggle[]								uiTopbarButton;
		public PopClan_Noticeboard_Sub3Page.UI_PageInfo			uiPageInfo;
		public PopClan_Noticeboard_Sub3Page.UI_TopbarInfo		uiTopbarInfo;
		public PopClan_Noticeboard_Sub3Page.UI_ScrollView		uiScrollView;

		private PopClan_Noticeboard parent;

		/// <summary>
		/// Holds one direction flag per sortable column, indexed by the first three eSortBy values;
		/// the Nickname flag at index 1 also sets the direction of the nickname tie-break for the
		/// other columns.
		/// </summary>
		private bool[] bAscending = new bool[3];
		private PopClan_Noticeboard_Sub3Page.eSortBy CurrentSortType
		{
			get;
			set;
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

			public UI_TopbarInfo()
			{
			}

			public override void Init()
			{
				try
				{
					this.active_up = new GameObject[3];
					this.active_down = new GameObject[3];
					this.disabled_up = new GameObject[3];
					this.disabled_down = new GameObject[3];

					for (int i = 0; i < 3; i++)
					{
						// Each column's toggle holds four arrow objects: Up and Down children
						// under both Active and Disabled.
						this.active_up[i] = base.GetUIGameObject(PopClan_Noticeboard_Sub3Page.instance.uiTopbarButton[i].gameObject, "Active/Up");
						this.active_down[i] = base.GetUIGameObject(PopClan_Noticeboard_Sub3Page.instance.uiTopbarButton[i].gameObject, "Active/Down");
						this.disabled_up[i] = base.GetUIGameObject(PopClan_Noticeboard_Sub3Page.instance.uiTopbarButton[i].gameObject, "Disabled/Up");
						this.disabled_down[i] = base.GetUIGameObject(PopClan_Noticeboard_Sub3Page.instance.uiTopbarButton[i].gameObject, "Disabled/Down");
					}
				}
				catch
				{
				}
			}
		}

		[Serializable]
		public class UI_PageInfo : ControlHelper
		{
			[HideInInspector]
			public UILabel joinUserCount;

			public UI_PageInfo()
			{
			}

			public override void Init()
			{
				try
				{
					this.joinUserCount = base.GetUIControl<UILabel>(this.mainGO, "joinUserCount_Txt");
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

			public UI_ScrollView()
			{
			}

			public override void Init()
			{
				try
				{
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
		/// Count equals the number of sortable columns, 3, which matches the length of bAscending
		/// and of the top bar arrays.
		/// </summary>
		public enum eSortBy
		{
			Rank,
			Nickname,
			JoinReqTime,
			Count
		}

		public static PopClan_Noticeboard_Sub3Page instance = null;

		public static List<ClanMemberInfo> joinReqList = new List<ClanMemberInfo>();

		private void Awake()
		{
			// Only the first page to wake becomes instance; uiTopbarInfo.Init below reads it, so
			// this assignment must come first.
			if (PopClan_Noticeboard_Sub3Page.instance == null)
			{
				PopClan_Noticeboard_Sub3Page.instance = this;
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

		public void Init(PopClan_Noticeboard p)
		{
			this.parent = p;
			// Starting on Nickname means the first click on Nickname flips its flag, while a first
			// click on another column keeps that column's true flag.
			this.CurrentSortType = PopClan_Noticeboard_Sub3Page.eSortBy.Nickname;
			Util.InitRadioBtnControl(this.uiTopbarButton, (int)this.CurrentSortType, false);
			for (int i = 0; i < this.bAscending.Length; i++)
			{
				this.bAscending[i] = true;
			}
			PopClan_Noticeboard_Sub3Page.joinReqList.Clear();
			this.RefreshUI();
		}

		public void RefreshUI()
		{
			this.RefreshUI_Topbar();
			this.RefreshUI_JoinList(PopClan_Noticeboard_Sub3Page.joinReqList);
		}

		private void RefreshUI_Topbar()
		{
			for (int i = 0; i < this.bAscending.Length; i++)
			{
				// Up arrows show when a column's flag is true and down arrows otherwise, for both
				// the active and the disabled look.
				this.uiTopbarInfo.active_up[i].SetActive(this.bAscending[i]);
				this.uiTopbarInfo.active_down[i].SetActive(!this.bAscending[i]);
				this.uiTopbarInfo.disabled_up[i].SetActive(this.bAscending[i]);
				this.uiTopbarInfo.disabled_down[i].SetActive(!this.bAscending[i]);
			}
		}

		private void RefreshUI_JoinList(List<ClanMemberInfo> joinList)
		{
			// The count comes from the static list, not the argument, but every caller passes that
			// same list.
			this.uiPageInfo.joinUserCount.text = PopClan_Noticeboard_Sub3Page.joinReqList.Count.ToString();
			this.uiScrollView.lobbyGrid.DeleteAllChild();
			this.uiScrollView.grid.transform.DetachChildren();
			for (int i = 0; i < joinList.Count; i++)
			{
				this.uiScrollView.lobbyGrid.AddBoardJoinReqItem(joinList[i]);
			}
			this.uiScrollView.grid.Reposition();
			this.uiScrollView.scrollView.ResetPosition();
		}

		private void SortList(PopClan_Noticeboard_Sub3Page.eSortBy sortBy)
		{
			List<ClanMemberInfo> sourceList = PopClan_Noticeboard_Sub3Page.joinReqList;
			bool flag = this.bAscending[(int)sortBy];
			// The nickname ordering is built up front; the Nickname case returns it as is, and the
			// other cases replace it and then add nickname as a tie-break.
			IOrderedEnumerable<ClanMemberInfo> query = sourceList.Order((ClanMemberInfo s) => s.nickname, this.bAscending[1]);
			switch (sortBy)
			{
			case PopClan_Noticeboard_Sub3Page.eSortBy.Nickname:
				PopClan_Noticeboard_Sub3Page.joinReqList = query.ToList<ClanMemberInfo>();
				return;
			case PopClan_Noticeboard_Sub3Page.eSortBy.Rank:
				// Rank passes the negated flag, so for the same flag value it runs in the opposite
				// sense to JoinReqTime; right after Init, Rank passes false and JoinReqTime passes
				// true.
				query = sourceList.Order((ClanMemberInfo s) => s.level, !flag);
				break;
			case PopClan_Noticeboard_Sub3Page.eSortBy.JoinReqTime:
				query = sourceList.Order((ClanMemberInfo s) => s.joinDate, flag);
				break;
			}
			// A new list is assigned to the static field rather than sorting the old one in place.
			PopClan_Noticeboard_Sub3Page.joinReqList = query.Then((ClanMemberInfo s) => s.nickname, this.bAscending[1]).ToList<ClanMemberInfo>();
		}

		public void OnClick_SortMember(int index)
		{
			// Indexes of 3 or more are ignored because bAscending has only three slots.
			if (index >= 3)
			{
				return;
			}
			// A repeat click flips the column's direction; e.g. clicking Nickname twice from Init
			// goes true, false, true, while switching to Rank keeps Rank's stored flag.
			if ((int)this.CurrentSortType == index)
			{
				this.bAscending[index] = !this.bAscending[index];
			}
			this.CurrentSortType = (PopClan_Noticeboard_Sub3Page.eSortBy)index;
			this.SortList(this.CurrentSortType);
			this.RefreshUI_Topbar();
			this.RefreshUI_JoinList(PopClan_Noticeboard_Sub3Page.joinReqList);
		}

		private void OnSend_JoinlistReq()
		{
			base.StartCoroutine(this._OnSend_JoinlistReq());
		}

		private IEnumerator _OnSend_JoinlistReq()
		{
				bool isSuccess = false;
				ClanUtil.BlindUI(true);
				this.parent.ShowMessage(false, string.Empty);
				PopClan_Noticeboard_Sub3Page.joinReqList.Clear();
				this.RefreshUI_JoinList(PopClan_Noticeboard_Sub3Page.joinReqList);

		        // The first request's callback ignores its result; only the extended request's
		        // result decides whether the list is re-sorted.
		        yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanJoinlistReq(delegate (bool bSuccess)
					{
						return;
					}));
		
				yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanJoinlistReqEx(delegate (bool bSuccess)
					{
						isSuccess = bSuccess;
						if (isSuccess)
						{
							// Reapplies the current column and direction to whatever joinReqList
							// now holds, before RefreshUI draws it.
							this.SortList(this.CurrentSortType);
						}
						return;
					}));
		    
				this.RefreshUI();
				string text = Util.GetStringLanguageTable(9056);
				// The message with string id 9056 appears only when no join requests remain in the
				// list.
				this.parent.ShowMessage(PopClan_Noticeboard_Sub3Page.joinReqList.Count <= 0, text);
				ClanUtil.BlindUI(false);
			
				yield break;
		}

		public void OnClick_Tab()
		{
			this.OnSend_JoinlistReq();
		}
	}
}
