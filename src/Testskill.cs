using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Skill that turns the owner's next recorded weapon hit into a splash attack. Enemies within
/// splashRange of the hit point take a cloned copy of the weapon's damage, tagged as an object
/// explosion and carrying splashDamage_rate. A single shared explosion effect is then moved to the
/// hit point and replayed.
/// </summary>
[Serializable]
public class dfSkillPowerOneShot : dfSkillBuff
{
    public GameObject explosionEffectPrefab = null;
    public float splashRange = 3.0f;
    public float splashDamage_rate = 3.0f;

    /// <summary>
    /// Static, so it is shared by every instance of this skill. It is created by the first
    /// InitSkill call that has a prefab, and later calls reuse it.
    /// </summary>
    private static GameObject playExplosionEffect = null;

    public override void InitSkill(GameCharacter owner)
	{
        base.InitSkill(owner);

        // The effect is created only once and starts inactive, so nothing is shown until the first
        // splash.
        if (explosionEffectPrefab != null && playExplosionEffect == null)
        {
            playExplosionEffect = GameObject.Instantiate(explosionEffectPrefab, Vector3.zero, Quaternion.identity);
            playExplosionEffect.SetActive(false);
        }
    }

	public override void EnterSkill(SkillParam param)
	{
		base.EnterSkill(param);

        // 001 pooling 방식이라 이전 스킬 잔재 처리
        if (ownerCharacter != null && ownerCharacter.InventoryManager != null &&
            ownerCharacter.InventoryManager.Inventories != null)
        {
            for (int i = 0; i < ownerCharacter.InventoryManager.Inventories.Count; ++i)
            {
                Weapon curWeapon = ownerCharacter.InventoryManager.Inventories[i] as Weapon;
                if (curWeapon == null)
                    continue;

                curWeapon.InstantFireHitPoint = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// The hit points are cleared again before the base exit, so a hit recorded after the skill
    /// ends cannot trigger a splash on the next use.
    /// </summary>
    public override void ExitSkill()
    {
        if (ownerCharacter != null && ownerCharacter.InventoryManager != null &&
            ownerCharacter.InventoryManager.Inventories != null)
        {
            for (int i = 0; i < ownerCharacter.InventoryManager.Inventories.Count; ++i)
            {
                Weapon curWeapon = ownerCharacter.InventoryManager.Inventories[i] as Weapon;
                if (curWeapon == null)
                    continue;

                curWeapon.InstantFireHitPoint = Vector3.zero;
            }
        }

        base.ExitSkill();
    }

	public override ESkillUpdateResult UpdateSkill(float timeDelta)
	{
        if (ownerCharacter != null && ownerCharacter.currentWeapon != null)
        {
            // Vector3.zero means that no hit has been recorded. Because of this, a hit exactly at
            // the world origin is treated as no hit.
            if (ownerCharacter.currentWeapon.InstantFireHitPoint != Vector3.zero)
            {
                Process_PowerOneShot();

                if (playExplosionEffect != null)
                {
                    // Turning the effect off and then on restarts it, even if a previous explosion
                    // is still playing.
                    playExplosionEffect.SetActive(false);
                    playExplosionEffect.SetActive(true);

                    playExplosionEffect.transform.position = ownerCharacter.currentWeapon.InstantFireHitPoint;
                }

                // Clearing the hit point after processing means each recorded hit causes only one
                // splash.
                ownerCharacter.currentWeapon.InstantFireHitPoint = Vector3.zero;

                return ESkillUpdateResult.Complete;
            }
            else
            {
                // If the weapon has fired but no hit point was recorded, the skill ends without a
                // splash.
                if (ownerCharacter.currentWeapon.InFireState)
                    return ESkillUpdateResult.Complete;
            }
        }

        return base.UpdateSkill(timeDelta);
    }

	/// <summary>
	/// Applies splash damage around the current weapon's InstantFireHitPoint. It skips targets that
	/// are null, inactive, dead, unscannable, cloaking or tagged "SwissTeam".
	/// </summary>
	public void Process_PowerOneShot()
    {
        if (ownerCharacter == null || ownerCharacter.currentWeapon == null)
            return;

        Vector3 fireHitPoint = ownerCharacter.currentWeapon.InstantFireHitPoint;

        for (int i = 0; i < ownerCharacter.teamInfo.enemies.Count; ++i)
        {
            GameActor target = ownerCharacter.teamInfo.enemies[i];
            if (target == null)
                continue;

            if (!target.gameObject.activeSelf)
                continue;

            if (target.IsDead() || target.bUnScaning)
                continue;

            if (target.IsCloacking())
                continue;

            if (target.tag == "SwissTeam")
                continue;

            // Compares squared distances, so no square root is needed. With splashRange 3 the
            // limit is 9: a target 2.5 away (6.25) is hit, and one 3.5 away (12.25) is skipped.
            float dist = (fireHitPoint - target.collisionCenter).sqrMagnitude;
            if (dist > splashRange * splashRange)
                continue;

            // Each target gets its own clone, so the weapon's currentDamageInfo is never changed
            // by the splash fields.
            var damageInfo = ownerCharacter.currentWeapon.currentDamageInfo.Clone();
            damageInfo.powerOneShot_splashDamage_rate = splashDamage_rate;
            damageInfo.eDamageType = EDamageType.ObjectExplosion;

            DamageInstance damageInst = null;
            ownerCharacter.currentWeapon.ExecuteAttack(target, damageInfo, fireHitPoint, Vector3.up, EHitBox.None, null, string.Empty, out damageInst, false);
        }
    }
}

/// <summary>
/// Skill that speeds up one reload. It lowers the owner's reload speed reduction, starts a reload,
/// and restores the saved value on exit.
/// </summary>
[Serializable]
public class dfSkillQuickReload : dfSkillInfo
{
    private float oldReloadSpeedReduce = 0;
    public float ReloadSpeedRate = 0.5f;        // 리로드 속도를 얼마나 줄일지

    public dfSkillQuickReload() : base(true) { }

    public override void InitSkill(GameCharacter owner)
    {
        base.InitSkill(owner);

        if (ownerCharacter)
        {
            oldReloadSpeedReduce = (float)ownerCharacter.Status.ReloadSpeedReduce_s;
        }
    }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);

        CharacterHuman owner = ownerCharacter as CharacterHuman;
        if (owner != null)
        {
            // ReloadSpeedRate 0.5 gives 0.5. A rate above 1 clamps to 0, and a negative rate
            // clamps to 1.
            float reducdSpeed = Mathf.Clamp(1 - ReloadSpeedRate, 0, 1);
            // The value is saved again on every entry, so ExitSkill restores the value that was in
            // effect just before this use rather than the one read at InitSkill.
            oldReloadSpeedReduce = (float)owner.Status.ReloadSpeedReduce_s;
            owner.Status.ReloadSpeedReduce = reducdSpeed;
            owner.Status.ReloadSpeedReduce_s = reducdSpeed;

            owner.Reload();
        }
    }

    public override ESkillUpdateResult UpdateSkill(float timeDelta)
    {
        CharacterHuman owner = ownerCharacter as CharacterHuman;
        if (owner != null)
        {
            // The skill finishes as soon as the reload is over. Owners that are not CharacterHuman
            // fall through to the base update.
            if (!owner.IsReloading) return ESkillUpdateResult.Complete;
        }

        return base.UpdateSkill(timeDelta);
    }

    public override void ExitSkill()
    {
        if (ownerCharacter != null)
        {
            // Both fields are restored to the saved value, even if the owner is not a
            // CharacterHuman.
            ownerCharacter.Status.ReloadSpeedReduce = oldReloadSpeedReduce;
            ownerCharacter.Status.ReloadSpeedReduce_s = oldReloadSpeedReduce;
        }

        base.ExitSkill();
    }

    /// <summary>
    /// Beyond the base check, this only blocks use when a human owner's current weapon cannot
    /// reload. Owners without a weapon pass.
    /// </summary>
    public override bool CheckSkillUsable(ref SkillParam param, bool bForceUse = false)
    {
        if (!base.CheckSkillUsable(ref param, bForceUse))
            return false;

        CharacterHuman owner = ownerCharacter as CharacterHuman;
        if (owner != null && owner.currentWeapon != null)
        {
            if (!owner.currentWeapon.CanReload()) return false;
        }

        return true;
    }
}
