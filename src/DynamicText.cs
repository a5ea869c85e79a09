using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// A damage number made by DynamicUI at a hit: it starts over the hit point, drifts up and to the
/// side picked by randType (0 left, 1 right) and removes itself after its show time.
/// </summary>
public class DynamicText : MonoBehaviour
{
	public UILabel uiDamage;
	public float showTime = 0.8f;
	public Vector2 drift = new Vector2(40f, 80f);
	public Color normalColor = Color.white;
	public Color otherColor = new Color(0.7f, 0.7f, 0.7f);
	public Color criticalColor = Color.yellow;
	public Color weakPointColor = new Color(1f, 0.5f, 0f);

	private Vector3 _worldPos;
	private float _side;
	private float _elapsed;

	public void SetInfoForReady(Vector3 worldPos, float damage, bool critical, bool weakPoint, int randType, bool bMyDamage)
	{
		_worldPos = worldPos;
		_side = randType == 0 ? -1f : 1f;
		_elapsed = 0f;
		if (uiDamage != null)
		{
			uiDamage.text = Mathf.RoundToInt(damage).ToString();
			uiDamage.color = critical ? criticalColor : weakPoint ? weakPointColor : bMyDamage ? normalColor : otherColor;
		}
		Place();
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed >= showTime)
		{
			Destroy(gameObject);
			return;
		}
		Place();
	}

	private void Place()
	{
		Camera cam = DynamicUI.instance != null && DynamicUI.instance.GetBaseCamera() != null ? DynamicUI.instance.GetBaseCamera() : Camera.main;
		if (cam == null)
		{
			return;
		}
		float t = showTime > 0f ? _elapsed / showTime : 1f;
		Vector3 pos = UIUtil.ConvertPosToUI(cam.WorldToScreenPoint(_worldPos));
		transform.localPosition = pos + new Vector3(drift.x * _side * t, drift.y * t, 0f);
		if (uiDamage != null)
		{
			uiDamage.alpha = 1f - t;
		}
	}
}
