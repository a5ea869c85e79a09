using UnityEngine;

/// <summary>
/// One HUD window under GameUI. GameUI registers it by wndType after Initialize, and only while
/// IsUsing holds; a window the current match does not use clears IsUsing in Initialize.
/// </summary>
public class UIWndBase : MonoBehaviour
{
	public eUIWndType wndType = eUIWndType.None;

	public bool IsUsing { get; protected set; } = true;

	public virtual void Initialize()
	{
		IsUsing = true;
	}

	public virtual void SetVisible(bool bShow)
	{
		gameObject.SetActive(bShow);
	}

	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}
}
