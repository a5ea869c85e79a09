using UnityEngine;

/// <summary>
/// The kill-combo counter. Each Activate is one kill on the local side; a kill within COMBO_TIME
/// seconds of the previous one raises the count, a later one starts over at 1. When the time runs
/// out without a kill the count resets and the counter hides.
/// </summary>
public class ComboUI : MonoBehaviour
{
	private const float COMBO_TIME = 5f;

	public UILabel uiComboCount;

	private float _remainTime;

	public int ComboCount { get; private set; }

	public void Activate()
	{
		if (_remainTime <= 0f)
			ComboCount = 0;

		ComboCount++;
		_remainTime = COMBO_TIME;
		uiComboCount.text = ComboCount.ToString();
	}

	void Update()
	{
		if (_remainTime <= 0f)
			return;

		_remainTime -= Time.deltaTime;
		if (_remainTime <= 0f)
		{
			ComboCount = 0;
			gameObject.SetActive(false);
		}
	}
}
