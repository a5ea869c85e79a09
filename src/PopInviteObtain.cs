/// <summary>
/// The outcome of a party invite (accepted, refused or why it failed), closed with OK.
/// </summary>
public class PopInviteObtain : PopUpPage
{
	public UILabel uiMsg;

	public override void EnterPopUp(string msg)
	{
		base.EnterPopUp(msg);
		uiMsg.text = msg;
	}

	public void OnClick_OK()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Invite_Obtain);
	}
}
