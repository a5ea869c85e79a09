/*
 * Shows the clan ranking popup. On entry it resets to the weekly tab and fills the player's own
 * clan row. It then starts a coroutine that clears the static ranking list, waits for the player's
 * clan ranking request, then waits for the full ranking request for the selected type, and redraws
 * when that succeeds. A countdown label is redrawn from Update and on each tab change. For weekly
 * rankings it counts down to the next week boundary, and for season rankings to the clan's next
 * season date. This class only clears and reads clanRankingList, so the rows shown are whatever
 * the list holds when the request callback runs.
 */
namespace Assets.Scripts.Clan
{
	using Assets.Scripts.Cores;
	using Assets.Scripts.Utility;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	
	public class PopClan_RankInfo : PopUpPage
	{
		/// <summary>
		/// Holds the countdown row, its remaining-time label and the empty-list message, all found
		/// under mainGO.
		/// </summary>
		[Serializable]
		public class UI_BasicInfo : ControlHelper
		{
			[HideInInspector]
			public GameObject time;
			[HideInInspector]
			public UILabel remainTime;
			[HideInInspector]
			public UILabel message;
		
			/// <summary>
			/// Any lookup failure is swallowed, so the fields that had not been assigned yet stay
			/// null.
			/// </summary>
			public override void Init()
			{
				try
				{
					this.time = base.GetUIGameObject(this.mainGO, "RankInfo/Time");
					this.remainTime = base.GetUIControl<UILabel>(this.time, "Time_Info/Time_Txt");
					this.message = base.GetUIControl<UILabel>(this.mainGO, "RankInfo/Message");
				}
				catch
				{
				}
			}
		}
		
