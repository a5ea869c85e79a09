using UnityEngine;

/// <summary>
/// The persistent root of the game (kept across scene loads, holding the sound manager and the
/// other lasting objects). In a match it knows the match's GameInfo and creates the input objects
/// of the characters.
/// </summary>
public class GameEngine : MonoBehaviour
{
	public static GameEngine instance;

	private GameInfo _currentGameinfo;

	public GameInfo currentGameinfo
	{
		get
		{
			if (_currentGameinfo == null)
				_currentGameinfo = FindObjectOfType<GameInfo>();
			return _currentGameinfo;
		}
		set { _currentGameinfo = value; }
	}

	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		ProhibitWordFilter.LoadProhibitWordList_TextAsset();
	}

	public GameInput CreateGameInput(GameObject owner, bool bHelperInput = false)
	{
		GameInput input = owner.GetComponent<GameInput>();
		if (input == null)
			input = owner.AddComponent<GameInput>();
		input.bHelperInput = bHelperInput;
		input.bClearActionButton = !bHelperInput;
		return input;
	}
}
