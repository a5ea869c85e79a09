using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Item row: every item the game sells or gives, keyed by itemcode (a two-letter type and the
/// row's factory index, e.g. "FP05501" is row 5501). itemtype and part_type are one-letter kinds.
/// </summary>
[Serializable]
public class dfItemInfo : dfFactoryItemBase
{
	/// <summary>
	/// Currency an item is sold for: gold, jewel, cash or friend points; numbered as
	/// UIUtil.SellTypeToInt numbers the letters.
	/// </summary>
	public enum ESellType
	{
		None = 0,
		G = 1,
		J = 2,
		C = 3,
		F = 4,
	}

	/// <summary>
	/// P: the item lasts for usetime only.
	/// </summary>
	public enum EDurationType
	{
		None,
		P,
	}

	public string itemcode;
	public string itemname;
	public string itemtype;
	public string part_type;
	public string itemimage;
	public string spriteCode;
	public string itemgradecolor;
	public int upgrade_level;
	public int buy_limit;
	public bool isLock;

	public bool issell;
	public ESellType selltype;
	public int gold_price;
	public int jewel_price;
	public int cash_price;

	public EDurationType usetype;
	public int usetime;

	public int addexp;
	public int addsp;

	[HideInInspector]
	public ObscuredBool issell_s;
	[HideInInspector]
	public ObscuredInt selltype_s;
	[HideInInspector]
	public ObscuredInt gold_price_s;
	[HideInInspector]
	public ObscuredInt jewel_price_s;
	[HideInInspector]
	public ObscuredInt addexp_s;
	[HideInInspector]
	public ObscuredInt addsp_s;

	public override void SecureInit()
	{
		issell_s = issell;
		selltype_s = (int)selltype;
		gold_price_s = gold_price;
		jewel_price_s = jewel_price;
		addexp_s = addexp;
		addsp_s = addsp;
	}
}
