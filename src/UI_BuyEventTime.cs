using System;
using UnityEngine;

/// <summary>
/// The countdown to the end of a store entry's sale (shown while the sale runs).
/// </summary>
[Serializable]
public class UI_BuyEventTime : ControlHelper
{
	public GameObject objEndBuy;
	public UILabel uiEndBuyTime;

	public override void Init()
	{
		objEndBuy.SetActive(false);
		uiEndBuyTime.text = string.Empty;
	}
}
