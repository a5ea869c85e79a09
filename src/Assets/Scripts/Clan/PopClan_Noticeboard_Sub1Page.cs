/*
 * Shows the clan notice list in a scroll view and lets only the clan master or an admin open the
 * notice-editing popup. Awake resolves the widgets, the noticeboard calls Init to store itself and
 * empty the page, and each tab click runs a coroutine that blocks the UI, sends the notice
 * request, rebuilds the grid from the static noticeList and shows or hides the empty-list message
 * through the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{
	public class PopClan_Noticeboard_Sub1Page : MonoBehaviour
	{
		public PopClan_Noticeboard_Sub1Page.UI_PageInfo uiPageInfo;

		public PopClan_Noticeboard_Sub1Page.UI_ScrollView uiScrollView;

		private PopClan_Noticeboard parent;

		public PopClan_Noticeboard_Sub1Page()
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
			// For ordinary members the button is both disabled and hidden; OnClick_ChangeNotice
			// repeats the same role check before opening the popup.
			bool flag = ClanUtil.myClan.IsClanMaster() || ClanUtil.myClan.IsClanAdmin();
			this.uiPageInfo.button.isEnabled = flag;
			this.uiPageInfo.button.gameObject.SetActive(flag);
			PopClan_Noticeboard_Sub1Page.noticeList.Clear();
			this.RefreshUI();
		}

		private void RefreshUI()
		{
			this.RefreshUI_NoticeList(PopClan_Noticeboard_Sub1Page.noticeList);
		}

		private void RefreshUI_NoticeList(List<ClanBoard_Notice> noticeList)
		{
			this.uiScrollView.lobbyGrid.DeleteAllChild();
			// DetachChildren unparents whatever is left under the grid, so Reposition below lays
			// out only the items added in the loop.
			this.uiScrollView.grid.transform.DetachChildren();
			for (int i = 0; i < noticeList.Count; i++)
			{
				this.uiScrollView.lobbyGrid.AddBoardNoticeItem(noticeList[i]);
			}
			this.uiScrollView.grid.Reposition();
			this.uiScrollView.scrollView.ResetPosition();
		}

		private void OnSend_NoticeReq()
		{
			base.StartCoroutine(this._OnSend_NoticeReq());
		}

		private IEnumerator _OnSend_NoticeReq()
		{
			ClanUtil.BlindUI(true);
			this.parent.ShowMessage(false, string.Empty);
			// Emptying the list and the grid before the request keeps old notices off screen while
			// the UI is blocked.
			PopClan_Noticeboard_Sub1Page.noticeList.Clear();
			this.RefreshUI_NoticeList(PopClan_Noticeboard_Sub1Page.noticeList);

			// The callback ignores the success flag; the page is redrawn from whatever noticeList
			// holds once the request coroutine has finished.
			yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanNoticeReq(delegate (bool bSuccess)
				{
					return;
				}));

			this.RefreshUI();
			string text = Util.GetStringLanguageTable(9054);
			// The message with string id 9054 appears only when the list is empty; otherwise it
			// stays hidden.
			this.parent.ShowMessage(PopClan_Noticeboard_Sub1Page.noticeList.Count <= 0, text);
			ClanUtil.BlindUI(false);

			yield break;
		}

		public void OnClick_Tab()
		{
			this.OnSend_NoticeReq();
		}

		public void OnClick_ChangeNotice()
		{
			bool flag = ClanUtil.myClan.IsClanMaster() || ClanUtil.myClan.IsClanAdmin();
			if (!flag)
			{
				return;
			}
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupNotice);
		}

		/// <summary>
		/// Static, so every instance shares this list and it outlives the page; Init and each
		/// request clear it first.
		/// </summary>
		public static List<ClanBoard_Notice> noticeList = new List<ClanBoard_Notice>();

		[Serializable]
		public class UI_PageInfo : ControlHelper
		{
			[HideInInspector]
			public UIButton button;

			public UI_PageInfo()
			{
			}

			public override void Init()
			{
				try
				{
					// A failed lookup is swallowed here, which leaves button null.
					this.button = base.GetUIControl<UIButton>(this.mainGO, "Notice_Bt");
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
