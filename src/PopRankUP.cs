using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

/// <summary>
/// The user's new rank after a level up: its icon, name and the level.
/// </summary>
public class PopRankUP : PopUpPage
{
	public UISprite uiRankIcon;
	public UILabel uiRankName;
	public UILabel uiLevel;

	public override void EnterPopUp()
	{
		base.EnterPopUp();
		int level = Core.Singleton.Get<GameRegistry>().User.Level;
		uiRankIcon.spriteName = UIUtil.GetCurrRankIcon(level);
		uiRankName.text = UIUtil.GetCurrRankName(level);
		uiLevel.text = level.ToString();
	}

	public void OnClick_Close()
	{
		GlobalUI.instance.PopUpClose(EPopUpMenu.POP_RankUP);
	}
}
