namespace Assets.Scripts.InGame.Mode
{
	/// <summary>
	/// Every player for himself: kills decide the match when the clock runs out.
	/// </summary>
	public class Versus1on1Mode : Mode
	{
		public override void Initialize()
		{
			base.Initialize();
			if (GameUI.instance != null)
				GameUI.instance.UIWnd_SetScore(0, 0);
		}
	}
}
