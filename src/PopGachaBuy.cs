/*
 * Shows a purchase confirmation for a gacha box. It fills the name and price from the item, shop
 * and store tables for the current buy id. On confirm it checks the user's currency for the box's
 * sell type. When the check fails, it closes and offers the market goods page or a message. When
 * it passes, it blocks the UI and sends a single or multi purchase request by id. The request
 * callback refreshes the lobby and opens the one-item or ten-item result popup.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Protocol;

public class PopGachaBuy : PopUpPage
{
	public UIButton[] uiBtn;
	
	public UILabel uiName;
	
	public UILabel uiMoney;
	
	public UISprite uiIcon;
	
	public UILabel uiIconName;
	
	/// <summary>
	/// Reset only in EnterPopUp, so each opening allows a single purchase request.
	/// </summary>
	private bool bBuyClick;
	
	private int itemindex;
	
	private int sellType;
	
	private int price;

	private void Awake()
	{
		this.bPopUpOpen = true;
	}
	
	public override void EnterPopUp()
	{
		this.bBuyClick = false;
		this.SetItem();
	}
	
	public void SetItem()
	{
		this.itemindex = Core.Presenter.Get<SFManager>().GetBuyItemId();
		dfItemInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(this.itemindex);
		this.uiName.text = factoryItem.itemname;
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(this.itemindex);
		stStoreInfo storeInfo = Core.Presenter.Get<SFManager>().GetStoreInfo(shopInfo.strItemCode, (int)shopInfo.iItemCount);
		if (storeInfo != null)
		{
			// Store data applies a percentage discount, truncated to an int. For example, a price
			// of 1000 with discount_rate 20 gives 1000 - 200 = 800. With no store entry, the
			// shop's plain sell price is used.
			this.price = (int)(storeInfo.price - storeInfo.price * (storeInfo.discount_rate * 0.01f));
		}
		else
		{
			this.price = (int)shopInfo.iSellPrice;
		}
		this.uiMoney.text = this.price.ToString();
		this.sellType = (int)shopInfo.iSellType;
		// Sell types other than 1 to 4 leave the currency label unchanged.
		switch (shopInfo.iSellType)
		{
		case 1:
			this.uiIconName.text = "GOLD";
			break;
		case 2:
			this.uiIconName.text = "GEM";
			break;
		case 3:
			this.uiIconName.text = "KRW";
			break;
		case 4:
			this.uiIconName.text = "POINT";
			break;
		}
	}
	
	public override void ClosePopUp()
	{
		base.ClosePopUp();
	}
	
	/// <summary>
	/// Goes to market page 4 directly when the market is already showing; otherwise the page change
	/// is queued.
	/// </summary>
	private void MoveBuyGoodsPopup()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
		if (LobbyUI.instance.GetCurrentPage() == ELobbyPage.Market)
		{
			MainMarket.instance.EnterPage(4);
		}
		else
		{
			LobbyUI.instance.ChangeQueuePage(ELobbyPage.Market, 4);
		}
	}
	
	public void BuyBtnClick()
	{
		// Any result other than "1" takes the not-enough-currency path. Sell types 1 and 2 offer a
		// step message whose action opens the market. Type 4 shows string 131. Type 3 only closes
		// the popup.
		string text = UIUtil.CheckUserCash(this.sellType, this.price);
		if (text != "1")
		{
			GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
			if (this.sellType == 1)
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MessageStep, new PopUpPage.ProcessAction(this.MoveBuyGoodsPopup), 5, null, null);
			}
			else if (this.sellType == 2)
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MessageStep, new PopUpPage.ProcessAction(this.MoveBuyGoodsPopup), 4, null, null);
			}
			else if (this.sellType == 4)
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(131), null, null);
			}
			return;
		}
		if (this.bBuyClick)
		{
			return;
		}
		// The flag is set before the blocking overlay opens, so repeated clicks return early
		// instead of sending more requests.
		this.bBuyClick = true;
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop, null);
		// 5507 is bought as a single item and 5508 as a multi item, alongside the regular box ids.
		if (this.itemindex == 5501 || this.itemindex == 5502 || this.itemindex == 5505 || this.itemindex == 5506 || this.itemindex == 5507)
		{
			this.BuySingle();
		}
		else if (this.itemindex == 5503 || this.itemindex == 5504 || this.itemindex == 5508)
		{
			this.BuyMulti();
		}
	}
	
	private void BuySingle()
	{
		// After the request, user info and the current lobby page are refreshed. PopUpClose is
		// called twice before the result popup opens on success, or message 132 on failure.
		base.StartCoroutine(Core.Presenter.Get<SFManager>().RequestBuyMaterialItem(delegate(bool bSuccess)
		{
			LobbyUI.instance.MatchingUserInfo();
			LobbyUI.instance.UpdatePage();
			GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
			GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
			if (!bSuccess)
			{
				string stringLanguageTable = Util.GetStringLanguageTable(132);
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, stringLanguageTable, null, null);
			}
			else
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaResultOne, null);
			}
		}));
	}
	
	private void BuyMulti()
	{
		// Works the same way as BuySingle, except that success opens the ten-item result popup.
		base.StartCoroutine(Core.Presenter.Get<SFManager>().RequestBuyMaterialItemMulti(delegate(bool bSuccess)
		{
			LobbyUI.instance.MatchingUserInfo();
			LobbyUI.instance.UpdatePage();
			GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
			GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
			if (!bSuccess)
			{
				string stringLanguageTable = Util.GetStringLanguageTable(132);
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, stringLanguageTable, null, null);
			}
			else
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaResultTen, null);
			}
		}));
	}
}
