/*
 * A WeaponBase item whose attack returns false if its owner is dead. Otherwise it runs the base
 * attack and lets the hit box's special event change the result. On success it delivers the
 * damage: OnAttacked or AttackedSimulated in engine-dev, training or unconnected play, and
 * _ProcessAttacked_MultiPlay otherwise.
 */
using UnityEngine;
using Assets.Scripts.InGame;
using Assets.Scripts.Utility;

public class InventoryActor : WeaponBase
{
	public EEquipState eCurrentEquip;

	/// <summary>
	/// Empty override, so the base AwakeActor does not run for this type.
	/// </summary>
	public override void AwakeActor()
	{
	}

	protected override void StartActor()
	{
		base.StartActor();
	}

	public override bool ExecuteAttack(GameActor target, DamageInfoStruct damageInfo, Vector3 vHitPosition, Vector3 vHitNormal, EHitBox eHitbox, HitBox hitBoxComp, string boneName, out DamageInstance damage, bool bIgnoreStats = false)
	{
		damage = null;
		if (OwnerActor.IsDead())
		{
			return false;
		}
		bool flag = base.ExecuteAttack(target, damageInfo, vHitPosition, vHitNormal, eHitbox, hitBoxComp, boneName, out damage, bIgnoreStats);
		if (hitBoxComp != null)
		{
			flag = hitBoxComp.ApplySpecialEvent(OwnerActor, target, damage, flag);
		}
		if (!flag)
		{
			return false;
		}
		GameCharacter owner = OwnerActor as GameCharacter;
		ObjectCharacter objectCharacter;
		// Every branch calls the same generic method; only the type argument T is narrowed.
		if (target is ObjectCharacter)
		{
			objectCharacter = (target as ObjectCharacter);
			_ProcessAttacked(owner, objectCharacter, damage);
		}
		else if (target is MechCharacter)
		{
			MechCharacter attacked = target as MechCharacter;
			_ProcessAttacked(owner, attacked, damage);
		}
		else if (target is GameCharacter || target is CharacterBot)
		{
			GameCharacter attacked2 = target as GameCharacter;
			_ProcessAttacked(owner, attacked2, damage);
		}
		else
		{
			_ProcessAttacked(owner, target, damage);
		}
		return true;
	}

	private void _ProcessAttacked<T>(GameCharacter owner, T attacked, DamageInstance damage) where T : GameActor
	{
		if (Util.IsGameEngineDev() || Util.IsTrainingModePlay() || Util.IsNotConnectPlay())
		{
			// Non-master targets only simulate the hit, except in unconnected play, where every
			// target runs OnAttacked.
			if (!attacked.IsMaster() && !Util.IsNotConnectPlay())
			{
				attacked.AttackedSimulated(damage);
			}
			else
			{
				attacked.OnAttacked(owner, damage, false);
			}
		}
		else
		{
			_ProcessAttacked_MultiPlay(owner, attacked, damage);
		}
	}
}
