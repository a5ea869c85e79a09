using Assets.Scripts.Cores.Scenes;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Sound;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Cores
{
	/// <summary>
	/// Base of the Lobby, Tutorial and InGame scene presenters: the session data, the server
	/// connection and the scene's UI sounds.
	/// </summary>
	public abstract class BaseScene : ScenePresenter
	{
		protected GameRegistry Registry { get { return Core.Singleton.Get<GameRegistry>(); } }

		public GameNet Net { get { return Core.Singleton.Get<GameNet>(); } }

		public UISound UISound { get; set; }

		/// <summary>
		/// Starts the coroutine the scene transition named, if any.
		/// </summary>
		public override void Initialize()
		{
			if (!string.IsNullOrEmpty(StateCoroutine))
			{
				StartCoroutine(StateCoroutine);
			}
		}

		/// <summary>
		/// Stops the scene's loops before the next scene loads.
		/// </summary>
		public override void Release()
		{
			StopAllCoroutines();
		}

		/// <summary>
		/// The scene's own content is in place: the loading screen finishes and closes.
		/// </summary>
		protected void LoadComplete()
		{
			UIUtil.ProgressLoadingUI(100f);
			UIUtil.ShowLoadingUI(false);
		}
	}
}
