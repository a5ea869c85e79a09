using UnityEngine;

/// <summary>
/// A thrown projectile. While aimed it shows its arc from vStartPos to vEndPos; once thrown it
/// flies that arc under gravity, no farther than MaxFlyDistance, and explodes where it lands or on
/// what it hits first.
/// </summary>
public class Grenade : Projectile
{
	public Collider ColliderObj;
	[HideInInspector]
	public float MaxFlyDistance;
	[HideInInspector]
	public Vector3 vStartPos;
	[HideInInspector]
	public Vector3 vEndPos;

	private Vector3 _launchVelocity;
	private float _flyTime;
	private float _flyElapsed;
	private bool _flying;

	public override void AwakeActor()
	{
		base.AwakeActor();
		if (ColliderObj == null)
			ColliderObj = GetComponent<Collider>();
	}

	public void Initialize(bool pooling)
	{
		Initialize(pooling, null);
	}

	/// <summary>
	/// Works out the throw from vStartPos to vEndPos at the given speed and shows its arc.
	/// </summary>
	public void SimulPreCalculate(float speed)
	{
		_flyTime = Mathf.Max(0.1f, Vector3.Distance(vStartPos, vEndPos) / Mathf.Max(speed, 0.01f));
		_launchVelocity = CalculateForce(vStartPos, vEndPos, _flyTime);
		if (arcSimul != null)
			arcSimul.SetArcSimul(vStartPos, vEndPos, _launchVelocity, _flyTime);
	}

	public override void SetInfomation(Vector3 startPos, Vector3 targetPos, Transform parentTr, float SpreadAngle, float speed, GameActor targetActor = null)
	{
		Vector3 toTarget = targetPos - startPos;
		if (MaxFlyDistance > 0.0f && toTarget.magnitude > MaxFlyDistance)
			targetPos = startPos + toTarget.normalized * MaxFlyDistance;

		vStartPos = startPos;
		vEndPos = targetPos;
		SimulPreCalculate(speed);
		if (arcSimul != null)
			arcSimul.ClearArcSimul();

		Vector3 launchDir = _launchVelocity.sqrMagnitude > 0.0f ? _launchVelocity.normalized : transform.forward;
		SetInfomation(startPos, targetPos, launchDir, SpreadAngle, speed, targetActor);
		_flyElapsed = 0.0f;
		_flying = true;
	}

	protected override void ActorTick(float timeDelta, float timeCurrent)
	{
		if (_flying && eProjectileStep == EProjectileStep.Moving)
		{
			_flyElapsed += timeDelta;
			float t = Mathf.Min(_flyElapsed, _flyTime);
			transform.position = vStartPos + _launchVelocity * t + Physics.gravity * (0.5f * t * t);
			if (_flyElapsed >= _flyTime)
			{
				_flying = false;
				ProjectileDamage(transform.position, Vector3.up, null, false);
				ChangeProjStep(EProjectileStep.Explosion);
			}
		}

		base.ActorTick(timeDelta, timeCurrent);

		if (bExploded)
			_flying = false;
	}

	public override void ClearProjectile()
	{
		base.ClearProjectile();
		_flying = false;
	}
}
