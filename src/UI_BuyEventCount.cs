using System;
using UnityEngine;

/// <summary>
/// How many of a limited store entry can still be bought: remaining and limit, and whether the
/// limit is daily or for the whole period (UILimitTypeText).
/// </summary>
[Serializable]
public class UI_BuyEventCount : ControlHelper
{
	public GameObject objRemainBuy;
	public UILabel uiCrtRemain;
	public UILabel uiMaxRemain;
	public UILabel UILimitTypeText;

	public override void Init()
	{
		objRemainBuy.SetActive(false);
		uiCrtRemain.text = string.Empty;
		uiMaxRemain.text = string.Empty;
	}
}
