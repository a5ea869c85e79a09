/*
 * Spawns configured actors when this placed actor receives an Activate event, then sets up each
 * spawned character's AI from its spawn settings. StartActor fills in any missing factory item
 * from its index. OnActorEvent routes Activate to OnEvent, which clears the shared parent and runs
 * SpawnActor for every ActorSpawnInfo in order. SpawnActor picks a position for each copy, asks
 * the in-game scene to create the actor and records it in spawnedList. For Attach and Carry it
 * uses the first character spawned in that activation as the parent. GetRemainSpawned and
 * IsActorSpawnedFrom let other code query that list.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Scenes;
using Assets.Scripts.Utility;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
public class ActorSpawnInfo
{
	public dfFactoryItemBase factoryItem;

	public EActorSpawnLocationPolicy eSpawnPolicy;

	/// <summary>
	/// Positions for the TargetTransform policy, where copy i uses entry i, and for the Random
	/// policy, where one entry is picked per copy.
	/// </summary>
	public Transform[] trSpawnPositions;

	public string attachBone;

	public AIWayPointGroup waypointGroup;

	public GameTrigger connectTrigger;

	public bool bSpawnMovingRoute;

	public AIWayPointGroup spawnMovingRoute;

	public bool newTargetPriorityEnable;

	public int skillSuccessValue;

	public int iTeamID = -1;

	/// <summary>
	/// Read only when factoryItem is left empty in StartActor, and also copied to each spawned
	/// character's iFactoryIndex.
	/// </summary>
	public int ifactoryIndex = -1;

	public int Level = -1;

	public int iSpawnCount = 1;

	/// <summary>
	/// Index the Random policy picked for the previous copy, kept at runtime only so the next roll
	/// can avoid repeating it; -1 before any pick.
	/// </summary>
	[NonSerialized]
	[HideInInspector]
	public int iLastSelected = -1;

	public EReferenceMoveStateType eReferenceMoveStateType = EReferenceMoveStateType.MultyMove;

	public int skillIndex = -1;

	public float moveSpeed = -1f;

	/// <summary>
	/// Copied onto the AI controller only when newTargetPriorityEnable is set, slot by slot, so it
	/// needs at least as many entries as the controller's own array.
	/// </summary>
	public TargetPriority[] targetPriorities = new TargetPriority[4]
	{
		new TargetPriority("Player", 1f),
		new TargetPriority("TeamMate", 1f),
		new TargetPriority("Boss", 1f),
		new TargetPriority("Monster", 1f)
	};

	public float tempUseValue;
}
[GameActorUsage(ActorPlacable.Placable)]
public class ActorSpawner : GameActor
{
	public ActorSpawnInfo[] spawninfos;

	/// <summary>
	/// First character spawned during the current OnEvent, used as the parent for Attach and Carry
	/// spawns. OnEvent clears it first, so a direct SpawnActor call keeps the parent from the
	/// previous activation.
	/// </summary>
	private GameObject parentObj;

	private GameCharacter parentChar;

	/// <summary>
	/// Counts spawns across all activations outside single play, so ids keep growing: actor 7's
	/// third spawn gets 7 * 1000 + 3 = 7003.
	/// </summary>
	private int ActorIDUniqueCount;

	[NonSerialized]
	public List<GameActor> spawnedList = new List<GameActor>();

	[NonSerialized]
	private ActorEvent tempEvent = new ActorEvent();

	protected override void StartActor()
	{
		base.StartActor();
		if (spawninfos == null)
		{
			return;
		}
		// Entries without a factoryItem set in the inspector are filled from the game factory as
		// dfMonsterInfo, looked up by ifactoryIndex.
		for (int i = 0; i < spawninfos.Length; i++)
		{
			if (!(spawninfos[i].factoryItem != null))
			{
				spawninfos[i].factoryItem = Assets.Scripts.Cores.Core.Presenter.Get<GameFactory>().GetFactoryItem<dfMonsterInfo>(spawninfos[i].ifactoryIndex);
			}
		}
	}

	public override void OnActorEvent(ActorEvent eventfromactor)
	{
		base.OnActorEvent(eventfromactor);
		if (eventfromactor.eEventID == EActorEvent.Activate)
		{
			OnEvent();
		}
	}

	public void OnEvent()
	{
		if (spawninfos == null)
		{
			return;
		}
		parentObj = null;
		for (int i = 0; i < spawninfos.Length; i++)
		{
			ActorSpawnInfo info = spawninfos[i];
			SpawnActor(info);
		}
	}

	public void SpawnActor(ActorSpawnInfo info)
	{
		// Only factory items implementing IActorSpawnInterface can be spawned; anything else is
		// skipped without a message.
		if (info == null || info.factoryItem == null || !(info.factoryItem is IActorSpawnInterface))
		{
			return;
		}
		InGameScene inGameScene = Assets.Scripts.Cores.Core.ScenePresenter as InGameScene;
		NetPackageUIDType netpackageuid = info.factoryItem.netPackageID;
		for (int i = 0; i < info.iSpawnCount; i++)
		{
			int num = Assets.Scripts.Cores.Core.Singleton.Get<GameRegistry>().MyPlayer.SeatInfo.MakeUniqueID();
			// Single play takes the id from the local seat; otherwise the id comes from this
			// spawner's actor id and the running counter.
			if (!Util.IsSinglePlay())
			{
				ActorIDUniqueCount++;
				num = base.iActorID * 1000 + ActorIDUniqueCount;
			}
			Vector3 position = base.transform.position;
			Quaternion rotation = base.transform.rotation;
			switch (info.eSpawnPolicy)
			{
			case EActorSpawnLocationPolicy.TargetTransform:
				if (info.trSpawnPositions != null && info.trSpawnPositions.Length > 0)
				{
					Transform transform = null;
					// Copies beyond the array, or null entries, fall back to the spawner's own
					// transform.
					transform = ((i < info.trSpawnPositions.Length) ? ((!(info.trSpawnPositions[i] != null)) ? base.transform : info.trSpawnPositions[i]) : base.transform);
					position = transform.position;
					rotation = transform.rotation;
				}
				break;
			case EActorSpawnLocationPolicy.Random:
				if (info.trSpawnPositions != null && info.trSpawnPositions.Length > 0)
				{
					int num2 = UnityEngine.Random.Range(0, info.trSpawnPositions.Length);
					if (info.trSpawnPositions.Length == 1)
					{
						num2 = 0;
					}
					else
					{
						// Re-rolls up to five times to avoid the last index. With three positions
						// and iLastSelected 1, a roll of 1 is retried, but a repeat can still
						// happen after five misses.
						for (int j = 0; num2 == info.iLastSelected && j < 5; j++)
						{
							num2 = UnityEngine.Random.Range(0, info.trSpawnPositions.Length);
						}
					}
					info.iLastSelected = num2;
					if (info.trSpawnPositions[num2] != null)
					{
						position = info.trSpawnPositions[num2].transform.position;
						rotation = info.trSpawnPositions[num2].transform.rotation;
					}
					else
					{
						// A null slot uses the spawner's position and keeps the spawner's rotation
						// set above.
						position = base.transform.position;
					}
				}
				break;
			}
			GameActor gameActor = inGameScene.SpawnActor(num, -1, uNetId, info.iTeamID, info.Level, 0, info.factoryItem, position, rotation);
			// A failed spawn skips the rest of the setup for this copy only.
			if (!(gameActor != null))
			{
				continue;
			}
			gameActor.netpackageuid = new NetPackageUIDType(netpackageuid);
			spawnedList.Add(gameActor);
			// Item boxes get no character or AI setup.
			if (gameActor != null && gameActor.GetType() == typeof(GameItemBox))
			{
				return;
			}
			GameCharacter gameCharacter = (GameCharacter)gameActor;
			AIController aIController = null;
			if (gameCharacter != null)
			{
				aIController = (AIController)gameCharacter.Controller;
				if (aIController != null)
				{
					aIController.currentReferenceMoveStateType = info.eReferenceMoveStateType;
					aIController.connectTrigger = info.connectTrigger;
					aIController.bSpawnMovingRoute = info.bSpawnMovingRoute;
					aIController.spawnMoveingRouteSkillIndex = info.skillIndex;
					aIController.spawnMoveSpeed = info.moveSpeed;
					// Overwrites the controller's target priorities slot by slot with the entry's
					// tags and weights.
					if (info.newTargetPriorityEnable)
					{
						for (int k = 0; k < aIController.targetPriorities.Length; k++)
						{
							aIController.targetPriorities[k].strTag = info.targetPriorities[k].strTag;
							aIController.targetPriorities[k].fPriority = info.targetPriorities[k].fPriority;
						}
					}
					aIController.controlledCharacter.skillManager.skillSuccessValue = info.skillSuccessValue;
					aIController.tempUseValueBySpawner = info.tempUseValue;
				}
				gameCharacter.GamePlayerStatus = ePlayerStatus.AI;
			}
			// The first character of this activation becomes the parent for later Attach and Carry
			// copies.
			if (parentObj == null && gameCharacter != null)
			{
				parentObj = gameCharacter.gameObject;
				parentChar = gameCharacter;
			}
			switch (info.eSpawnPolicy)
			{
			case EActorSpawnLocationPolicy.Attach:
				AttachCharacter(parentObj, info.attachBone, gameCharacter.gameObject);
				break;
			case EActorSpawnLocationPolicy.Carry:
			{
				// Carry does not reparent the character. It points the controller at the bone
				// through carryTr, disables the NavMeshAgent so navigation stops moving the
				// character, and registers the child with the parent character.
				Transform transform2 = FindBonePosition(parentObj, info.attachBone);
				if (transform2 != null && aIController != null)
				{
					aIController.bCarried = true;
					aIController.carryTr = transform2;
					NavMeshAgent component = gameCharacter.GetComponent<NavMeshAgent>();
					if (component != null)
					{
						component.enabled = false;
					}
					if (parentChar != null)
					{
						parentChar.bCarryParent = true;
						parentChar.carryChar.Add(gameCharacter);
					}
				}
				// Passes the waypoint group and spawn route to the new actor as an AIWayPointGroup
				// event. Attach spawns skip both this event and the factory index copy.
				tempEvent.Clear();
				tempEvent.eEventID = EActorEvent.AIWayPointGroup;
				tempEvent.actorVar1 = info.waypointGroup;
				tempEvent.actorVar2 = info.spawnMovingRoute;
				SendActorEvent(tempEvent, gameActor, false);
				gameCharacter.iFactoryIndex = info.ifactoryIndex;
				break;
			}
			default:
				tempEvent.Clear();
				tempEvent.eEventID = EActorEvent.AIWayPointGroup;
				tempEvent.actorVar1 = info.waypointGroup;
				tempEvent.actorVar2 = info.spawnMovingRoute;
				SendActorEvent(tempEvent, gameActor, false);
				gameCharacter.iFactoryIndex = info.ifactoryIndex;
				break;
			}
			// Human characters get the additional mercenary AI setup.
			if (gameCharacter is CharacterHuman)
			{
				MecenaryStart(gameCharacter as CharacterHuman);
			}
			Util.IsCoopModePlay();
		}
	}

	/// <summary>
	/// Assumes the human's controller is a MercenaryAIController. The helper input is created and
	/// enabled before InitialCommandControl runs.
	/// </summary>
	private void MecenaryStart(CharacterHuman human)
	{
		human.InitSkill();
		MercenaryAIController mercenaryAIController = (MercenaryAIController)human.Controller;
		mercenaryAIController.aiControllerType = AIControllerType.ENEMY_MERCENARY_AI;
		human.GameInput = GameEngine.instance.CreateGameInput(human.Controller.gameObject, bHelperInput: true);
		human.GameInput.enabled = true;
		mercenaryAIController.InitialCommandControl();
		human.userSlotType = Assets.Scripts.User.UserSlotType.AI_Player;
		human.GamePlayerStatus = ePlayerStatus.AI;
	}

	/// <summary>
	/// Reparents attachObject under the first transform in targetObj's hierarchy named boneName and
	/// snaps it to that bone's local origin. Nothing happens if the target is null, the name is
	/// empty or no bone matches.
	/// </summary>
	private void AttachCharacter(GameObject targetObj, string boneName, GameObject attachObject)
	{
		if (targetObj == null || boneName == string.Empty)
		{
			return;
		}
		Transform transform = null;
		Transform[] componentsInChildren = targetObj.GetComponentsInChildren<Transform>();
		Transform[] array = componentsInChildren;
		foreach (Transform transform2 in array)
		{
			if (transform2.name == boneName)
			{
				transform = transform2;
				break;
			}
		}
		if (transform != null)
		{
			attachObject.transform.parent = transform;
			attachObject.transform.position = Vector3.zero;
			attachObject.transform.localPosition = Vector3.zero;
			attachObject.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Same name search as AttachCharacter, but it returns the bone instead of reparenting.
	/// GetComponentsInChildren includes targetObj's own transform, so the root's name can also
	/// match.
	/// </summary>
	private Transform FindBonePosition(GameObject targetObj, string boneName)
	{
		if (targetObj == null || boneName == string.Empty)
		{
			return null;
		}
		Transform[] componentsInChildren = targetObj.GetComponentsInChildren<Transform>();
		Transform[] array = componentsInChildren;
		foreach (Transform transform in array)
		{
			if (transform.name == boneName)
			{
				return transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes destroyed and dead entries in place, stepping i back after each removal so the
	/// element shifted into that slot is also checked. Returns how many live spawns remain.
	/// </summary>
	public int GetRemainSpawned()
	{
		for (int i = 0; i < spawnedList.Count; i++)
		{
			if (spawnedList[i] == null)
			{
				spawnedList.RemoveAt(i);
				i--;
			}
			else if (spawnedList[i].IsDead())
			{
				spawnedList.RemoveAt(i);
				i--;
			}
		}
		return spawnedList.Count;
	}

	public bool IsActorSpawnedFrom(GameActor ac)
	{
		if (ac == null)
		{
			return false;
		}
		// Checks spawnedList, which can still hold dead actors until GetRemainSpawned prunes it.
		return spawnedList.Contains(ac);
	}
}
