using UnityEngine;

/// <summary>
/// A beam or flame a skill emits from a muzzle while it lasts. It points at its target; the spread
/// kinds sweep the aim point across spreadDistance, sideways or toward the shooter, at their speed:
/// once (then it ends by itself) or back and forth. FollowingTarget turns toward a moving target.
/// </summary>
public class Radiation : MonoBehaviour
{
	public bool checkCollider = true;
	[HideInInspector]
	public LayerMask fireRayMask;

	public Vector3 FirePosition { get; private set; }
	public Vector3 FireDirection { get; private set; }
	public bool Active { get; private set; }

	private RadiationHitGroupType _hitGroupType;
	private Vector3 _target;
	private float _spreadDistance;
	private float _speed;
	private float _sweep;
	private float _sweepSign = 1.0f;

	public void SetBulletInfo(Vector3 from, Vector3 to, Vector3 fireDir, float spreadDistance, float speed, RadiationHitGroupType hitGroupType)
	{
		_hitGroupType = hitGroupType;
		_target = to;
		_spreadDistance = spreadDistance;
		_speed = speed;
		_sweep = IsSweeping() ? -spreadDistance : 0.0f;
		_sweepSign = 1.0f;
		FirePosition = from;
		FireDirection = fireDir;
		Active = true;
		gameObject.SetActive(true);
		Apply();
	}

	/// <summary>
	/// Moves the muzzle and turns the beam to a new direction, keeping its reach.
	/// </summary>
	public void UpdagteInfo(Vector3 from, Vector3 fireDir)
	{
		float reach = Mathf.Max(Vector3.Distance(FirePosition, _target), 1.0f);
		FirePosition = from;
		_target = from + fireDir.normalized * reach;
		Apply();
	}

	/// <summary>
	/// Moves the muzzle and turns the aim point toward the target by at most speed per second.
	/// </summary>
	public void UpdateInfo(Vector3 target, Vector3 from, float speed)
	{
		FirePosition = from;
		_target = Vector3.MoveTowards(_target, target, speed * Time.deltaTime);
		Apply();
	}

	public void Terminate()
	{
		Active = false;
		gameObject.SetActive(false);
	}

	private bool IsSweeping()
	{
		return _hitGroupType == RadiationHitGroupType.SpreadSideLineOnce
			|| _hitGroupType == RadiationHitGroupType.SpreadSideLineRepeat
			|| _hitGroupType == RadiationHitGroupType.SpreadFrontLine;
	}

	private void Update()
	{
		if (!Active || !IsSweeping())
			return;

		_sweep += _sweepSign * _speed * Time.deltaTime;
		if (_sweep > _spreadDistance || _sweep < -_spreadDistance)
		{
			if (_hitGroupType == RadiationHitGroupType.SpreadSideLineRepeat)
			{
				_sweep = Mathf.Clamp(_sweep, -_spreadDistance, _spreadDistance);
				_sweepSign = -_sweepSign;
			}
			else
			{
				Terminate();
				return;
			}
		}
		Apply();
	}

	private void Apply()
	{
		Vector3 aim = _target;
		Vector3 toTarget = _target - FirePosition;
		if (IsSweeping())
		{
			Vector3 flat = new Vector3(toTarget.x, 0.0f, toTarget.z).normalized;
			if (_hitGroupType == RadiationHitGroupType.SpreadFrontLine)
				aim -= flat * _sweep;
			else
				aim += Vector3.Cross(flat, Vector3.up) * _sweep;
		}

		Vector3 direction = aim - FirePosition;
		if (direction.sqrMagnitude > Vector3.kEpsilon)
			FireDirection = direction.normalized;
		transform.position = FirePosition;
		transform.rotation = Quaternion.LookRotation(FireDirection);
	}
}
