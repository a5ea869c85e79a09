/*
 * Shows the item or items from the last gacha purchase. On entry it reads the bought item id and
 * chooses the single or ten-item layout. It fills each slot from the matching gacha result and the
 * item table, and broadcasts each received item. The retry price comes from the base box item, so
 * discounted or alternate ids show the price of the box they repeat. The retry button closes this
 * popup and asks MainMarket to buy the same box again.
 */
using Assets.Scripts.Cores;
using System;
using UnityEngine;

public class PopGacha : PopUpPage
{
	[Serializable]
	public struct GachaItem
	{
		public UILabel uiName;
		
		public UISprite uiImage;
		
		public UILabel uiCount;
		
		public UISprite uiGrade;
	}
	
	public static PopGacha instance = null;
	
	/// <summary>
	/// True when the ten-item layout is used, which selects the multi-slot fill below.
	/// </summary>
	private bool bMultiItem;
	
	public UISprite uiMoney;
	
	public UILabel uiMoneyText;
	
	public GameObject objSingle;
	
	public GameObject objMulti;
	
	public PopGacha.GachaItem SingleData;
	
	public PopGacha.GachaItem[] MultiData;

	private void Awake()
	{
		if (PopGacha.instance == null)
		{
			PopGacha.instance = this;
		}
		this.bPopUpOpen = true;
	}
	
	public override void EnterPopUp()
	{
		int buyItemId = Core.Presenter.Get<SFManager>().GetBuyItemId();
		this.objSingle.SetActive(false);
		this.objMulti.SetActive(false);
		this.bMultiItem = false;
		// Ids 5501/5502 and 5505/5506 show the single layout. The ten-boxes 5503/5504/5508 show the
		// ten-item layout.
		// Any other id leaves both layouts hidden and falls to the single-item branch.
		switch (buyItemId)
		{
		case 5501:
		case 5505:
			this.objSingle.SetActive(true);
			break;
		case 5502:
		case 5506:
			this.objSingle.SetActive(true);
			break;
		case 5503:
			this.objMulti.SetActive(true);
			this.bMultiItem = true;
			break;
		case 5504:
		case 5508:
			this.objMulti.SetActive(true);
			this.bMultiItem = true;
			break;
		}
		// Slot i shows gacha result i, so there must be at least as many results as MultiData
		// entries. Each item is broadcast with its upgrade level and a count of 1.
		if (this.bMultiItem)
		{
			for (int i = 0; i < this.MultiData.Length; i++)
			{
				dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo(Core.Presenter.Get<SFManager>().GetGachaItemInfo(i).itemCode);
				this.MultiData[i].uiName.text = itemInfo.strRepresentName;
				this.MultiData[i].uiImage.spriteName = itemInfo.itemimage;
				this.MultiData[i].uiCount.text = Core.Presenter.Get<SFManager>().GetGachaItemInfo(i).use_cnt.ToString();
				this.MultiData[i].uiGrade.spriteName = itemInfo.itemgradecolor;
				Core.Presenter.Get<SFManager>().BroadCastGettingItem(itemInfo.itemcode, (int)itemInfo.upgrade_level, 1);
			}
		}
		else
		{
			// The single layout shows only result 0.
			dfItemInfo itemInfo2 = Core.Presenter.Get<GameFactory>().GetItemInfo(Core.Presenter.Get<SFManager>().GetGachaItemInfo(0).itemCode);
			this.SingleData.uiName.text = itemInfo2.strRepresentName;
			this.SingleData.uiImage.spriteName = itemInfo2.itemimage;
			this.SingleData.uiCount.text = Core.Presenter.Get<SFManager>().GetGachaItemInfo(0).use_cnt.ToString();
			this.SingleData.uiGrade.spriteName = itemInfo2.itemgradecolor;
			Core.Presenter.Get<SFManager>().BroadCastGettingItem(itemInfo2.itemcode, (int)itemInfo2.upgrade_level, 1);
		}
		this.SetRetryBtn();
	}
	
	public override void ClosePopUp()
	{
		base.ClosePopUp();
	}
	
	private void SetRetryBtn()
	{
		// Ids 5505 and 5506 are mapped to 5501 and 5502, so the price shown is the base box's
		// price. For example, buying 5505 reads item 5501 and, with sell type G, shows the coin
		// icon and gold_price_s.
		int num = Core.Presenter.Get<SFManager>().GetBuyItemId();
		if (num == 5505)
		{
			num = 5501;
		}
		else if (num == 5506)
		{
			num = 5502;
		}
		dfItemInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(num);
		int num2 = (int)factoryItem.selltype_s;
		// Sell types other than C, G and J leave the icon and price label unchanged.
		switch ((dfItemInfo.ESellType)num2)
		{
		case dfItemInfo.ESellType.C:
			this.uiMoney.spriteName = "TopBar_Goods_Won_Ico";
			this.uiMoneyText.text = factoryItem.cash_price.ToString();
			break;
		case dfItemInfo.ESellType.G:
			this.uiMoney.spriteName = "TopBar_Coin_Ico";
			this.uiMoneyText.text = factoryItem.gold_price_s.ToString();
			break;
		case dfItemInfo.ESellType.J:
			this.uiMoney.spriteName = "TopBar_Gem_Ico";
			this.uiMoneyText.text = factoryItem.jewel_price_s.ToString();
			break;
		}
	}
	
	/// <summary>
	/// The popup is closed before the market repeats the purchase. Ids not listed below only close
	/// the popup.
	/// </summary>
	public void RetryBtnClick()
	{
		int buyItemId = Core.Presenter.Get<SFManager>().GetBuyItemId();
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_None);
		switch (buyItemId)
		{
		case 5501:
		case 5505:
			MainMarket.instance.BuyMaterialGoldBtnClick();
			break;
		case 5502:
		case 5506:
			MainMarket.instance.BuyMaterialCashBtnClick();
			break;
		case 5503:
			MainMarket.instance.BuyMaterialGoldMultiBtnClick();
			break;
		case 5504:
			MainMarket.instance.BuyMaterialCashMultiBtnClick();
			break;
		}
	}
}
