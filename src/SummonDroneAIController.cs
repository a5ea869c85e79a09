using UnityEngine;

/// <summary>
/// A drone a character's summon skill brings: it keeps near the one who summoned it and fires
/// at the nearest enemy in sight.
/// </summary>
public class SummonDroneAIController : AIController
{
	public float followDistance = 5f;

	public override void OnUpdate(float timeDelta)
	{
		base.OnUpdate(timeDelta);
		if (targetEnemy == null || targetEnemy.IsDead() || (targetEnemy.position - controlledCharacter.position).magnitude > SightRange)
			OnNotifyEnemyChanged(FindNearestEnemy());

		if (targetEnemy != null && controlledCharacter.currentWeapon != null)
		{
			Vector3 from = controlledCharacter.currentWeapon.GetBulletSpawnPosition();
			Vector3 to = targetEnemy.GetAimTarget();
			controlledCharacter.SetWeaponTarget(from, to, (to - from).normalized);
			controlledCharacter.StartFire(EWeaponSlot.Primary);
		}
		else
		{
			controlledCharacter.StopFireAll();
		}

		if (summonCalledCharacter != null && !StartMoveByPath && !controlledCharacter.IsMoving() && (summonCalledCharacter.position - controlledCharacter.position).magnitude > followDistance)
			controlledCharacter.MoveToLocation(summonCalledCharacter.position);
	}

	private GameActor FindNearestEnemy()
	{
		if (controlledCharacter.teamInfo == null)
			return null;
		GameActor nearest = null;
		float best = SightRange;
		foreach (GameActor enemy in controlledCharacter.teamInfo.enemies)
		{
			if (enemy == null || enemy.IsDead())
				continue;
			float distance = (enemy.position - controlledCharacter.position).magnitude;
			if (distance <= best)
			{
				best = distance;
				nearest = enemy;
			}
		}
		return nearest;
	}
}
