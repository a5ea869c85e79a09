namespace Assets.Scripts.InGame.Mode
{
	/// <summary>
	/// Two teams: every kill scores for the killer's team and the team score decides the match
	/// when the clock runs out.
	/// </summary>
	public class Versus3on3Mode : Mode
	{
		public override void Initialize()
		{
			base.Initialize();
			if (GameUI.instance != null && Info != null)
				GameUI.instance.UIWnd_SetScore(Info.teamInfos[0].TeamScore, Info.teamInfos[1].TeamScore);
		}
	}
}
