using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// Asks the player to review the game: reviewing opens the store page and tells the server, so
/// the request is not shown again; later just closes.
/// </summary>
public class PopReview : PopUpPage
{
	public string reviewUrl = string.Empty;

	public void OnClick_Review()
	{
		Core.Presenter.Get<SFManager>().Save_Review_Count(1);
		if (!string.IsNullOrEmpty(reviewUrl))
		{
			Application.OpenURL(reviewUrl);
		}
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_review);
	}

	public void OnClick_Later()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_review);
	}
}
