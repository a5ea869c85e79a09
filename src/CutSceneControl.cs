using UnityEngine;

/// <summary>
/// The match's cut scenes, one per scene: the finish shot that shows the last kill when the
/// match is decided, and the tutorial scenes that wait for the skill button. While
/// one plays, pausing is not allowed.
/// </summary>
public class CutSceneControl : MonoBehaviour
{
	public static CutSceneControl instance;

	public bool bWinOccur;
	public bool bLoseOccur;

	private bool _playing;
	private float _remainTime;
	private Camera _shotCamera;
	private Vector3 _restorePosition;
	private Quaternion _restoreRotation;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public bool IsCutscenePlaying()
	{
		return _playing;
	}

	/// <summary>
	/// Shows the target from camPos for lifeTime seconds; the camera stays there until
	/// RestoreFinishShot.
	/// </summary>
	public void FinishShot(GameObject target, Vector3 camPos, bool bWin, float lifeTime)
	{
		bWinOccur = bWin;
		bLoseOccur = !bWin;
		_playing = true;
		_remainTime = lifeTime;
		_shotCamera = Camera.main;
		if (_shotCamera == null || target == null)
			return;
		_restorePosition = _shotCamera.transform.position;
		_restoreRotation = _shotCamera.transform.rotation;
		_shotCamera.transform.position = camPos;
		_shotCamera.transform.LookAt(target.transform);
	}

	public void RestoreFinishShot()
	{
		_playing = false;
		if (_shotCamera == null)
			return;
		_shotCamera.transform.position = _restorePosition;
		_shotCamera.transform.rotation = _restoreRotation;
		_shotCamera = null;
	}

	// The skip button ends the scene that plays.
	public void CutsceneExitButtonOn()
	{
		_playing = false;
	}

	// A tutorial scene that waits for the skill button ends once it is pressed.
	public void TutorialSkillButtonCheckExit()
	{
		_playing = false;
	}

	private void Update()
	{
		if (!_playing)
			return;
		_remainTime -= Time.unscaledDeltaTime;
		if (_remainTime <= 0f)
			_playing = false;
	}
}
