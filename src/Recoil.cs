using System;
using UnityEngine;

/// <summary>
/// One kind of a weapon's recoil while it plays: each shot adds increaseForce up to maxIncrease,
/// then the value falls back by decValue per second, reaching that rate over decAccelTime along
/// accelCurve.
/// </summary>
[Serializable]
public struct Recoil
{
	public bool enable;
	public RecoilType recoilType;
	public s_Recoil recoilInfo;

	private float _current;
	private float _timeSinceShot;

	public void OccurRecoil()
	{
		_current = Mathf.Min(_current + recoilInfo.increaseForce, recoilInfo.maxIncrease);
		_timeSinceShot = 0.0f;
	}

	public float RecoilUpdate()
	{
		if (_current <= 0.0f)
			return 0.0f;
		_timeSinceShot += Time.deltaTime;
		float accel = 1.0f;
		if (recoilInfo.decAccelTime > 0.0f)
		{
			float t = Mathf.Clamp01(_timeSinceShot / recoilInfo.decAccelTime);
			accel = recoilInfo.accelCurve != null ? recoilInfo.accelCurve.Evaluate(t) : t;
		}
		_current = Mathf.Max(0.0f, _current - recoilInfo.decValue * accel * Time.deltaTime);
		return _current;
	}
}
