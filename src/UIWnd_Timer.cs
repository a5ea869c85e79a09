using UnityEngine;

/// <summary>
/// The match clock. SetTime sets the seconds left; the window counts them down on game time,
/// so it stops while single play is paused, and shows them as mm:ss.
/// </summary>
public class UIWnd_Timer : UIWndBase
{
	public UILabel uiTime;

	private float _remainTime;

	public void SetTime(float time)
	{
		_remainTime = Mathf.Max(time, 0f);
		ShowTime();
	}

	void Update()
	{
		if (_remainTime <= 0f)
			return;

		_remainTime = Mathf.Max(_remainTime - Time.deltaTime, 0f);
		ShowTime();
	}

	void ShowTime()
	{
		int seconds = Mathf.CeilToInt(_remainTime);
		uiTime.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}
}