		[Serializable]
		public class UI_ScrollView : ControlHelper
		{
			/// <summary>
			/// scrollView comes from mainGO itself, while lobbyGrid and grid are two components
			/// read from the same "Grid" child.
			/// </summary>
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
					this.lobbyGrid = base.GetUIControl<LobbyGrid>(this.mainGO, "Grid");
					this.grid = base.GetUIControl<UIGrid>(this.mainGO, "Grid");
				}
				catch
				{
				}
			}
		}
		
		/// <summary>
		/// The first instance to run Awake becomes the singleton, and later instances do not
		/// replace it.
		/// </summary>
		public static PopClan_RankInfo instance = null;
		
		public UIToggle[] uiTopbarButton;
		
		public ClanRankItem myClanRankItem;
		
		public PopClan_RankInfo.UI_BasicInfo uiBasicInfo;
		
		public PopClan_RankInfo.UI_ScrollView uiScrollView;
		
		/// <summary>
		/// This list is static, so it is shared by every instance and keeps its contents between
		/// openings of the popup.
		/// </summary>
		public static List<ClanInfo> clanRankingList = new List<ClanInfo>();
		
		/// <summary>
		/// Accumulates frame time in seconds for the countdown redraw in Update.
		/// </summary>
		private float updateTime;
		
		private eClanRankingType clanRankingType = eClanRankingType.Weekly;

		private void Awake()
		{
			if (PopClan_RankInfo.instance == null)
			{
				PopClan_RankInfo.instance = this;
			}
			if (this.uiBasicInfo != null)
			{
				this.uiBasicInfo.Init();
			}
			if (this.uiScrollView != null)
			{
				this.uiScrollView.Init();
			}
			if (this.myClanRankItem != null)
			{
				this.myClanRankItem.Init();
			}
		}
		
		public override void EnterPopUp()
		{
			base.EnterPopUp();
			// Every opening starts on the weekly ranking, and toggle index 0 is selected to match
			// it.
			this.clanRankingType = eClanRankingType.Weekly;
			Util.InitRadioBtnControl(this.uiTopbarButton, 0, false);
			this.InitUI();
			this.OnSend_ClanRankingList();
		}
		
		public override void ClosePopUp()
		{
			if (base.GetComponent<TweenHelper>() != null)
			{
				base.GetComponent<TweenHelper>().Reset();
			}
			if (GlobalUI.instance != null)
			{
				GlobalUI.instance.PopUpClose(EPopUpMenu.PopClan_RankInfo);
			}
		}
		
		private void InitUI()
		{
			this.myClanRankItem.SetItem(ClanUtil.myClan, false);
			this.RefreshUI();
		}
		
		public void RefreshUI()
		{
			this.RefreshUI_BasicInfo();
			this.RefreshUI_ClanRankingList(PopClan_RankInfo.clanRankingList);
		}
		
		/// <summary>
		/// Once the accumulated time reaches one second, the countdown label is redrawn.
		/// </summary>
		public void Update()
		{
			this.updateTime += Time.deltaTime;
			if (this.updateTime >= 1f)
			{
				this.updateTime = 10f;
				this.RefreshUI_BasicInfo();
			}
		}
		
		private void RefreshUI_BasicInfo()
		{
			// Ranking types other than Weekly and Season keep the countdown row hidden.
			this.uiBasicInfo.time.SetActive(false);
			if (this.clanRankingType == eClanRankingType.Season || this.clanRankingType == eClanRankingType.Weekly)
			{
				this.uiBasicInfo.time.SetActive(true);
				TimeSpan t = TimeSpan.Zero;
				if (this.clanRankingType == eClanRankingType.Weekly)
				{
					// Sunday gives 7, which is clamped to 0, so the target is always the next
					// Monday at midnight. Wednesday (3) gives 4, so the target is Today plus 5
					// days. Sunday gives 0, so the target is Today plus 1 day.
					int num = 7 - (int)DateTime.Today.DayOfWeek;
					if (num >= 7)
					{
						num = 0;
					}
					t = DateTime.Today.AddDays((double)(num + 1)) - System.DateTime.Now;
				}
				else if (this.clanRankingType == eClanRankingType.Season)
				{
					this.uiBasicInfo.time.SetActive(true);
					t = ClanUtil.myClanSubInfo.nextClanSeasonDate - System.DateTime.Now;
				}
				// A positive span prints days, hours and minutes, each followed by its
				// language-table unit. For example, 2 days, 3 hours and 15 minutes prints "2<unit>
				// 3<unit> 15<unit>". A zero or past span prints "0" with the minute unit.
				if (t.Ticks > 0L)
				{
					string stringLanguageTable = Util.GetStringLanguageTable(9060);
					string stringLanguageTable2 = Util.GetStringLanguageTable(9061);
					string stringLanguageTable3 = Util.GetStringLanguageTable(9062);
					this.uiBasicInfo.remainTime.text = t.Days.ToString() + stringLanguageTable + " " + t.Hours.ToString() + stringLanguageTable2 + " " + t.Minutes.ToString() + stringLanguageTable3;
				}
				else
				{
					string stringLanguageTable4 = Util.GetStringLanguageTable(9062);
					this.uiBasicInfo.remainTime.text = "0" + stringLanguageTable4;
				}
			}
		}
		
		private void RefreshUI_ClanRankingList(List<ClanInfo> cmList)
		{
			// Extra row details are shown only for the PreSeason and Season rankings.
			bool bShow = this.clanRankingType == eClanRankingType.PreSeason || this.clanRankingType == eClanRankingType.Season;
			this.uiScrollView.lobbyGrid.DeleteAllChild();
			// Detaching unparents every remaining child so the grid is empty before Reposition
			// runs.
			this.uiScrollView.grid.transform.DetachChildren();
			// The own-clan row is hidden when the list is empty. When the list has rows and the
			// player has no clan, the row keeps its previous visibility.
			if (cmList.Count > 0)
			{
				if (ClanUtil.HasClan())
				{
					this.myClanRankItem.gameObject.SetActive(true);
					this.myClanRankItem.SetItem(ClanUtil.myClan, bShow);
				}
			}
			else
			{
				this.myClanRankItem.gameObject.SetActive(false);
			}
			for (int i = 0; i < cmList.Count; i++)
			{
				this.uiScrollView.lobbyGrid.AddClanRankingItem(cmList[i], bShow);
			}
			this.uiScrollView.grid.Reposition();
			this.uiScrollView.scrollView.ResetPosition();
		}
		
		public void OnSend_ClanRankingList()
		{
			base.StartCoroutine(this._OnSend_RankingList());
		}
		
		/// <summary>
		/// The UI is blocked for the whole exchange. The list is cleared and drawn empty first, so
		/// stale rows never show while waiting. The two requests run in sequence, and the second
		/// result overwrites isSuccess.
		/// </summary>
		private IEnumerator _OnSend_RankingList()
		{
			bool isSuccess = false;
			ClanUtil.BlindUI(true);
			PopClan_RankInfo.clanRankingList.Clear();
			this.RefreshUI_ClanRankingList(PopClan_RankInfo.clanRankingList);
			this.ShowMessage(false);
			yield return base.StartCoroutine(Core.Presenter.Get<WebProtocols>().GetMyClanRanking(this.clanRankingType, delegate(bool bSuccess)
			{
				isSuccess = bSuccess;
			}));
			yield return base.StartCoroutine(Core.Presenter.Get<WebProtocols>().GetClanRanking(this.clanRankingType, delegate(bool bSuccess)
			{
				isSuccess = bSuccess;
				if (isSuccess)
				{
					this.RefreshUI();
				}
				// The empty-list message is shown whenever the list has no rows, whether or not
				// the request succeeded.
				this.ShowMessage(PopClan_RankInfo.clanRankingList.Count <= 0);
			}));
			ClanUtil.BlindUI(false);
			yield break;
		}
		
		private void ShowMessage(bool bShow)
		{
			this.uiBasicInfo.message.gameObject.SetActive(bShow);
		}
		
		public void OnClick_Tab(int n)
		{
			// Only values 1 to 4 are accepted and cast directly to the ranking enum. Index 0 and
			// values of 5 or more are ignored.
			if (n <= 0 || n >= 5)
			{
				return;
			}
			this.clanRankingType = (eClanRankingType)n;
			this.RefreshUI_BasicInfo();
			this.OnSend_ClanRankingList();
		}
		
		public void OnClick_RewardInfo()
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_RankingRewardInfo);
		}
		
		public void OnClick_Close()
		{
			this.ClosePopUp();
		}
	}
}
