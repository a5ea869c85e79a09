/*
 * Lets the player redeem a coupon code. Entry clears the input field. OK runs a coroutine that
 * shows a blocking overlay, sends the typed code through SFManager, and then replaces the overlay
 * with the message that the request returns.
 */
using Assets.Scripts.Cores;
using System.Collections;

public class PopCoupon : PopUpPage
{
	public UIInput uiinput;
	
	private bool isProccessing;

	public override void EnterPopUp()
	{
		this.uiinput.value = string.Empty;
		this.uiinput.UpdateLabel();
	}
	
	public void Click_OK()
	{
		// isProccessing blocks a second submission until the running request coroutine has
		// finished.
		if (this.isProccessing)
		{
			return;
		}
		base.StartCoroutine(this._Process());
	}
	
	private IEnumerator _Process()
	{
		this.isProccessing = true;
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop, null);
		string strcouponNo = this.uiinput.value;
		yield return base.StartCoroutine(Core.Presenter.Get<SFManager>().Reward_ConpunItem(strcouponNo, delegate(bool bSuccess, string msg)
		{
			// The returned message is shown for both success and failure.
			GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, msg, null, null);
		}));
		this.isProccessing = false;
		yield break;
	}
	
	public override void ClosePopUp()
	{
		base.ClosePopUp();
	}
}
