using UnityEngine;

/// <summary>
/// A one-line notice. float.MaxValue for showTime keeps it up until it is hidden, and for y keeps
/// the window where it is.
/// </summary>
public class UIWnd_SimpleNotice : UIWndBase
{
	public UILabel uiMessage;

	private float _remainTime = float.MaxValue;

	public override void Initialize()
	{
		base.Initialize();
		SetVisible(false);
	}

	public void ShowMessage(string msg, float showTime, float y)
	{
		uiMessage.text = msg;
		_remainTime = showTime;

		if (y != float.MaxValue)
		{
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3(pos.x, y, pos.z);
		}

		SetVisible(true);
	}

	void Update()
	{
		if (_remainTime == float.MaxValue)
			return;

		_remainTime -= Time.deltaTime;
		if (_remainTime <= 0f)
		{
			_remainTime = float.MaxValue;
			SetVisible(false);
		}
	}
}
