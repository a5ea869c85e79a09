using UnityEngine;

/// <summary>
/// Base of the computer-driven controllers: ticks its character while not paused or waiting,
/// looks for a target in sight (preferring tags by targetPriorities, then nearness) unless it has
/// one, walks paths handed to it and uses the character's skills on the target once AISkillStart
/// switched them on. Spawners fill in how it moves and whom it prefers.
/// </summary>
public class AIController : Controller
{
	public float SightRange = 50f;
	public float SightAngle = 30f;
	public GameActor targetEnemy;
	public TargetPriority[] targetPriorities = new TargetPriority[4]
	{
		new TargetPriority("Player", 1f),
		new TargetPriority("TeamMate", 1f),
		new TargetPriority("Boss", 1f),
		new TargetPriority("Monster", 1f)
	};

	public EReferenceMoveStateType currentReferenceMoveStateType = EReferenceMoveStateType.MultyMove;
	public AIWayPointGroup currentWayPointGroup;
	public GameTrigger connectTrigger;
	public bool bSpawnMovingRoute;
	public int spawnMoveingRouteSkillIndex = -1;
	public float spawnMoveSpeed = -1f;
	public float tempUseValueBySpawner;
	// Carried actors ride on a bone of the actor that spawned with them.
	public bool bCarried;
	public Transform carryTr;
	// The character whose summon skill made this one.
	public GameCharacter summonCalledCharacter;

	private const float ScanInterval = 0.5f;

	private bool _bStarted;
	private float _scanTime;
	private bool _bSkillUse;
	private float _waitRemain;
	private Vector3[] _path;
	private int _pathIndex;

	public override void Possess(GameCharacter character)
	{
		base.Possess(character);
		_bStarted = false;
		if (character != null)
			character.bAIControlled = true;
	}

	// A controller the character's prefab carries takes the character over once it is spawned
	// (GameActor.PostSpawned's message).
	private void SpawnCompleted()
	{
		if (controlledCharacter == null)
			Possess(GetComponent<GameCharacter>());
	}

	public override GameActor GetTargetEnemy()
	{
		return targetEnemy;
	}

	// Lets the character use its skills on its target from now on.
	public void AISkillStart()
	{
		_bSkillUse = true;
	}

	// Stops the AI acting for the given seconds.
	public void AIWait(float time)
	{
		_waitRemain = time;
		if (controlledCharacter != null)
			controlledCharacter.StopMove();
	}

	public void MoveViaPath(Vector3[] paths)
	{
		_path = paths;
		_pathIndex = 0;
		StartMoveByPath = paths != null && paths.Length > 0;
		if (StartMoveByPath && controlledCharacter != null)
			controlledCharacter.MoveToLocation(_path[0]);
	}

	public override void OnArrived()
	{
		base.OnArrived();
		if (!StartMoveByPath)
			return;
		if (++_pathIndex < _path.Length)
			controlledCharacter.MoveToLocation(_path[_pathIndex]);
		else
			StartMoveByPath = false;
	}

	public override void OnActorEvent(ActorEvent actorEvent)
	{
		base.OnActorEvent(actorEvent);
		if (actorEvent == null)
			return;
		if (actorEvent.eEventID == EActorEvent.AI_Pause)
			Pause = true;
		else if (actorEvent.eEventID == EActorEvent.AI_Resume)
			Pause = false;
		else if (actorEvent.eEventID == EActorEvent.AIWayPointGroup)
		{
			// A spawner hands over the group to keep to and the route to walk in.
			currentWayPointGroup = actorEvent.actorVar1 as AIWayPointGroup;
			AIWayPointGroup route = actorEvent.actorVar2 as AIWayPointGroup;
			if (bSpawnMovingRoute && route != null)
				MoveViaPath(System.Array.ConvertAll(route.WayPointTransforms, tr => tr.position));
		}
	}

	public virtual void OnNotifyEnemyChanged(GameActor newEnemy)
	{
		targetEnemy = newEnemy;
	}

	public override void OnCharacterAttacked(GameActor attacker, DamageInstance dmgInstance)
	{
		base.OnCharacterAttacked(attacker, dmgInstance);
		// An AI with nobody to fight turns on whoever shot it.
		if ((targetEnemy == null || targetEnemy.IsDead()) && attacker != null && controlledCharacter != null && !controlledCharacter.IsSameTeam(attacker))
			OnNotifyEnemyChanged(attacker);
	}

	public override void OnCharacterDead()
	{
		base.OnCharacterDead();
		targetEnemy = null;
		_path = null;
	}

	public virtual void OnStart()
	{
	}

	public virtual void OnUpdate(float timeDelta)
	{
		_scanTime -= timeDelta;
		if (_scanTime <= 0f && !bScanEnemyPause && (targetEnemy == null || targetEnemy.IsDead()))
		{
			_scanTime = ScanInterval;
			OnNotifyEnemyChanged(FindTarget());
		}
		if (bCarried && carryTr != null && controlledCharacter != null)
			controlledCharacter.transform.position = carryTr.position;
		if (_bSkillUse)
			UpdateSkillUse();
	}

	protected GameActor FindTarget()
	{
		if (controlledCharacter.teamInfo == null)
			return null;
		GameActor best = null;
		float bestScore = 0f;
		foreach (GameActor enemy in controlledCharacter.teamInfo.enemies)
		{
			if (enemy == null || enemy.IsDead() || !enemy.gameObject.activeInHierarchy)
				continue;
			Vector3 toEnemy = enemy.position - controlledCharacter.position;
			if (toEnemy.magnitude > SightRange || Vector3.Angle(controlledCharacter.forward, toEnemy) > SightAngle)
				continue;
			float score = TagPriority(enemy) / Mathf.Max(toEnemy.magnitude, 1f);
			if (score > bestScore)
			{
				bestScore = score;
				best = enemy;
			}
		}
		return best;
	}

	private float TagPriority(GameActor actor)
	{
		foreach (TargetPriority priority in targetPriorities)
		{
			if (priority != null && actor.compareObjectTag(priority.strTag))
				return priority.fPriority;
		}
		return 1f;
	}

	private void UpdateSkillUse()
	{
		dfSkillManager skillManager = controlledCharacter.skillManager;
		if (targetEnemy == null || targetEnemy.IsDead() || skillManager == null || skillManager.IsInSkillState)
			return;
		for (int i = 0; i < skillManager.skillCount; ++i)
		{
			dfSkillInfo skill = skillManager.GetSkillByIndex(i);
			if (skill == null || !skillManager.IsSkillUsable(i) || !skill.IsSkillReachable(this))
				continue;
			controlledCharacter.OnInput(EInputCommand.SkillUse, new InputValue { bOn = true, iValue = i });
			break;
		}
	}

	private void Update()
	{
		if (controlledCharacter == null || Pause || controlledCharacter.IsDead())
			return;
		if (_waitRemain > 0f)
		{
			_waitRemain -= Time.deltaTime;
			return;
		}
		if (!_bStarted)
		{
			_bStarted = true;
			OnStart();
		}
		OnUpdate(Time.deltaTime);
	}
}
