using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// One member slot of the party page (MultiPvP_Party). A slot without a member (null) shows the
/// empty look; a member shows nickname, rank, character, weapon, clan and the ready or party
/// master mark.
/// </summary>
public class PartyItem : MonoBehaviour
{
	public GameObject objEmpty;
	public GameObject objMember;
	public UILabel uiNickName;
	public UISprite uiRankIcon;
	public UISprite uiCharIcon;
	public UISprite uiGunIcon;
	public UILabel uiClanName;
	public UISprite uiClanMark1;
	public UISprite uiClanMark2;
	public GameObject objReady;
	public GameObject objMaster;

	public void SetItem(PartyMemberInfo info)
	{
		objEmpty.SetActive(info == null);
		objMember.SetActive(info != null);
		if (info == null)
		{
			return;
		}
		bool master = Core.Singleton.Get<GameRegistry>().PartyInviteInfo.IsRoomMaster(info.usn);
		uiNickName.text = info.nickname;
		uiRankIcon.spriteName = UIUtil.GetCurrRankIcon(info.level);
		uiCharIcon.spriteName = UIUtil.GetCharIcon(info.charItemCode);
		uiGunIcon.spriteName = UIUtil.GetGunIcon(info.gunItemCode);
		uiClanName.text = info.clanName;
		if (!string.IsNullOrEmpty(info.clanMark))
		{
			UIUtil.SetClanMarkIcon(info.clanMark, uiClanMark1, uiClanMark2);
		}
		objMaster.SetActive(master);
		objReady.SetActive(!master && info.IsReady());
	}
}
