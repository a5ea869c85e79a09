using Assets.Scripts.Cores;
using Protocol;

/// <summary>
/// A promotion offer (an entry of SFManager.promotionlist): the item and its store price. Buying
/// goes through the buy popup, which schedules the offer's next showing once it is bought.
/// </summary>
public class PopConditionStore : PopUpPage
{
	public UISprite uiItemImage;
	public UILabel uiItemName;
	public UILabel uiPrice;

	private int _itemId;

	public override void EnterPopUp(int index)
	{
		base.EnterPopUp(index);
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.promotionIndex = index;
		_itemId = sf.promotionlist[index].itemid;
		dfItemInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(_itemId);
		stStoreInfo store = sf.GetStoreInfo(_itemId, 1);
		uiItemImage.spriteName = info != null ? info.itemimage : string.Empty;
		uiItemName.text = info != null ? info.strRepresentName : string.Empty;
		uiPrice.text = store != null ? store.price.ToString() : string.Empty;
	}

	public void OnClick_Buy()
	{
		SFManager sf = Core.Presenter.Get<SFManager>();
		sf.isBuyPromotion = true;
		sf.SetBuyItemId(_itemId);
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_ConditionStore);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy);
	}

	public void OnClick_Close()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_ConditionStore);
	}
}
