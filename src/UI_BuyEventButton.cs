using System;
using Assets.Scripts.Utility;
using Protocol;
using UnityEngine;

/// <summary>
/// The buy button of a store entry: the icon of the money it costs (money, in gold, jewel, cash
/// order under mainGO) and the price.
/// </summary>
[Serializable]
public class UI_BuyEventButton : ControlHelper
{
	public GameObject[] money = new GameObject[0];
	public UILabel uiPrice;

	public override void Init()
	{
		money = new[] { GetUIGameObject(mainGO, "Gold"), GetUIGameObject(mainGO, "Jewel"), GetUIGameObject(mainGO, "Cash") };
	}

	public virtual void Setbutton(stStoreInfo storeinfo)
	{
		int type = UIUtil.SellTypeToInt(storeinfo.selltype);
		for (int i = 0; i < money.Length; ++i)
		{
			if (money[i] != null)
			{
				money[i].SetActive(i == type - 1);
			}
		}
		uiPrice.text = PriceText(storeinfo, storeinfo.price);
	}

	/// <summary>
	/// A free entry shows the language table's "free"; market 11 prices keep two decimals.
	/// </summary>
	protected static string PriceText(stStoreInfo storeinfo, float price)
	{
		if (price <= 0)
		{
			return Util.GetStringLanguageTable(7119);
		}
		return storeinfo.market_code == 11 ? string.Format("{0:#,##0.##}", price) : string.Format("{0:n0}", price);
	}
}
