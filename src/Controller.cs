using UnityEngine;

/// <summary>
/// Drives one character: it possesses the character, hears its events (attacked, dead, arrived,
/// resurrected, custom animation events, skill states) and keeps the state other code reads off it.
/// </summary>
public class Controller : MonoBehaviour
{
	public GameCharacter controlledCharacter;
	// The character's head, the point others aim at when it is their target.
	public Transform headObjectTr;
	// The character's facing when it was possessed.
	public Vector3 fowardDirOrigin;
	public bool Pause;
	public bool bIdle;
	public bool MoveStartByNavi;
	public bool StartMoveByPath;
	public bool bExitSkillOccur;
	// Set while a skill turns the bot's body by itself.
	public bool bObjectRotateInBot;
	// Set while a skill wants the AI to stop looking for targets.
	public bool bScanEnemyPause;

	public virtual void Possess(GameCharacter character)
	{
		if (controlledCharacter != null && controlledCharacter != character)
			UnPossess();
		controlledCharacter = character;
		if (character == null)
			return;
		character.Controller = this;
		fowardDirOrigin = character.forward;
		headObjectTr = FindHead(character);
	}

	public virtual void UnPossess()
	{
		if (controlledCharacter != null && controlledCharacter.Controller == this)
			controlledCharacter.Controller = null;
		controlledCharacter = null;
		headObjectTr = null;
	}

	private static Transform FindHead(GameCharacter character)
	{
		if (character.hitBoxArray != null)
		{
			foreach (HitBox hitBox in character.hitBoxArray)
			{
				if (hitBox != null && hitBox.eHitBoxType == EHitBox.Head)
					return hitBox.transform;
			}
		}
		return character.GetBoneTransform("Head");
	}

	public virtual GameActor GetTargetEnemy()
	{
		return null;
	}

	public virtual void OnActorEvent(ActorEvent actorEvent)
	{
	}

	public virtual void OnArrived()
	{
		MoveStartByNavi = false;
	}

	public virtual void OnCharacterAttacked(GameActor attacker, DamageInstance dmgInstance)
	{
	}

	public virtual void OnCharacterDead()
	{
		MoveStartByNavi = false;
		StartMoveByPath = false;
	}

	public virtual void OnResurrect()
	{
	}

	public virtual void OnCustomAnimEvent(string eventName)
	{
	}

	// Skills report what they are doing so that the controller and those watching it know.
	public virtual void SkillStateInfo(SkillStartInformation info)
	{
		switch (info)
		{
			case SkillStartInformation.Idle:
			case SkillStartInformation.GuardIdle:
				bIdle = true;
				break;
			case SkillStartInformation.IdleEnd:
				bIdle = false;
				break;
			case SkillStartInformation.MoveTo:
			case SkillStartInformation.MoveToWithRangeStart:
				bIdle = false;
				MoveStartByNavi = true;
				break;
			case SkillStartInformation.MoveToEnd:
			case SkillStartInformation.MoveToWithRangeEnd:
			case SkillStartInformation.Arrive:
				MoveStartByNavi = false;
				break;
			case SkillStartInformation.ScanEnemyPause:
				bScanEnemyPause = true;
				break;
			case SkillStartInformation.ScanEnemyResume:
				bScanEnemyPause = false;
				break;
		}
	}
}
