using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// The PvP page's record of the local player in the chosen mode: tier, rating, wins, losses and
/// the current win streak. Init asks the server for the record again and shows it on reply.
/// </summary>
public class PvPInfomationTab : MonoBehaviour
{
	public UISprite uiTierIcon;
	public UILabel uiTierName;
	public UILabel uiEloPoint;
	public UILabel uiWin;
	public UILabel uiLose;
	public UILabel uiWinStill;

	public void Init()
	{
		RefreshUI();
		SFManager sf = Core.Presenter.Get<SFManager>();
		long usn = (long)Core.Singleton.Get<GameRegistry>().User.USN;
		sf.StartCoroutine(sf.Get_PvPUserInfo(usn, bSuccess =>
		{
			RefreshUI();
		}));
	}

	private void RefreshUI()
	{
		WebProcessor.JSResult info;
		PopPvPUserInfo.PvP_MyInfo.pvpInfo.TryGetValue(Util.GetGameTypeIndex(), out info);
		int elo = Read(info, "elo_point");
		int ranking = PopPvPUserInfo.PvP_MyInfo.EloRankingPVP;
		uiTierIcon.spriteName = UIUtil.GetCurrRankTierIcon(elo, ranking);
		uiTierName.text = UIUtil.GetCurrRankTierName(elo, ranking);
		uiEloPoint.text = elo.ToString();
		uiWin.text = Read(info, "win").ToString();
		uiLose.text = Read(info, "lose").ToString();
		uiWinStill.text = Read(info, "win_still").ToString();
	}

	private static int Read(WebProcessor.JSResult info, string key)
	{
		return info != null && info.ContainsKey(key) ? info.GetValue<int>(key) : 0;
	}
}
