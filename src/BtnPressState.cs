using System;
using UnityEngine;

/// <summary>
/// Press-and-hold on a button: the press runs the action once, and holding it past REPEAT_DELAY
/// runs it again every REPEAT_INTERVAL seconds until release. Nothing runs while the button on
/// the same object is disabled.
/// </summary>
public class BtnPressState : MonoBehaviour
{
	private const float REPEAT_DELAY = 0.5f;
	private const float REPEAT_INTERVAL = 0.1f;

	private Action<int> _process;
	private int _index;
	private bool _pressed;
	private float _nextTime;
	private UIButton _button;

	void Awake()
	{
		_button = GetComponent<UIButton>();
	}

	public void SetProcessing(Action<int> process, int index)
	{
		_process = process;
		_index = index;
	}

	void OnPress(bool isPressed)
	{
		_pressed = isPressed;
		if (isPressed)
		{
			_nextTime = REPEAT_DELAY;
			Process();
		}
	}

	void Update()
	{
		if (_pressed == false)
			return;

		_nextTime -= Time.deltaTime;
		if (_nextTime > 0f)
			return;

		_nextTime = REPEAT_INTERVAL;
		Process();
	}

	void Process()
	{
		if (_process == null || (_button != null && _button.isEnabled == false))
			return;

		_process(_index);
	}
}
