using Assets.Scripts.Cores;
using Assets.Scripts.User;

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

		protected override eResult DecideTimeOverResult()
		{
			Player me = Core.Singleton.Get<GameRegistry>().MyPlayer;
			if (me == null || Info == null)
				return eResult.Draw;
			int mine = Info.teamInfos[me.TeamID].TeamScore;
			int theirs = Info.teamInfos[me.TeamID == 0 ? 1 : 0].TeamScore;
			return mine > theirs ? eResult.Win : (mine < theirs ? eResult.Lose : eResult.Draw);
		}
	}
}
