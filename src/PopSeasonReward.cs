using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// The PvP season's tiers: one row per tier with the points it needs and the points it starts the
/// next season with, the user's own tier and the time left in the season.
/// </summary>
public class PopSeasonReward : PopUpPage
{
	public LobbyGrid tierGrid;
	public UISprite uiMyTierIcon;
	public UILabel uiMyTierName;
	public UILabel uiRemainTime;

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		List<dfTierInfo> tiers = new List<dfTierInfo>();
		Core.Presenter.Get<GameFactory>().GetFactoryItems(ref tiers);
		tierGrid.DeleteAllChild();
		tierGrid.transform.DetachChildren();
		foreach (dfTierInfo tier in tiers)
		{
			GameObject row = tierGrid.AddItem();
			UILabel label = row.GetComponentInChildren<UILabel>(true) ?? row.AddComponent<UILabel>();
			label.text = UIUtil.GetRankTierString(tier.eTier) + " " + tier.iTierPT + " / " + tier.iResetPoint;
		}
		UIGrid grid = tierGrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
		GameRegistry registry = Core.Singleton.Get<GameRegistry>();
		int elo = registry.User.EloPointPVP;
		int ranking = PopPvPUserInfo.PvP_MyInfo.EloRankingPVP;
		uiMyTierIcon.spriteName = UIUtil.GetCurrRankTierIcon(elo, ranking);
		uiMyTierName.text = UIUtil.GetCurrRankTierName(elo, ranking);
		uiRemainTime.text = Util.NowRemainDate(registry.nowTime, Core.Presenter.Get<SFManager>().SeasonInfo.endDate, 2, 1);
	}

	public void OnClick_Close()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Season_Reward);
	}
}
