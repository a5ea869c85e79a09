using UnityEngine;

/// <summary>
/// Sits on a crosshair and pushes its arms outward as the weapon's spread grows.
/// </summary>
public class RecoilHelper : MonoBehaviour
{
	public Transform[] arms;
	public float maxOffset = 30.0f;

	private Vector3[] _restPositions;

	private void Awake()
	{
		if (arms == null)
			arms = new Transform[0];
		_restPositions = new Vector3[arms.Length];
		for (int i = 0; i < arms.Length; i++)
			_restPositions[i] = arms[i] != null ? arms[i].localPosition : Vector3.zero;
	}

	public void ControlRecoil_UI(float current, float max)
	{
		float ratio = max > 0.0f ? Mathf.Clamp01(current / max) : 0.0f;
		for (int i = 0; i < arms.Length; i++)
		{
			if (arms[i] == null)
				continue;
			arms[i].localPosition = _restPositions[i] + _restPositions[i].normalized * (ratio * maxOffset);
		}
	}
}
