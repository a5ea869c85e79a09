using System;

/// <summary>
/// When an AI may pick a skill, and how strongly: the base weight, whether it needs a target, the
/// target distance band and the owner's health share at or below which it is used.
/// </summary>
[Serializable]
public class SkillInvoke
{
	public float baseWeight = 1.0f;
	public bool bNeedTarget = true;
	public float minTargetDistance;
	// 0 means no upper limit.
	public float maxTargetDistance;
	public float ownerHealthRatioBelow = 1.0f;

	public float CalcWeight(AIController ctrl)
	{
		GameCharacter owner = ctrl.controlledCharacter;
		if (owner == null || owner.IsDead())
			return 0.0f;

		if (owner.hasStatus && owner.Status.MaxHealth_s > 0.0f && owner.fHealth_s / owner.Status.MaxHealth_s > ownerHealthRatioBelow)
			return 0.0f;

		GameActor target = ctrl.targetEnemy;
		if (target == null)
			return bNeedTarget ? 0.0f : baseWeight;

		float distance = target.DistanceFromCenter(owner.position);
		if (distance < minTargetDistance || (maxTargetDistance > 0.0f && distance > maxTargetDistance))
			return 0.0f;

		return baseWeight;
	}
}
