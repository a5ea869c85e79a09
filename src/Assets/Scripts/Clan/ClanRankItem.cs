using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{
	/// <summary>
	/// One row of the clan ranking (PopClan_RankInfo), and the row of the own clan above the list.
	/// The weekly ranking shows the week's aid points; the season rankings (bShow) show the season
	/// points and the tier mark as well.
	/// </summary>
	public class ClanRankItem : MonoBehaviour
	{
		public UILabel uiRanking;
		public UILabel uiClanName;
		public UILabel uiMasterName;
		public UILabel uiMemberCount;
		public UILabel uiPoint;
		public UISprite uiClanMark1;
		public UISprite uiClanMark2;
		public UISprite uiTierMark;
		public GameObject objSeasonInfo;

		public void Init()
		{
			uiRanking.text = string.Empty;
			uiClanName.text = string.Empty;
			uiMasterName.text = string.Empty;
			uiMemberCount.text = string.Empty;
			uiPoint.text = string.Empty;
			objSeasonInfo.SetActive(false);
		}

		public void SetItem(ClanInfo info, bool bShow)
		{
			uiRanking.text = info.ranking.ToString();
			uiClanName.text = info.clanName;
			uiMasterName.text = info.masterName;
			uiMemberCount.text = info.memberCount.ToString();
			uiPoint.text = (bShow ? info.season_AidPoint : info.week_AidPoint).ToString();
			UIUtil.SetClanMarkIcon(info.clanMarkInfo.ConvertToString(), uiClanMark1, uiClanMark2);
			objSeasonInfo.SetActive(bShow);
			if (bShow)
			{
				uiTierMark.spriteName = ClanUtil.GetTierMark(info.season_AidPoint);
			}
		}
	}
}
