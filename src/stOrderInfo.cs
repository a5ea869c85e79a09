using System;

/// <summary>
/// One sort-order drop-down of an inventory page.
/// </summary>
[Serializable]
public class stOrderInfo
{
	public UIPopupList uiPopupList;

	/// <summary>
	/// Puts the drop-down back on its first entry.
	/// </summary>
	public void ResetDefault()
	{
		if (uiPopupList != null && uiPopupList.items.Count > 0)
		{
			uiPopupList.value = uiPopupList.items[0];
		}
	}
}
