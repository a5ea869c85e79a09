using Assets.Scripts.Cores;

namespace Assets.Scripts.InGame
{
	/// <summary>
	/// The in-game scene's hold on the match: the level's GameInfo (found in the scene or made here)
	/// and the clean-up when the battle ends.
	/// </summary>
	public class InGameManager : Presenter
	{
		public GameInfo InGameInfo { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			GameInfo info = GameEngine.instance != null ? GameEngine.instance.currentGameinfo : FindObjectOfType<GameInfo>();
			if (info == null)
				info = new UnityEngine.GameObject("GameInfo").AddComponent<GameInfo>();
			InGameInfo = info;
			if (GameEngine.instance != null)
				GameEngine.instance.currentGameinfo = info;
		}

		/// <summary>
		/// Removes the match's actors and the GameInfo, which outlives scene loads.
		/// </summary>
		public void EndBattle()
		{
			if (InGameInfo == null)
				return;
			InGameInfo.Cleanup();
			Destroy(InGameInfo.gameObject);
			if (GameEngine.instance != null)
				GameEngine.instance.currentGameinfo = null;
			InGameInfo = null;
		}
	}
}
