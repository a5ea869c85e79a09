/*
 * A skill that summons AI-controlled actors described by a SummonSpawnInfo table. Each entry
 * resolves its monster factory item at InitSkill, then spawns either at EnterSkill when
 * bAutoStartEnter is set or when an animation event with its eventName arrives. SpawnSummon places
 * the actor relative to the owner or at a trigger-supplied position, and gives it waypoints or
 * ambush behaviour. It also adds the skill's damage to the actor's status and clears the actor's
 * owner fields. CollectBundleInfos and OnLoad pass on to each referenced monster info, so its
 * assets are gathered and loaded along with the skill.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Scenes;
using Assets.Scripts.Utility;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Configuration for one summon: what to spawn, when to spawn it and where it goes relative to the
/// owner.
/// </summary>
[Serializable]
public class SummonSpawnInfo
{
    public string eventName;
    public dfFactoryItemBase factoryItem;
    public int iTeamID = -1;
    public bool bUseSpawnDir;
    /// <summary>
    /// How far in front of and behind the spawn offset the two patrol waypoints are placed.
    /// </summary>
    public float aheadDistance;
    public bool bAutoStartEnter = true;
    /// <summary>
    /// Factory index used to fill factoryItem when it is unset, and to find the monster info for
    /// bundles and loading.
    /// </summary>
    public int ifactoryIndex = -1;
    public int Level = 1;
    /// <summary>
    /// x is along the owner's right, y is up and z is along the owner's forward.
    /// </summary>
    public Vector3 relativePos = new Vector3(0f, 0f, 0f);
}

[Serializable]
public class dfSkillSummon : dfSkillInfo, ILoadProjectileInterface
{
    public SummonSpawnInfo[] spawnInfo;
    public bool disableDamagePower = false;
    [NonSerialized]
    public bool bSpawnPositionByTrigger; //트리거 시점에서 소환체를 만들기 할때. 
    [NonSerialized]
    public Vector3 spawnPositionByTrigger; // spwanposition을 ownercharactor에서 가져오는게 아니라 다른 위치에서 가져올때 쓴다. 
    /// <summary>
    /// GetProjectileIndex returns this as its only entry.
    /// </summary>
    public int SummonUseProjectileIndex;



    public dfSkillSummon() : base(true)
    { }

    public int[] GetProjectileIndex()
    {
        List<int> idx = new List<int>();
        
        idx.Add(SummonUseProjectileIndex);
        return idx.ToArray();
    }

    public override void CollectBundleInfos(ref HashSet<string> infos)
    {
        base.CollectBundleInfos(ref infos);
        // spawnInfo must be non-null; an empty table adds nothing.
        if (spawnInfo.Length > 0)
        {
            for (int i = 0; i < spawnInfo.Length; ++i)
            {
                dfMonsterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfMonsterInfo>(spawnInfo[i].ifactoryIndex);
                if (info != null)
                    info.CollectBundleInfos(ref infos);
            }
        }
    }

    public override void OnLoad()
    {
        base.OnLoad();
        if (spawnInfo.Length > 0)
        {
            for (int i = 0; i < spawnInfo.Length; ++i)
            {
                dfMonsterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfMonsterInfo>(spawnInfo[i].ifactoryIndex);
                if (info != null)
                    info.OnLoad();
            }
        }
    }

    public override void InitSkill(GameCharacter owner)
    {
        base.InitSkill(owner);
        
        // Reset on every init, so trigger positioning must be requested again by whatever sets
        // spawnPositionByTrigger.
        bSpawnPositionByTrigger = false;
        if(spawnInfo.Length > 0)
        {
            for(int i = 0; i< spawnInfo.Length; ++i)
            { 
                // Only fills entries that are missing; an assigned factoryItem is kept even if
                // ifactoryIndex names another item.
                if(spawnInfo[i].factoryItem == null)
                    spawnInfo[i].factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfMonsterInfo>(spawnInfo[i].ifactoryIndex);                
            }
        }
    }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);
        for (int i = 0; i < spawnInfo.Length; ++i)
        {
            if (spawnInfo[i].bAutoStartEnter)
            {
                SpawnSummon(spawnInfo[i]);
            }
        }
        // After the auto-start spawns, a human owner clears its sub animator transitions.
        if(ownerCharacter is CharacterHuman)
        {
            CharacterHuman pCharacter = ((CharacterHuman)ownerCharacter);
            pCharacter.SubClearAnimatorTransition();
        }
    }

    public override void OnAnimEvent(string eventName)
    {
        base.OnAnimEvent(eventName);
        // Every entry with a matching name spawns, so one event can summon several actors.
        for (int i = 0; i < spawnInfo.Length; ++i)
        {
            if (spawnInfo[i].eventName == eventName)
            {
                SpawnSummon(spawnInfo[i]);
            }
        }
    }

    void SpawnSummon(SummonSpawnInfo spawnInfo)
    {
        if (spawnInfo == null)
            return;

        if (spawnInfo.factoryItem == null)
            return;

        // Factory items that cannot spawn actors are skipped without any notice.
        if ((spawnInfo.factoryItem is IActorSpawnInterface) == false)
            return;

        var currInGameScene = Core.ScenePresenter as InGameScene;

        NetPackageUIDType netuid = spawnInfo.factoryItem.netPackageID;
        // The unique id comes from the local player's seat, whoever owns the skill.
        var iActorid = Core.Singleton.Get<GameRegistry>().MyPlayer.SeatInfo.MakeUniqueID();

        Vector3 pos = ownerCharacter.position;

        if (bSpawnPositionByTrigger)
        {
            pos = spawnPositionByTrigger;
        }
        else
        {
            // Example: owner at the origin facing +Z with relativePos (2,1,3); right = Cross(up,
            // forward) = (1,0,0), so the summon spawns at (2,1,3).
            pos.y += spawnInfo.relativePos.y;

            Vector3 forward = ownerCharacter.forward;
            // bUseSpawnDir changes only the sideways axis, because the z offset below always uses
            // ownerCharacter.forward.
            if (spawnInfo.bUseSpawnDir)
                forward = ownerCharacter.Controller.fowardDirOrigin;

            Vector3 right = Vector3.Cross(Vector3.up, forward);
            right = Vector3.Normalize(right);
            pos += right * spawnInfo.relativePos.x;
            pos = pos + ownerCharacter.forward * spawnInfo.relativePos.z;
        }
        // The summon takes the owner's local rotation, not the chosen spawn direction.
        Quaternion rot = ownerCharacter.transform.localRotation;

        GameActor actor = currInGameScene.SpawnActor(iActorid,
            ownerCharacter.iActorID,
            0,
            spawnInfo.iTeamID,
            spawnInfo.Level,
            0,
            netuid,
            pos, rot);
        if (actor != null)
        {
            actor.netpackageuid = new NetPackageUIDType(netuid);

            var gameActor = (GameCharacter)actor;
            if (gameActor != null)
            {
                var aiCtrl = (AIController)gameActor.Controller;
                if (aiCtrl != null)
                {
                    aiCtrl.currentWayPointGroup = MakeWayPointGroup(gameActor, spawnInfo);
                    // The default StepMove stays when a waypoint group was found; otherwise it
                    // becomes Ambush.
                    aiCtrl.currentReferenceMoveStateType = EReferenceMoveStateType.StepMove;

                    if (aiCtrl.currentWayPointGroup != null)
                    {
                        aiCtrl.currentReferenceMoveStateType = EReferenceMoveStateType.StepMove;
                    }
                    else
                    {
                        aiCtrl.currentReferenceMoveStateType = EReferenceMoveStateType.Ambush;
                    }
                    // The only link back to the caller that is kept after the owner fields below
                    // are cleared.
                    aiCtrl.summonCalledCharacter = this.ownerCharacter;
                }
                gameActor.GamePlayerStatus = ePlayerStatus.AI;
            }

            // Example: a Damage ability of 50 plus ItemDamagePower_s of 10 gives 60; added to a
            // DamageAdd_s of 5 this makes 65, which DamageAdd then copies.
            float damagePower = GetAbilityValue(SkillAbility.ESkillAbilityType.Damage);
            if (disableDamagePower == false && ownerCharacter != null && ownerCharacter.hasStatus)
            {
                damagePower += (float)ownerCharacter.Status.ItemDamagePower_s;
            }

            // Actor level statue add
            Status actorStatus = actor.Status;
            actorStatus.DamageAdd_s = (float)actorStatus.DamageAdd_s + damagePower;
            actorStatus.DamageAdd = (float)actorStatus.DamageAdd_s;

            if (Util.IsMultiPlay())
            {
                // In multiplayer the summon shares the owner's network id.
                gameActor.uNetId = ownerCharacter.uNetId;
            }

            gameActor.OwnerActor = null;
            gameActor.iOwnerActorID = -1;
        }
    }

    
    /// <summary>
    /// Looks for a child named "MoveGroup" on the summon and returns null if it or its
    /// AIWayPointGroup is missing. Otherwise it places two waypoints, one ahead of and one behind
    /// the spawn offset.
    /// </summary>
    private AIWayPointGroup MakeWayPointGroup(GameCharacter gChar, SummonSpawnInfo spawnInfo)
    {
        var moveroot = gChar.transform.Find("MoveGroup");
        if (moveroot == null)
            return null;


        var go = moveroot.gameObject;
        if(go == null)
        {
            return null;
        }

        AIWayPointGroup group = go.GetComponent<AIWayPointGroup>() as AIWayPointGroup;
        if(group != null)
        {     
            // Example: owner at the origin facing +Z, relativePos (2,0,0) and aheadDistance 4; the
            // waypoints land at (2,0,4) and (2,0,-4).
            Vector3 right = Vector3.Normalize(Vector3.Cross(Vector3.up, spawnInfo.bUseSpawnDir ? ownerCharacter.Controller.fowardDirOrigin : ownerCharacter.forward));
            Vector3 relOffset = right * spawnInfo.relativePos.x + Vector3.up * spawnInfo.relativePos.y + ownerCharacter.forward * spawnInfo.relativePos.z;
            Vector3 posOffset = relOffset + ownerCharacter.forward * spawnInfo.aheadDistance;
            // The group must hold at least two WayPointTransforms.
            group.WayPointTransforms[0].position = ownerCharacter.position + posOffset;
            posOffset = relOffset - ownerCharacter.forward * spawnInfo.aheadDistance;
            group.WayPointTransforms[1].position = ownerCharacter.position + posOffset;
        }
        // Unparenting keeps the waypoints in place while the summon moves. This also runs when no
        // group component was found.
        moveroot.parent = null;
        return group;
    }

   
}
