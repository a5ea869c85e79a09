/*
 * Shows the single reward from a gacha or cartridge purchase with a reveal effect. Entry hides the
 * buttons and decides from the buy id whether the reward is a cartridge. It fills the slot from
 * gacha result 0 and starts the effect. Update then polls the effect and shows the buttons once it
 * ends. The retry row shows the base box's sell icon and price, and the retry button closes the
 * popup and repeats the purchase through MainMarket.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using UnityEngine;

public class PopGachaResultOne : PopUpPage
{
	[Serializable]
	public struct GachaItem
	{
		public UISprite uiImage;
		
		public UILabel uiName;
		
		public UILabel uiCount;
		
		public UILabel uiLevel;
		
		public UILabel uiGradeTxt;
		
		public UISprite uiGrade;
		
		public GameObject objCart;
		
		public GameObject objCount;
	}
	
	public static PopGachaResultOne instance = null;
	
	public UILabel uiTitle;
	
	public GameObject[] objMoneyIcon;
	
	public UILabel uiMoney;
	
	public PopGachaResultOne.GachaItem SingleData;
	
	public FxControl FX;
	
	/// <summary>
	/// True only for buy ids 20011, 20012, 5551 and 5552. Every other id, including the nested
	/// defaults, sets it false.
	/// </summary>
	private bool bIsCartridge;
	
	public GameObject objBtnGroup;
	
	/// <summary>
	/// Set after the effect starts. Update clears it once FX reports the end, so the buttons are
	/// shown only once per play.
	/// </summary>
	private bool bCheckFx;

	private void Awake()
	{
		if (PopGachaResultOne.instance == null)
		{
			PopGachaResultOne.instance = this;
		}
		this.bPopUpOpen = true;
	}
	
	public override void EnterPopUp()
	{
		// The buttons stay hidden until the reveal effect finishes.
		if (this.objBtnGroup != null)
		{
			this.objBtnGroup.SetActive(false);
		}
		int buyItemId = Core.Presenter.Get<SFManager>().GetBuyItemId();
		switch (buyItemId)
		{
		case 5501:
		case 5505:
			this.bIsCartridge = false;
			break;
		case 5502:
		case 5506:
			this.bIsCartridge = false;
			break;
		default:
			switch (buyItemId)
			{
			case 20011:
			case 20012:
				this.bIsCartridge = true;
				break;
			default:
				switch (buyItemId)
				{
				case 5507:
				case 5508:
					this.bIsCartridge = false;
					break;
				default:
					switch (buyItemId)
					{
					case 5551:
					case 5552:
						this.bIsCartridge = true;
						break;
					default:
						this.bIsCartridge = false;
						break;
					}
					break;
				}
				break;
			}
			break;
		case 5503:
		case 5504:
			this.bIsCartridge = false;
			break;
		}
		this.Init();
	}

	private void Update()
	{
		if (this.bCheckFx && this.FX.bEndFx)
		{
			if (this.objBtnGroup != null)
			{
				this.objBtnGroup.SetActive(true);
			}
			this.bCheckFx = false;
		}
	}

	private void Init()
	{
		// The retry price is set before the null check, so it is shown even when there is no gacha
		// result. In that case the effect never plays and the buttons stay hidden.
		this.SetRetryBtn();
		if (Core.Presenter.Get<SFManager>().GetGachaItemInfo(0) == null)
		{
			return;
		}
		// Clears values left from a previous opening, because only some branches below set them.
		this.SingleData.uiCount.text = string.Empty;
		this.SingleData.uiGradeTxt.text = string.Empty;
		this.SingleData.uiGrade.spriteName = "Color_Gray";
		this.FX.Init();
		if (!this.bIsCartridge)
		{
			this.uiTitle.text = Util.GetStringLanguageTable(526);
			dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo(Core.Presenter.Get<SFManager>().GetGachaItemInfo(0).itemCode);
			this.SingleData.objCart.SetActive(false);
			this.SingleData.objCount.SetActive(true);
			this.SingleData.uiImage.spriteName = itemInfo.itemimage;
			this.SingleData.uiName.text = itemInfo.strRepresentName;
			if (itemInfo.itemgradecolor == string.Empty)
			{
				this.SingleData.uiGrade.spriteName = "Color_Gray";
			}
			else
			{
				this.SingleData.uiGrade.spriteName = itemInfo.itemgradecolor;
			}
			this.SingleData.uiCount.text = Core.Presenter.Get<SFManager>().GetGachaItemInfo(0).use_cnt.ToString();
			int num = 0;
			// For weapon items, the star count from the weapon spec sets the grade sprite and the
			// effect interrupt, and is broadcast as the level. Other items are broadcast with
			// level 0.
			if (itemInfo.itemtype == "A")
			{
				num = (int)Core.Presenter.Get<SFManager>().GetWeaponSpec(Core.Presenter.Get<SFManager>().GetGachaItemInfo(0).isn, 0).weaponGunStar;
				this.SingleData.uiGrade.spriteName = UIUtil.GetWeaponGradeColorString(num);
				this.FX.SetInterrupt(0, itemInfo.itemcode, true, num);
			}
			Core.Presenter.Get<SFManager>().BroadCastGettingItem(itemInfo.itemcode, num, 1);
		}
		else
		{
			// Looks up the user's cartridge from the result isn. Its set, grade and level give the
			// name and image. The level label is fixed at "1", and the item is broadcast only when
			// its table entry exists.
			this.uiTitle.text = "카트리지";
			User user = Core.Singleton.Get<GameRegistry>().User;
			CartridgeInven cartridgeFromIsn = user.GetCartridgeFromIsn(Core.Presenter.Get<SFManager>().GetGachaItemInfo(0).isn);
			this.SingleData.objCart.SetActive(true);
			this.SingleData.objCount.SetActive(false);
			this.SingleData.uiName.text = Core.Presenter.Get<SFManager>().GetCartridgeName(cartridgeFromIsn.cset_no, cartridgeFromIsn.cgrade, cartridgeFromIsn.clevel);
			this.SingleData.uiImage.spriteName = Core.Presenter.Get<SFManager>().GetCartridgeImage(cartridgeFromIsn.cset_no, cartridgeFromIsn.cgrade, cartridgeFromIsn.clevel);
			this.SingleData.uiGradeTxt.text = Core.Presenter.Get<SFManager>().GetGachaItemInfo(0).cgrade.ToString();
			this.SingleData.uiLevel.text = "1";
			dfCartridgeTableInfo cartridgeTableInfo = Core.Presenter.Get<SFManager>().GetCartridgeTableInfo(cartridgeFromIsn.cset_no, cartridgeFromIsn.cgrade, cartridgeFromIsn.clevel);
			if (cartridgeTableInfo != null)
			{
				Core.Presenter.Get<SFManager>().BroadCastGettingItem(cartridgeTableInfo.Itemcode, (int)cartridgeFromIsn.cgrade, 1);
			}
		}
		this.FX.Play();
		this.bCheckFx = true;
	}
	
	public override void ClosePopUp()
	{
		this.FX.Reset();
		base.ClosePopUp();
	}
	
	private void SetRetryBtn()
	{
		// Subtracting 4 maps 5505 to 5501 and 5506 to 5502. The price is the shop's plain sell
		// price, without the store discount that PopGachaBuy applies.
		int num = Core.Presenter.Get<SFManager>().GetBuyItemId();
		if (num == 5505 || num == 5506)
		{
			num -= 4;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(num);
		for (int i = 0; i < this.objMoneyIcon.Length; i++)
		{
			this.objMoneyIcon[i].SetActive(false);
		}
		// Without shop info every icon stays hidden and the price label keeps its old text.
		if (shopInfo == null)
		{
			return;
		}
		if (shopInfo.iSellType != 0)
		{
			// Sell type n shows icon n-1, so type 1 uses index 0. Type 0 shows no icon.
			this.objMoneyIcon[(int)(shopInfo.iSellType - 1)].SetActive(true);
		}
		this.uiMoney.text = shopInfo.iSellPrice.ToString();
	}
	
	public void RetryBtnClick()
	{
		int buyItemId = Core.Presenter.Get<SFManager>().GetBuyItemId();
		// The effect is reset before closing so a repeat purchase starts from a clean effect.
		this.FX.Reset();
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
		case 5507:
			MainMarket.instance.BuyMaterialPointBtnClick();
			break;
		case 5508:
			MainMarket.instance.BuyMaterialPointMultiBtnClick();
			break;
		case 5551:
			MainMarket.instance.BuyCartridgeBtnClick();
			break;
		case 5552:
			MainMarket.instance.BuyCartridgeMultiBtnClick();
			break;
		}
	}
}
