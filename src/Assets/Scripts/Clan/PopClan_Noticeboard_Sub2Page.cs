/*
 * Shows the clan's creation date and its history list in a scroll view. Awake resolves the label
 * and grid widgets, the noticeboard calls Init to store itself, print the date and empty the list,
 * and each tab click runs a coroutine that blocks the UI, sends the history request, rebuilds the
 * grid from the static historyList and shows the empty-list message through the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{
	public class PopClan_Noticeboard_Sub2Page : MonoBehaviour
	{
		public PopClan_Noticeboard_Sub2Page.UI_PageInfo uiPageInfo;

		public PopClan_Noticeboard_Sub2Page.UI_ScrollView uiScrollView;

		private PopClan_Noticeboard parent;

		public PopClan_Noticeboard_Sub2Page()
		{
		}

		private void Awake()
		{
			if (this.uiPageInfo != null)
			{
				this.uiPageInfo.Init();
			}
			if (this.uiScrollView != null)
			{
				this.uiScrollView.Init();
			}
		}

		public void Init(PopClan_Noticeboard p)
		{
			this.parent = p;
			// The format gives a four-digit year, then the month and the day, each zero-padded to
			// two digits and separated by dots.
			this.uiPageInfo.createDate.text = ClanUtil.myClan.creationDate.ToString("yyyy.MM.dd");
			PopClan_Noticeboard_Sub2Page.historyList.Clear();
			this.RefreshUI();
		}

		private void RefreshUI()
		{
			this.RefreshUI_HistoryList(PopClan_Noticeboard_Sub2Page.historyList);
		}

		private void RefreshUI_HistoryList(List<ClanBoard_History> historyList)
		{
			this.uiScrollView.lobbyGrid.DeleteAllChild();
			// DetachChildren unparents anything still under the grid, so Reposition lays out only
			// the rows added in the loop.
			this.uiScrollView.grid.transform.DetachChildren();
			for (int i = 0; i < historyList.Count; i++)
			{
				this.uiScrollView.lobbyGrid.AddBoardHistoryItem(historyList[i]);
			}
			this.uiScrollView.grid.Reposition();
			this.uiScrollView.scrollView.ResetPosition();
		}

		private void OnSend_HistoryReq()
		{
			base.StartCoroutine(this._OnSend_HistoryReq());
		}

		private IEnumerator _OnSend_HistoryReq()
		{
			ClanUtil.BlindUI(true);
			this.parent.ShowMessage(false, string.Empty);
			// Clearing the list and the grid first keeps stale history off screen while the
			// request runs.
			PopClan_Noticeboard_Sub2Page.historyList.Clear();
			this.RefreshUI_HistoryList(PopClan_Noticeboard_Sub2Page.historyList);
		    
            // The callback ignores the result; the page redraws from whatever historyList holds
            // after the request coroutine ends.
            yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanHistoryReq(delegate (bool bSuccess)
			{
				return;
			}));

			this.RefreshUI();
			string text = Util.GetStringLanguageTable(9055);
			// The message with string id 9055 appears only when the list is empty.
			this.parent.ShowMessage(PopClan_Noticeboard_Sub2Page.historyList.Count <= 0, text);
			ClanUtil.BlindUI(false);
			yield break;
		}

		public void OnClick_Tab()
		{
			this.OnSend_HistoryReq();
		}

		/// <summary>
		/// Static and shared by all instances; it is cleared by Init and before each request.
		/// </summary>
		public static List<ClanBoard_History> historyList = new List<ClanBoard_History>();

		[Serializable]
		public class UI_PageInfo : ControlHelper
		{
			[HideInInspector]
			public UILabel createDate;

			public UI_PageInfo()
			{
			}

			public override void Init()
			{
				try
				{
					this.createDate = base.GetUIControl<UILabel>(this.mainGO, "CreateDate_Txt");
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
	}
}
