using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// The friend page (ELobbyPage.MainFriend): one tab per friend list (friends, requests received,
/// requests sent...). Opening a tab loads its list from the server; each row shows a friend's
/// nickname, level and whether they are online, online friends first. The page also hosts the
/// item tooltip of the invite missions on it.
/// </summary>
public class Main_Friend : LobbyPage
{
	public static Main_Friend Instance;

	public LobbyGrid friendGrid;
	public UILabel uiFriendCount;
	public GameObject objTooltip;
	public UILabel uiTooltipName;
	public UILabel uiTooltipDesc;

	[HideInInspector]
	public FriendTab nowTab = FriendTab.None;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public override void EnterPage(int gateWay)
	{
		base.EnterPage();
		LobbyUI.instance.isFriendPage = true;
		SelectTab(FriendTab.Normal);
	}

	public override void ClosePage()
	{
		base.ClosePage();
		LobbyUI.instance.isFriendPage = false;
		nowTab = FriendTab.None;
		objTooltip.SetActive(false);
	}

	/// <summary>
	/// Tab buttons pass the FriendTab value.
	/// </summary>
	public void OnClick_Tab(int tab)
	{
		SelectTab((FriendTab)tab);
	}

	public void SelectTab(FriendTab tab)
	{
		nowTab = tab;
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.FriendList(tab, bSuccess =>
		{
			if (nowTab == tab)
			{
				UpdateOnlineFriend();
			}
		}));
	}

	/// <summary>
	/// A row's remove button: the server drops the friend, the lobby server stops reporting them,
	/// the friend leaves the cached lists (a list left empty does not load) and the tab is loaded again.
	/// </summary>
	public void DeleteFriend(long usn)
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.ChangeFriendState(usn, "D", bSuccess =>
		{
			if (bSuccess)
			{
				(Core.ScenePresenter as LobbyScene)._FriendDelReq(usn);
				foreach (List<stFriendInfo> list in Core.Singleton.Get<GameRegistry>().User.friendData.Values)
				{
					list.RemoveAll(f => f.usn == usn);
				}
				SelectTab(nowTab);
			}
		}));
	}

	/// <summary>
	/// The search box: the players with that nickname fill the search tab.
	/// </summary>
	public void OnClick_Search(string nickname)
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.Search_Friend(nickname, bSuccess => ShowTab(FriendTab.SearchUser)));
	}

	/// <summary>
	/// The recommend tab: players near the player's level that are not linked to them yet.
	/// </summary>
	public void OnClick_Recommend()
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.Get_Recommand_List(Core.Singleton.Get<GameRegistry>().User.Level, bSuccess => ShowTab(FriendTab.LikeFriend)));
	}

	/// <summary>
	/// The requests received, the new ones marked; a row's add button accepts one.
	/// </summary>
	public void OnClick_AcceptList()
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.Check_AcceptFriend(bSuccess => ShowTab(FriendTab.AnswerList)));
	}

	/// <summary>
	/// A row's add button: asks the player to be friends, or accepts the player who asked first; the
	/// lobby server then reports them and the friends tab (after an accept) or the sent-requests tab
	/// loads. A refusal shows its reason.
	/// </summary>
	public void AddFriend(long usn, string nickname)
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.AddFriend(usn, false, bSuccess =>
		{
			if (!bSuccess)
			{
				UIUtil.CheckFriendErrorCode(Core.Singleton.Get<GameRegistry>().errCode_Friend, nickname);
				return;
			}
			(Core.ScenePresenter as LobbyScene)._FriendAddReq(usn);
			SelectTab(nowTab == FriendTab.AnswerList ? FriendTab.Normal : FriendTab.RequestList);
		}));
	}

	/// <summary>
	/// A friend row's gift button: a medal, once a day; a refusal shows its reason.
	/// </summary>
	public void SendMedal(long usn, string nickname)
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(sf.SendFriendMedal(usn, bSuccess =>
		{
			if (!bSuccess)
			{
				UIUtil.CheckFriendErrorCode(Core.Singleton.Get<GameRegistry>().errCode_Friend, nickname);
			}
		}));
	}

	private void ShowTab(FriendTab tab)
	{
		nowTab = tab;
		UpdateOnlineFriend();
	}

	public void UpdateOnlineFriend()
	{
		Core.Presenter.Get<SFManager>().UpdateOnlineFriend();
		UpdatePage();
	}

	public override void UpdatePage()
	{
		List<stFriendInfo> list;
		if (nowTab == FriendTab.None || !Core.Singleton.Get<GameRegistry>().User.friendData.TryGetValue(nowTab == FriendTab.Normal ? FriendTab.AllFriendList : nowTab, out list))
		{
			list = new List<stFriendInfo>();
		}
		friendGrid.DeleteAllChild();
		friendGrid.transform.DetachChildren();
		foreach (stFriendInfo friend in list.OrderByDescending(f => f.isOnline).ThenByDescending(f => f.level).ThenBy(f => f.nick))
		{
			UILabel label = friendGrid.AddItem().GetComponentInChildren<UILabel>(true);
			if (label != null)
			{
				label.text = friend.nick + " Lv." + friend.level + (friend.isOnline ? " (online)" : string.Empty);
			}
		}
		UIGrid grid = friendGrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
		uiFriendCount.text = list.Count.ToString();
	}

	public void ToolTip(dfItemInfo info, Vector2 pos, bool press)
	{
		if (info != null)
		{
			uiTooltipName.text = info.strRepresentName;
			uiTooltipDesc.text = info.strDescription;
		}
		objTooltip.transform.localPosition = pos;
		objTooltip.SetActive(press);
	}
}
