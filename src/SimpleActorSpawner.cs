/*
 * Spawns AI-driven actors from factory entries in timed cycles. A GameStart event resolves each
 * entry's factory item from its index, loads it, and lets Update run. Update alternates two
 * phases: wait fRespawnTime, then spawn every entry through OnEvent and set bRespawn; wait
 * fLifeTime, then clear bRespawn so the next wait begins. Each spawned character is added to
 * spawnedList, gets AI settings copied from its entry, has fLifeTime passed to DeadProc and
 * receives a waypoint event. Attach and Carry entries tie later spawns to the first character
 * spawned in the batch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using Assets.Scripts.Scenes;
using UnityEngine.AI;

/// <summary>
/// Per-entry spawn settings; most fields are copied onto the spawned actor or its AIController
/// inside SpawnActor.
/// </summary>
[Serializable]
public class SimpleActorSpawnInfo
{
    /// <summary>
    /// Overwritten at GameStart by a lookup of ifactoryIndex, so an inspector value does not
    /// survive.
    /// </summary>
    public dfFactoryItemBase factoryItem;
    public GameObject aiControllerPrefab;
    public int iTeamID = -1;
    public int ifactoryIndex = -1;
    /// <summary>
    /// TargetTransform and Random choose where to spawn; Attach and Carry act after the actor
    /// exists.
    /// </summary>
    public EActorSpawnLocationPolicy eSpawnPolicy;
    public Transform[] trSpawnPositions;
    public string attachBone;

    public EReferenceMoveStateType eReferenceMoveStateType = EReferenceMoveStateType.MultyMove;
    public int Level = -1;
    /// <summary>
    /// The number of actors per batch; 0 or less spawns nothing.
    /// </summary>
    public int iSpawnCount = 1;
    public AIWayPointGroup waypointGroup;

    public GameTrigger connectTrigger;

    /// <summary>
    /// Index of the last random position, used to avoid picking the same one twice in a row; kept
    /// at run time only.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public int iLastSelected = -1;

    #region SkillFields
    /// <summary>
    /// bSpawnMovingRoute and skillIndex are copied to the AIController, and spawnMovingRoute is
    /// sent as actorVar2 of the waypoint event.
    /// </summary>
    public bool bSpawnMovingRoute;
    public AIWayPointGroup spawnMovingRoute;
    public int skillIndex = -1;

    public float moveSpeed = -1;//기존 스켈터에서 사용하던 moveSpeed와 유사하나 매번 스킬당 스켈터에서 NavMeshAgent를 사용해 속도를 변견하는 방식으로 들어가지 않고 스폰시 딱 한 번만 속도를 바꾸도록 설계함

    //타겟팅 전략
    public bool newTargetPriorityEnable;
    /// <summary>
    /// Copied by index only when newTargetPriorityEnable is set; the copy loop runs over the
    /// controller's array length, so this array must be at least that long.
    /// </summary>
    public TargetPriority[] targetPriorities = new TargetPriority[] 
    {   new TargetPriority("Player", 1f),
        new TargetPriority("TeamMate", 1f),
        new TargetPriority("Boss", 1f),
        new TargetPriority("Monster", 1f)
    }; 

    //작동 빈도 : 스킬별 발동 확률(별도의 발동 가능 게이지 없이 발동횟수/발동전체 시도 횟수로 현 상태를 작성)
    public int skillSuccessValue;
    public float tempUseValue = 0f;
    #endregion
}

[GameActorUsage(ActorPlacable.Placable)]
public class SimpleActorSpawner : GameActor
{
    /// <summary>
    /// Seconds to wait before each batch.
    /// </summary>
    public float fRespawnTime = 3;
    /// <summary>
    /// Seconds the live phase lasts before the next wait begins, and the value passed to each
    /// character's DeadProc.
    /// </summary>
    public float fLifeTime = 10;
    public SimpleActorSpawnInfo[] spawninfos;

    float fStartTime = 0;
    /// <summary>
    /// Stays false until a GameStart event, which keeps Update from counting.
    /// </summary>
    bool bStart = false;

    float fLifeEnd = 0f;

    /// <summary>
    /// True from a batch spawn until the live phase ends; OnEvent spawns only while it is false.
    /// </summary>
    bool bRespawn = false;

    [NonSerialized]
    public List<GameActor> spawnedList = new List<GameActor>();

    /// <summary>
    /// The first character spawned in the current batch; Attach and Carry entries use its bones.
    /// </summary>
    GameObject parentObj = null;
    GameCharacter parentChar = null;

    [NonSerialized]
    private ActorEvent tempEvent = new ActorEvent();

    protected override void StartActor()
    {
        base.StartActor();
    }

    public override void OnActorEvent(ActorEvent eventfromactor)
    {
        base.OnActorEvent(eventfromactor);
        if (eventfromactor.eEventID == EActorEvent.GameStart)
        {
            bStart = true;
            for(int i = 0; i < spawninfos.Length; i ++)
	        {
                // Resolves each entry as a character info by index and loads any item found.
                spawninfos[i].factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(spawninfos[i].ifactoryIndex);
                if(spawninfos[i].factoryItem != null)
                    spawninfos[i].factoryItem.OnLoad();
	        }
        }
        if(eventfromactor.eEventID == EActorEvent.Respawn)
        {
            // During the live phase this sets fLifeEnd to fLifeTime, so the next Update ends the
            // phase at once and the respawn wait starts from zero.
            if (bRespawn)
            {
                fStartTime = 0f;
                fLifeEnd = fLifeTime;
            }
        }
        if(eventfromactor.eEventID == EActorEvent.GameEnd)
        {
        }
	
    }

    /// <summary>
    /// Never reset, so IDs keep climbing across batches.
    /// </summary>
    int ActorIDUniqueCount = 0;

    /// <summary>
    /// Spawns every entry only while no batch is live, then marks a batch live.
    /// </summary>
    public void OnEvent()
    {
        if (spawninfos == null)
            return;

        if (bRespawn == false)
        {
            // Cleared so the first character of this batch becomes the parent.
            parentObj = null;
            for (int i = 0; i < spawninfos.Length; i++)
            {
                SimpleActorSpawnInfo info = spawninfos[i];
                SpawnActor(info);
            }

            bRespawn = true;
        }
    }

    /// <summary>
    /// 캐릭터 및 아이템들을 스폰한다.
    /// 스폰 위치는 유지되며 동일한 스펙으로 스폰함
    /// </summary>
    /// <param name="info"></param>
    public void SpawnActor(SimpleActorSpawnInfo info)
    {
        if (info == null)
            return;

        if (info.factoryItem == null)
            return;

        if (!(info.factoryItem is IActorSpawnInterface))
            return;

        InGameScene inScene = Core.ScenePresenter as InGameScene;
        // Each spawned actor gets its own NetPackageUIDType built from this value.
        NetPackageUIDType netID = info.factoryItem.netPackageID;

        for (int i = 0; i < info.iSpawnCount; i ++)
        {
			int actorID = Core.Singleton.Get<GameRegistry>().MyPlayer.SeatInfo.MakeUniqueID();

            if ( !Util.IsSinglePlay() )
			{
				// Example: spawner ID 7 and a counter that has reached 3 give actor ID 7003.
				ActorIDUniqueCount ++;
			    // spawn방이 서버와 클라이언트로 분리되어서 ActorID가 겹치지 않는다.
			    actorID = this.iActorID * 1000 + ActorIDUniqueCount;
			}

            // The spawner's own pose is the fallback for every policy.
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;

            switch (info.eSpawnPolicy)
            {
                // Spawn i uses trSpawnPositions[i]; a null slot or an index past the array uses
                // the spawner, e.g. 2 positions and 3 spawns put the third at the spawner.
                case EActorSpawnLocationPolicy.TargetTransform:
                    if (info.trSpawnPositions != null && info.trSpawnPositions.Length > 0)
                    {
                        Transform tr = null;
                        if (i < info.trSpawnPositions.Length)
                        {
                            if (info.trSpawnPositions[i] != null)
                            {
                                tr = info.trSpawnPositions[i];
                            }
                            else
                            {
                                tr = transform;
                            }
                        }
                        else
                        {
                            tr = transform;
                        }

                        pos = tr.position;
                        rot = tr.rotation;
                    }
                    break;
                case EActorSpawnLocationPolicy.Random:
                    // With fewer than two positions the spawner's pose is kept; otherwise up to
                    // five rerolls try to avoid the previous index, so a repeat is still possible.
                    if (info.trSpawnPositions != null && info.trSpawnPositions.Length > 1)
                    {
                        int index = UnityEngine.Random.Range(0, info.trSpawnPositions.Length);
                        if (info.trSpawnPositions.Length == 1)
                        {
                            index = 0;
                        }
                        else
                        {
                            for (int cnt = 0; index == info.iLastSelected && cnt < 5; cnt++)
                            {
                                index = UnityEngine.Random.Range(0, info.trSpawnPositions.Length);
                            }
                        }

                        info.iLastSelected = index;
                        if (info.trSpawnPositions[index] != null)
                        {
                            pos = info.trSpawnPositions[index].transform.position;
                            rot = info.trSpawnPositions[index].transform.rotation;
                        }
                        else
                        {
                            // A null slot takes only the spawner's position; rotation stays as
                            // initialised.
                            pos = transform.position;
                        }

                    }
                    break;
            }

            GameActor actor = inScene.SpawnActorwithAI(actorID,
                                               -1,
                                               this.uNetId,
                                               info.iTeamID, info.Level,
                                               0,
                                               (IActorSpawnInterface)info.factoryItem,
                                               pos, rot, info.aiControllerPrefab);

            if (actor != null)
            {
                actor.netpackageuid = new NetPackageUIDType(netID);

                spawnedList.Add(actor);

                // An actor whose exact type is GameItemBox is recorded but gets no AI setup, and
                // SpawnActor returns here, ending this entry's loop.
                if (actor != null && typeof(GameItemBox) == actor.GetType())
                { return; }

                GameCharacter ownerCharacter = (GameCharacter)actor;
                AIController aiController = null;
                if (ownerCharacter != null)
                {
                    aiController = (AIController)ownerCharacter.Controller;
                    if (aiController != null)
                    {
                        aiController.currentReferenceMoveStateType = info.eReferenceMoveStateType;
                        aiController.connectTrigger = info.connectTrigger;
                        aiController.bSpawnMovingRoute = info.bSpawnMovingRoute;
                        aiController.spawnMoveingRouteSkillIndex = info.skillIndex;
                        aiController.spawnMoveSpeed = info.moveSpeed;

                        if (info.newTargetPriorityEnable) {
                            for (int z = 0; z < aiController.targetPriorities.Length; z++)
                            {
                                aiController.targetPriorities[z].strTag = info.targetPriorities[z].strTag;
                                aiController.targetPriorities[z].fPriority = info.targetPriorities[z].fPriority;
                            }
                        }
                       
                        aiController.controlledCharacter.skillManager.skillSuccessValue = info.skillSuccessValue;
                        aiController.tempUseValueBySpawner = info.tempUseValue;
                    }

                    // Every spawned character is set to AI status with god mode off, and fLifeTime
                    // is passed to DeadProc.
                    ownerCharacter.GamePlayerStatus = ePlayerStatus.AI;
                    ownerCharacter.bGodMode = false;

                    ownerCharacter.DeadProc(fLifeTime);
                }

                // The parent is chosen only once per batch, from the first character spawned.
                if (parentObj == null && ownerCharacter != null)
                {
                    parentObj = ownerCharacter.gameObject;
                    parentChar = ownerCharacter;
                }

                switch (info.eSpawnPolicy)
                {
                    // The actor is parented to the named bone of the batch's parent character.
                    case EActorSpawnLocationPolicy.Attach:                        
                        AttachCharacter(parentObj, info.attachBone, ownerCharacter.gameObject);
                        break;
                    case EActorSpawnLocationPolicy.Carry:
                        // A carried actor has its NavMeshAgent turned off, the carry bone given to
                        // its controller, and is registered in the parent's carryChar list.
                        Transform carryBone = FindBonePosition(parentObj, info.attachBone);
                        if (carryBone != null && aiController != null)
                        {                        
                            aiController.bCarried = true;
                            aiController.carryTr = carryBone;

                            NavMeshAgent navMeshAgt = ownerCharacter.GetComponent<NavMeshAgent>();
                            if (navMeshAgt != null)
                                navMeshAgt.enabled = false;

                            if (parentChar != null)
                            {
                                parentChar.bCarryParent = true;
                                parentChar.carryChar.Add(ownerCharacter);
                            }
                        }
                        // Carry and every non-Attach policy send the waypoint event and set
                        // iFactoryIndex; Attach does neither.
                        tempEvent.Clear();
                        tempEvent.eEventID = EActorEvent.AIWayPointGroup;
                        tempEvent.actorVar1 = info.waypointGroup;
                        tempEvent.actorVar2 = info.spawnMovingRoute;
                        SendActorEvent(tempEvent, actor, false, false);
                        ownerCharacter.iFactoryIndex = info.ifactoryIndex;
                        break;
                    default:
                        tempEvent.Clear();
                        tempEvent.eEventID = EActorEvent.AIWayPointGroup;
                        tempEvent.actorVar1 = info.waypointGroup;
                        tempEvent.actorVar2 = info.spawnMovingRoute;
                        SendActorEvent(tempEvent, actor, false, false);
                        ownerCharacter.iFactoryIndex = info.ifactoryIndex;
                        break;
                }
                CharacterHuman human = ownerCharacter as CharacterHuman;
                if (human != null)
                {
                }
            }
        }
    }

    void Update()
    {
        if (bStart == false)
            return;

        // Respawn wait: counts up to fRespawnTime, prunes spawnedList, then spawns the next batch.
        if (bRespawn == false)
        {
            if (fStartTime < fRespawnTime)
            {
                fStartTime += Time.deltaTime;
            }
            else
            {
                fStartTime = 0;
                int remain = GetRemainSpawned();
                OnEvent();
            }
        }
        else
        {
            // Live phase: after fLifeTime, OnEvent is still blocked by bRespawn, and clearing
            // bRespawn restarts the wait, e.g. 3 and 10 seconds give one batch about every 13
            // seconds.
            if (fLifeEnd < fLifeTime)
            {
                fLifeEnd += Time.deltaTime;
            }
            else
            {
                OnEvent();
                fLifeEnd = 0;
                bRespawn = false;
            }
        }
    }

    //Trigger로 신번 몬스터의 AI타입을 Mercenary로 할 때 호출됨
    void MecenaryStart(CharacterHuman human)
    {
        // The character's controller must be a MercenaryAIController; skills are initialised
        // before the game input is created and the controller's command control is set up.
        human.InitSkill();
        MercenaryAIController mercenaryController = (MercenaryAIController)human.Controller;
        mercenaryController.aiControllerType = AIControllerType.ENEMY_MERCENARY_AI;
        human.GameInput = GameEngine.instance.CreateGameInput(mercenaryController.gameObject, true);
        human.GameInput.enabled = true;
        mercenaryController.InitialCommandControl();
        human.userSlotType = UserSlotType.AI_Player;
        human.GamePlayerStatus = ePlayerStatus.AI;
    }

    /// <summary>
    /// Looks for the first Transform named boneName under targetObj, including the root; with no
    /// match or an empty name nothing is changed.
    /// </summary>
    void AttachCharacter(GameObject targetObj, string boneName, GameObject attachObject)
    {
        if (targetObj == null)
            return;

        if (boneName == string.Empty)
            return;

        Transform tr = null;
        Transform[] trs = targetObj.GetComponentsInChildren<Transform>();
        foreach (Transform tt in trs)
        {
            if (tt.name == boneName)
            {
                tr = tt;
                break;
            }
        }

        if (tr != null)
        {
            attachObject.transform.parent = tr;
            attachObject.transform.position = Vector3.zero;
            // The zero local position and identity local rotation place the object at the bone's
            // origin, aligned with the bone.
            attachObject.transform.localPosition = Vector3.zero;
            attachObject.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Same search as AttachCharacter, returning the matching Transform, or null.
    /// </summary>
    Transform FindBonePosition(GameObject targetObj, string boneName)
    {
        if (targetObj == null)
            return null;

        if (boneName == string.Empty)
            return null;

        Transform[] trs = targetObj.GetComponentsInChildren<Transform>();
        foreach (Transform tt in trs)
        {
            if (tt.name == boneName)
            {
                return tt;
            }
        }
        return null;
    }

    /// <summary>
    /// Destroyed Unity objects compare equal to null and are dropped along with dead actors; the
    /// index steps back after each removal so the shifted entry is checked, e.g. [a, dead, b]
    /// becomes [a, b] with a count of 2.
    /// </summary>
    public int GetRemainSpawned()
    {
        for (int i = 0; i < spawnedList.Count; i ++)
        {
            if (spawnedList[i] == null) {
                spawnedList.RemoveAt(i);
                i--;
            } else if (spawnedList[i].IsDead()) {
                spawnedList.RemoveAt(i);
                i--;
            } else { 
            }
        }

        return spawnedList.Count;
    }
    
    void UpdateRemainSpawnedTime() {
    }

    /// <summary>
    /// Membership test against spawnedList; pruned actors no longer match, and null gives false.
    /// </summary>
    public bool IsActorSpawnedFrom(GameActor ac)
    {
        if (ac == null)
            return false;

        return spawnedList.Contains(ac);
    }
}
