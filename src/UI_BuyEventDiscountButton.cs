using System;
using Protocol;

/// <summary>
/// The buy button of a discounted store entry: the old price (struck through), the price after the
/// discount and the discount rate.
/// </summary>
[Serializable]
public class UI_BuyEventDiscountButton : UI_BuyEventButton
{
	public UILabel uiNewPrice;
	public UILabel uiDiscountRate;

	public override void Setbutton(stStoreInfo storeinfo)
	{
		base.Setbutton(storeinfo);
		float newPrice = storeinfo.price - storeinfo.price * storeinfo.discount_rate * 0.01f;
		uiNewPrice.text = PriceText(storeinfo, storeinfo.market_code == 11 ? newPrice : (int)newPrice);
		uiDiscountRate.text = storeinfo.discount_rate + "%";
	}
}
