/*
 * Fills the popup from the RewardStepInfo passed in as data and keeps that info for the OK click.
 * OK closes the popup first and then either runs the step's action or starts the claim coroutine.
 * The coroutine is hosted on SFManager rather than on this closing page. The claim covers the stop
 * popup, the invite reward request and, on success, a reload of user info and inventory, followed
 * by a lobby refresh.
 */
using System.Collections;
using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// Asks the player to accept a step's rewards (RewardStepInfo): its title, message and reward
/// items. OK runs the step's action; a step without one is an invite mission tier, which is
/// claimed from the server and the user's money and items loaded again.
/// </summary>
public class PopRewardStep : PopUpPage
{
	public UILabel uiTitle;
	public UILabel uiMessage;
	public LobbyGrid itemGrid;

	private RewardStepInfo _info;

	public override void EnterPopUp(object data)
	{
		base.EnterPopUp(data);
		// The cast throws if data is not a RewardStepInfo.
		RewardStepInfo info = (RewardStepInfo)data;
		_info = info;
		uiTitle.text = info.title;
		uiMessage.text = info.message;
		GameFactory factory = Core.Presenter.Get<GameFactory>();
		itemGrid.DeleteAllChild();
		itemGrid.transform.DetachChildren();
		foreach (RewardStepItem item in info.items)
		{
			// Items with a count of zero or less, or with no factory entry, get no row.
			dfItemInfo itemInfo = item.count > 0 ? factory.GetFactoryItem<dfItemInfo>(item.itemIndex) : null;
			if (itemInfo == null)
			{
				continue;
			}
			GameObject row = itemGrid.AddItem();
			// A row without a sprite or label gets one added, so the assignments below always have
			// a target.
			UISprite image = row.GetComponentInChildren<UISprite>(true) ?? row.AddComponent<UISprite>();
			UILabel count = row.GetComponentInChildren<UILabel>(true) ?? row.AddComponent<UILabel>();
			image.spriteName = itemInfo.itemimage;
			// For example, a count of 5 shows "x5".
			count.text = "x" + item.count;
		}
		UIGrid grid = itemGrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	public void OnClick_OK()
	{
		RewardStepInfo info = _info;
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_RewardStep);
		if (info.action != null)
		{
			info.action();
			return;
		}
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.StartCoroutine(ClaimInviteReward(sf, info.rewardIndex));
	}

	public void OnClick_Cancel()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_RewardStep);
	}

	private static IEnumerator ClaimInviteReward(SFManager sf, int rewardIndex)
	{
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
		bool success = false;
		long usn = (long)Core.Singleton.Get<GameRegistry>().User.USN;
		// The callback sets success, and the coroutine waits for the request to finish before
		// reading it.
		yield return sf.StartCoroutine(Core.Presenter.Get<WebProtocols>().KakaoRewardInvite(usn, rewardIndex, bSuccess => success = bSuccess));
		if (success)
		{
			yield return sf.StartCoroutine(sf.GetUserInfo(bSuccess => { }));
			// The item inventory is emptied before GetInvenInfo, so the reload starts from an
			// empty list.
			Core.Singleton.Get<GameRegistry>().User.Clear(Assets.Scripts.User.InvenDataClearType.Clear_ItemInven);
			yield return sf.StartCoroutine(sf.GetInvenInfo(bSuccess => { }));
		}
		// The stop popup closes and the lobby refreshes whether or not the claim succeeded.
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Stop);
		if (LobbyUI.instance != null)
		{
			LobbyUI.instance.UpdateUserInfo();
			LobbyUI.instance.UpdatePage();
		}
	}
}
