using UnityEngine;

/// <summary>
/// The match's vibration: once switched on, each VibPlay shakes the device, at most once per
/// kind of shake within that kind's interval, so full-auto fire does not buzz without a break.
/// </summary>
public class SF_Vibration : MonoBehaviour
{
	public static SF_Vibration instance;

	public float[] minInterval = new float[] { 0.3f, 0.2f, 0.0f, 0.0f, 0.0f, 0.5f };

	private bool _enabled;
	private float[] _lastPlayTime = new float[(int)VibrationType.End];

	private void Awake()
	{
		instance = this;
		for (int i = 0; i < _lastPlayTime.Length; i++)
			_lastPlayTime[i] = float.MinValue;
	}

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void InitialVibration()
	{
		_enabled = true;
	}

	public void DisableVibration()
	{
		_enabled = false;
	}

	public void VibPlay(VibrationType type)
	{
		if (!_enabled || type == VibrationType.End)
			return;

		int index = (int)type;
		float interval = index < minInterval.Length ? minInterval[index] : 0.0f;
		if (Time.time - _lastPlayTime[index] < interval)
			return;

		_lastPlayTime[index] = Time.time;
		Handheld.Vibrate();
	}
}
