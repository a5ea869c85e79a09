/*
 * The circle follows its owner every frame and counts down the fire event's duration. Whenever its
 * interval timer reaches fireInterval, it damages the enemies in range. InitialFireCircle must run
 * first, because Update returns while there is no owner. When time runs out or the owner dies, the
 * circle tells the range skill to end its fire events, drops the owner and deactivates itself.
 */
using UnityEngine;

namespace Assets.Scripts.Cores.Activities
{
	/// <summary>
	/// A skill's burning (or choking) circle around its caster: for the fire event's duration it
	/// hurts every enemy within spreadDistance once per fireInterval, then it goes out and ends the
	/// skill's fire events.
	/// </summary>
	public class FireCircle : MonoBehaviour
	{
		private GameCharacter _owner;
		private dfSkillRange _skill;
		private dfSkillRange.FireEvent _fireEvent;
		private float _remainTime;
		private float _intervalTime;

		public void InitialFireCircle(GameCharacter owner, dfSkillRange.FireEvent fireEvent)
		{
			_owner = owner;
			_fireEvent = fireEvent;
			_skill = owner.skillManager.currentSkill as dfSkillRange;
			_remainTime = fireEvent.duration;
			// The interval timer starts full, so the first burn happens on the very first Update.
			_intervalTime = fireEvent.fireInterval;
			transform.position = owner.position;
			gameObject.SetActive(true);
		}

		private void Update()
		{
			if (_owner == null)
				return;

			transform.position = _owner.position;
			_remainTime -= Time.deltaTime;
			_intervalTime += Time.deltaTime;
			if (_intervalTime >= _fireEvent.fireInterval)
			{
				_intervalTime = 0.0f;
				Burn();
			}

			if (_remainTime <= 0.0f || _owner.IsDead())
			{
				if (_skill != null)
					_skill.FireEventOff();
				_owner = null;
				gameObject.SetActive(false);
			}
		}

		private void Burn()
		{
			if (_owner.teamInfo == null)
				return;

			// When a range skill is active, the damage is rebuilt from the event's base values
			// through that skill; otherwise the event's own values are used as they are.
			DamageInfoStruct damage = _fireEvent.damageInfo;
			if (_skill != null)
			{
				damage = new DamageInfoStruct();
				_skill.SetupDamageInfo(ref damage, _fireEvent.damageInfo);
			}
			damage.eDamageType = EDamageType.Radiant;

			foreach (GameActor enemy in _owner.teamInfo.enemies.ToArray())
			{
				if (enemy == null || enemy.IsDead())
					continue;
				// Range is a straight 3D distance from the circle's centre, so an enemy at exactly
				// spreadDistance is still hit.
				if (Vector3.Distance(enemy.position, transform.position) > _fireEvent.spreadDistance)
					continue;
				if (_fireEvent.safeZoneCheck)
				{
					CharacterHuman human = enemy as CharacterHuman;
					if (human != null && human.waypointCurrent != null && human.waypointCurrent.safeZone)
						continue;
				}
				_owner.ExecuteAttackGameCharacter(enemy, damage, enemy.collisionCenter, Vector3.up, EHitBox.None, null, string.Empty);
			}
		}
	}
}
