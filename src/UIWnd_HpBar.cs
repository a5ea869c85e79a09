using UnityEngine;

/// <summary>
/// The local character's health as a filled gage and a number.
/// </summary>
public class UIWnd_HpBar : UIWndBase
{
	public UISprite uiHpGage;
	public UILabel uiHpText;

	public void SetHP(float currentHP, float fullHP)
	{
		currentHP = Mathf.Max(currentHP, 0f);
		uiHpGage.fillAmount = fullHP > 0f ? Mathf.Clamp01(currentHP / fullHP) : 0f;
		// A living character with less than one point left still shows 1.
		uiHpText.text = Mathf.CeilToInt(currentHP).ToString();
	}
}
