using System;
using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// One friend row of the party invite tab (Multi_FriendInviteTab). The invite button sends a party
/// invite for the mode being played; the row then shows "inviting" until the friend joins
/// (invited) or the invite is answered.
/// </summary>
public class FriendItem_Invite : MonoBehaviour
{
	[Serializable]
	public class UI_FriendInfo : ControlHelper
	{
		public UILabel nickname;
		public UISprite rankIcon;
		public GameObject isOnline;
		public GameObject isInvited;
		public GameObject isInviting;
		public UIButton inviteButton;
	}

	public UI_FriendInfo uiFriendInfo;

	private stFriendInfo _friend;

	public void Init()
	{
		uiFriendInfo.isInvited.SetActive(false);
		uiFriendInfo.isInviting.SetActive(false);
	}

	public void SetItem(stFriendInfo friend, int index)
	{
		_friend = friend;
		uiFriendInfo.nickname.text = friend.nick;
		uiFriendInfo.rankIcon.spriteName = UIUtil.GetCurrRankIcon(friend.level);
		uiFriendInfo.isOnline.SetActive(friend.isOnline);
		uiFriendInfo.isInviting.SetActive(friend.inviteState);
		UIUtil.SetButtonActive(uiFriendInfo.inviteButton, !friend.inviteState && Core.Singleton.Get<GameRegistry>().PartyInviteInfo.IsRoomMaster());
	}

	public void OnClick_Invite()
	{
		GameRegistry registry = Core.Singleton.Get<GameRegistry>();
		if (_friend == null || _friend.inviteState || !registry.PartyInviteInfo.IsRoomMaster())
		{
			return;
		}
		dfModeInfo mode = registry.ModeInfo;
		NetUtil.OnSend_NG_PARTY_INVITE_REQ((byte)mode.iFactoryIndex, (byte)mode.maxUser, 0, (ushort)mode.iFactoryIndex, _friend.usn, _friend.nick);
		_friend.inviteState = true;
		uiFriendInfo.isInviting.SetActive(true);
		UIUtil.SetButtonActive(uiFriendInfo.inviteButton, false);
	}
}
