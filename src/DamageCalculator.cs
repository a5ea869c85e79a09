/*
 * Computes the damage of one hit into result.fDamageAmount, starting from the absolute damage in
 * the damage info. Buffs of attacker and victim give compounding multipliers, and attacker, weapon
 * or projectile stats are summed into one Status. These are applied in a fixed order: flat add,
 * armor weight, offence, critical, armor, final ratios, max-HP override, minimum of one, splash
 * and weak factors, then flat buff damage. It also fills gun skill gauges, can bounce the hit back
 * to the attacker, and stamps the victim's assist time.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DamageCalculator
{
	/// <summary>
	/// Leaves result untouched when an argument is null or no attacker is set. Non-projectile hits
	/// are multiplied by fWeakDamageRatio unless the attacker is driven by a
	/// SummonDroneAIController, so the default 0.0 zeroes them.
	/// </summary>
	public static void CalcDamage(ref DamageInstance result, GameActor acAttacked, DamageInfoStruct dmgInfo, bool bHitWeakPoint, bool bIgnoreStats, float fWeakDamageRatio = 0.0f, bool IsAttackedInteractiveObj = false)
	{
		if (result == null || acAttacked == null || dmgInfo == null)
		{
			return;
		}

		if (result.attackerTop == null && result.attackerProjectile == null && result.attackerWeapon == null)
		{
			return;
		}

		// Reflected hits skip every modifier, which also keeps them from being reflected again.
		if (dmgInfo.bReflectDamage == true)
		{
			result.fDamageAmount = Mathf.Max(0.0f, dmgInfo.fAbsoluteDamage_s);
			return;
		}

		#region 버프스킬 적용
		float resultCritical = 100.0f / 100.0f;
		float resultOffence = 100.0f / 100.0f;
		int ResultAddCritical = 0;
		float ResultAddDamage = 0.0f;

		GameCharacter attacker_fromSkillManager = result.attackerTop as GameCharacter;
		if(attacker_fromSkillManager != null && attacker_fromSkillManager.skillManager.RunBuffSkills != null)
        {
			// A buff percent of 0 is written back as 100 on the skill itself, so unset values stay
			// neutral. Two buffs at 120 compound to 1.2 × 1.2 = 1.44.
			foreach(var tmp in attacker_fromSkillManager.skillManager.RunBuffSkills)
            {
				if (tmp.OffencePercent == 0)
					tmp.OffencePercent = 100;
				
				resultOffence = resultOffence * (tmp.OffencePercent * 0.01f);

				if(tmp.CriticalPercent == 0)
					tmp.CriticalPercent = 100;

				resultCritical = resultCritical * (tmp.CriticalPercent * 0.01f);
				ResultAddCritical += tmp.Critical;
				
				if(tmp.AddDamage > 0)
                {
					ResultAddDamage = ResultAddDamage + tmp.AddDamage;
                }
			}
        }


		float resultDepence = 100.0f / 100.0f;
		float damageReducePercent = 100.0f / 100.0f;

		GameCharacter takenDamageActor_fromSkillManager = acAttacked as GameCharacter;
		if (takenDamageActor_fromSkillManager != null && takenDamageActor_fromSkillManager.skillManager.RunBuffSkills != null)
		{
			foreach (var tmp2 in takenDamageActor_fromSkillManager.skillManager.RunBuffSkills)
			{
				if (tmp2.DepencePercent == 0)
					tmp2.DepencePercent = 100;

				resultDepence = resultDepence * (tmp2.DepencePercent * 0.01f);

				if (tmp2.DamageReducePercent == 0)
					tmp2.DamageReducePercent = 100;

				damageReducePercent = damageReducePercent * (tmp2.DamageReducePercent * 0.01f);
			}
        }

		#endregion

		result.fDamageAmount = dmgInfo.fAbsoluteDamage_s;
		Status statusForCalc = new Status();

		#region 방어구, 무기 등으로 각종 능력 높인 수치 얻기
		// 어태커 스테이터스 누적
		if (result.attackerTop != null && result.attackerTop.hasStatus) {
			statusForCalc.Accumulate(result.attackerTop.Status);
		}

		// 총알은 총의 스테이터스 누적
		if (result.attackerProjectile == null && result.attackerWeapon != null && result.attackerWeapon.hasStatus) {
			statusForCalc.Accumulate(result.attackerWeapon.Status);
		} 
		else if (result.attackerProjectile != null) {
			if (result.attackerProjectile.IsMyPlayerTeam() == true) {
				GameCharacter character = result.attackerProjectile.OwnerActor as GameCharacter;
				if (character != null && character.currentWeapon != null && character.currentWeapon.hasStatus) {
					statusForCalc.Accumulate(character.currentWeapon.Status);
				}
			}
			else {
				Projectile projectile = result.attackerProjectile as Projectile;
				if (projectile != null && projectile.hasWeapon && projectile.hasStatus) {
					statusForCalc.Accumulate(projectile.Status);
				}
			}
		}
		#endregion

		if ((float)statusForCalc.DamageAdd_s > 0)
        {
			// Scaled by applyRatio: 50 added with applyRatio 0.5 adds 25.
			result.fDamageAmount += (float)statusForCalc.DamageAdd_s * dmgInfo.applyRatio;
		}
		#region 각종 계산
		Status defStat = acAttacked.Status;

		// 피격체의 방어구 1:대, 2:중, 3:소 무게에 따른 적용
		if ((int)acAttacked.eActorArmorType < 3 &&
			IsAttackedInteractiveObj == false &&
			(int)statusForCalc.DamageWeight_s[(int)acAttacked.eActorArmorType] > 0)
		{
			// Per-mille factor indexed by the victim's armor type, so 1200 scales damage by 1.2.
			// Interactive objects and types at index 3 or above are skipped.
			result.fDamageAmount *= (int)statusForCalc.DamageWeight_s[(int)acAttacked.eActorArmorType] / 1000.0f;
		}		

		// + 사격스킬로 들어온 인자 적용
		if (IsAttackedInteractiveObj == false)
		{
			result.fDamageAmount *= resultOffence;
		}
		
		// + Critical확률 계산 (발사체 제외)
		bool bIsCritical = false;
		// A positive splash rate marks a power one-shot, which cannot crit and is scaled by that
		// rate further down.
		bool bPowerOneShot = (0.0f < dmgInfo.powerOneShot_splashDamage_rate);
		if (result.attackerProjectile == null && IsAttackedInteractiveObj == false && bPowerOneShot == false)
		{
			// Chance is out of 999 rolls, since Random.Range(0, 999) yields 0 to 998 and criFinal
			// is capped at 700. Example: crit 300 plus 50 from buffs, times 1.2, gives 420, and
			// resist 100 leaves 320.
			int totalCri = (int)statusForCalc.Critical_s + ResultAddCritical;
			totalCri = (int)Mathf.Round(totalCri * resultCritical);

			int criResist = defStat != null ? ((int)defStat.CriResist_s) : 0;
			int criFinal = Mathf.Clamp(totalCri - criResist, 0, 700);
			int criRandom = UnityEngine.Random.Range(0, 999);
			bIsCritical = (criRandom < criFinal);
		}
		
		// + Critical피해 퍼센트 계산
		if (bIsCritical)
		{
			// Bit 1 marks a critical. A ratio of 0.5 turns 100 into 150.
			result.DamageFlag |= (byte)(bIsCritical ? 1 : 0);
			result.fDamageAmount += result.fDamageAmount * (float)statusForCalc.CriticalDagmageRatio_s;
		}

		// + Weak Point 표시
		if (bHitWeakPoint && IsAttackedInteractiveObj == false)
		{
			result.DamageFlag |= 2; // Weak Point
		}

		if (bIgnoreStats == false)
		{
			// + 방어력/관통력 계산
			int armor = (defStat != null ? ((int)defStat.Armor_s) : 0);
			// Piercing lowers armor before the defence buff factor, and negative armor becomes 0.
			// Armor 500 then gives 2000 / 2500 = 0.8.
			armor -= (int)statusForCalc.Piercing_s;
			armor = (int)Mathf.Round(armor * resultDepence);
			armor = Mathf.Max(armor, 0);

			float resultDamage = 2000.0f / (2000.0f + armor);
			result.fDamageAmount *= resultDamage;

			// + 치피 퍼센트 계산
			float damagePercent = (1.0f + (float)statusForCalc.FinalDamageRatio_s - (defStat != null ? (float)defStat.DamageReduceRatio_s : 0.0f));
			// A buff reduction product above 1 lowers the percent. Final ratio 0.2, reduce ratio
			// 0.1 and product 1.1 give 1.0, and the floor is 0.5.
			damagePercent -= (damageReducePercent - 1);
			damagePercent = Mathf.Max(0.5f, damagePercent);
			result.fDamageAmount *= damagePercent ;
		}

		#endregion

		// Only these damage types fill gauges. An attacker that is the local player gets the
		// Attack gauge, otherwise a victim that is the local player gets the Damaged gauge.
		if (result.eDamageType == EDamageType.Bullet || result.eDamageType == EDamageType.Rocket || result.eDamageType == EDamageType.ObjectExplosion)
		{
			// Gage획득처리.
			// 경우1 Attacker가 사용자 캐릭인 경우.
			if (attacker_fromSkillManager != null && attacker_fromSkillManager.IsMyPlayerActor() && IsAttackedInteractiveObj == false)
			{
				CharacterHuman attackerHuman = attacker_fromSkillManager as CharacterHuman;
				if (attackerHuman != null && attackerHuman.gunSkillManager != null)
				{
					attackerHuman.gunSkillManager.IncreaseGunSkillGage(GunSkillManager.GageType.Attack);
				}
			}
			// 경우2 Victim이 사용자 캐릭인 경우.
			else if (acAttacked != null && acAttacked.IsMyPlayerActor())
			{
				CharacterHuman victimHuman = acAttacked as CharacterHuman;
				if (victimHuman != null && victimHuman.gunSkillManager != null)
				{
					victimHuman.gunSkillManager.IncreaseGunSkillGage(GunSkillManager.GageType.Damaged);
				}
			}
		}

		if (0f < dmgInfo.damageRatioPerMaxHp)
		{
			// Overrides everything computed so far, e.g. max health 1000 × 0.05 = 50.
			result.fDamageAmount = (int)acAttacked.Status.MaxHealth_s * dmgInfo.damageRatioPerMaxHp;
		}

		// 최소 1의 데미지
		if (0 < result.fDamageAmount && 1 > result.fDamageAmount)
		{
			// Zero stays zero. The splash and weak factors applied after this can push the amount
			// below 1 again.
			result.fDamageAmount = 1;
		}

		if (bPowerOneShot)
		{
			result.fDamageAmount *= dmgInfo.powerOneShot_splashDamage_rate;
		}

		if (result.attackerProjectile != null)
		{
			Projectile projectile = result.attackerProjectile as Projectile;
			if (projectile != null)
			{
				result.fDamageAmount = projectile.SplashDamageAndCoverDamageCalcurate(acAttacked, result.fDamageAmount, result.hitBox);
			}
		}
		else
		{
			if (attacker_fromSkillManager == null || !(attacker_fromSkillManager.Controller is SummonDroneAIController))
				result.fDamageAmount *= fWeakDamageRatio;
		}

		result.fDamageAmount = Mathf.Max(0.0f, result.fDamageAmount);
		// Added after the clamp, so flat buff damage lands even when the computed amount is zero.
		result.fDamageAmount += ResultAddDamage;

		if (dmgInfo.bReflectDamage == false && takenDamageActor_fromSkillManager != null)
		{
			CharacterHuman victimHuman = takenDamageActor_fromSkillManager as CharacterHuman;
			// A victim with an active reflect shield takes nothing. reflect_rate of the final
			// amount is sent back through the victim's current weapon as a Bullet hit.
			if (victimHuman != null && victimHuman.gunSkillManager != null && victimHuman.gunSkillManager.bReflectShield == true)
			{
				//피해량에 X퍼센트의 데미지가 들어간다
				float reflectDamage = result.fDamageAmount * victimHuman.gunSkillManager.reflect_rate;

				//원래 들어갔어야 할 피해량은 0이 된다.
				result.fDamageAmount = 0;
				if (attacker_fromSkillManager == null)
					return;

				//공격자에게 타격한만큼 다시 데미지값을 보내야한다.
				DamageInfoStruct cloneDamageInfo = takenDamageActor_fromSkillManager.currentWeapon.currentDamageInfo.Clone(); 
				cloneDamageInfo.eDamageType = EDamageType.Bullet;
				cloneDamageInfo.fAbsoluteDamage_s = reflectDamage;
				// Set here because Clone does not copy bReflectDamage. The flag sends the returned
				// hit down the early reflect path.
				cloneDamageInfo.bReflectDamage = true;
				DamageInstance reflectDamageInstance = null; //쓰일일이 없다.
				victimHuman.currentWeapon.ExecuteAttack(attacker_fromSkillManager, cloneDamageInfo, attacker_fromSkillManager.position, Vector3.up, EHitBox.None, null, string.Empty, out reflectDamageInstance, false);
				return;
			}
		}

		//어시스트 타임 갱신
		if(attacker_fromSkillManager != null && attacker_fromSkillManager.IsMyPlayerActor()  && takenDamageActor_fromSkillManager != null)
        {
			// Skipped when the hit was reflected, since that path returns first.
			takenDamageActor_fromSkillManager.assistTime = System.DateTime.Now;
        }

		
	}

}
