using UnityEngine;

/// <summary>
/// A drone a character's summon skill brings: it keeps near the one who summoned it and fires
/// at the enemy it has in sight.
/// </summary>
public class SummonDroneAIController : AIController
{
	public float followDistance = 5f;

	public override void OnUpdate(float timeDelta)
	{
		if (targetEnemy != null && (targetEnemy.position - controlledCharacter.position).magnitude > SightRange)
			OnNotifyEnemyChanged(null);
		base.OnUpdate(timeDelta);

		if (targetEnemy != null && !targetEnemy.IsDead() && controlledCharacter.currentWeapon != null)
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
}
