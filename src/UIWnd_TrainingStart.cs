using UnityEngine;
using Assets.Scripts.Utility;

/// <summary>
/// Training mode's start/stop button, the count before the run starts and the run's time.
/// </summary>
public class UIWnd_TrainingStart : UIWndBase
{
	private const int START_COUNT = 3;

	public GameObject objStartLabel;
	public GameObject objStopLabel;
	public UILabel uiCount;
	public UILabel uiTime;

	private float _countTime;

	public override void Initialize()
	{
		base.Initialize();
		IsUsing = Util.IsTrainingModePlay();
		uiCount.gameObject.SetActive(false);
		OnStartLabel(true);
	}

	// The button reads "start" before a run and "stop" during one.
	public void OnStartLabel(bool bStart)
	{
		objStartLabel.SetActive(bStart);
		objStopLabel.SetActive(!bStart);
	}

	public void SetStartCount()
	{
		_countTime = START_COUNT;
		uiCount.text = START_COUNT.ToString();
		uiCount.gameObject.SetActive(true);
	}

	public void SetTime(float time)
	{
		int seconds = (int)Mathf.Max(time, 0f);
		uiTime.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}

	void Update()
	{
		if (_countTime <= 0f)
			return;

		_countTime -= Time.deltaTime;
		if (_countTime > 0f)
			uiCount.text = Mathf.CeilToInt(_countTime).ToString();
		else
			uiCount.gameObject.SetActive(false);
	}
}
