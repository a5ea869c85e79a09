/*
 * Sale confirmation popup. EnterPopUp takes the isn and sale type from SFManager, finds the item
 * code among the user's weapons or items, and shows its name and gold price. Without a factory
 * entry it shows the raw code and 0. Sale blocks input with the stop popup and runs Sell on
 * SFManager. Sell asks the server to sell, refreshes the user data on success, resets eSaleType,
 * closes all popups, shows the result message and refreshes the lobby.
 */
using System.Collections;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

/// <summary>
/// Asks before selling the item SFManager names for sale (eSaleType, iSailItemIsn). Selling tells
/// the server, loads the inventory and user info again and refreshes the lobby.
/// </summary>
public class PopSale : PopUpPage
{
	public UILabel uiItemName;
	public UILabel uiPrice;

	private string _itemCode = string.Empty;
	private long _isn;

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		SFManager sf = Core.Presenter.Get<SFManager>();
		_isn = sf.iSailItemIsn;
		_itemCode = sf.eSaleType == ESaleType.Weapon
			? Core.Singleton.Get<GameRegistry>().User.GetWeaponItemCodeFromIsn(_isn)
			: Core.Singleton.Get<GameRegistry>().User.GetItemFromIsn(_isn).itemCode;
		dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(_itemCode);
		uiItemName.text = info != null ? info.strRepresentName : _itemCode;
		uiPrice.text = info != null ? info.gold_price.ToString() : "0";
	}

	public void OnClick_Sale()
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);
		sf.StartCoroutine(Sell(sf));
	}

	public void OnClick_Cancel()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Sale);
	}

	private IEnumerator Sell(SFManager sf)
	{
		bool success = false;
		// success stays false unless the sale callback reports true, so a request that never
		// reports counts as a failure.
		yield return sf.StartCoroutine(sf.ItemSaleOneRoutine(_itemCode, _isn, bSuccess => success = bSuccess));
		if (success)
		{
			yield return sf.StartCoroutine(sf.UpdateUserBatchProcess(bSuccess => { }));
		}
		sf.eSaleType = ESaleType.None;
		GlobalUI.instance.AllClosePopup();
		// Language entry 148 is shown after a success and 147 after a failure.
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(success ? 148 : 147));
		LobbyUI.instance.MatchingUserInfo();
		LobbyUI.instance.UpdatePage();
	}
}
