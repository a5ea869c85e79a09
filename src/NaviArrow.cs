using UnityEngine;

/// <summary>
/// The arrow over a waypoint that shows the player where a move button leads; it can blink.
/// </summary>
public class NaviArrow : MonoBehaviour
{
	public float blinkInterval = 0.5f;

	private bool _bBlink;
	private float _blinkTime;

	public bool IsOn { get; private set; }

	public void PlayOnOff(bool bOn, bool bBlink)
	{
		IsOn = bOn;
		_bBlink = bOn && bBlink;
		_blinkTime = 0f;
		gameObject.SetActive(bOn);
	}

	private void Update()
	{
		if (!_bBlink)
			return;
		_blinkTime += Time.deltaTime;
		if (_blinkTime < blinkInterval)
			return;
		_blinkTime = 0f;
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
			renderer.enabled = !renderer.enabled;
	}
}
