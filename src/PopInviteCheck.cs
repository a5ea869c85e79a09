using Assets.Scripts.Cores;
using Assets.Scripts.GameNetwork;

/// <summary>
/// A party invite received: the inviter's message with accept and refuse. The answer goes to the
/// lobby server; a refusal also forgets the invite.
/// </summary>
public class PopInviteCheck : PopUpPage
{
	public UILabel uiMsg;

	public override void EnterPopUp(string msg)
	{
		base.EnterPopUp(msg);
		uiMsg.text = msg;
	}

	public void OnClick_Accept()
	{
		NetUtil.OnSend_NG_PARTY_RESPONSE_REQ((byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_YES);
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Invite_Check);
	}

	public void OnClick_Refuse()
	{
		NetUtil.OnSend_NG_PARTY_RESPONSE_REQ((byte)NGUSER_PARTY_RESPONSE_CODE.PARTY_RESPONSE_NO);
		Core.Singleton.Get<GameRegistry>().PartyInviteInfo.Init();
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Invite_Check);
	}
}
