/*
 * Runs a ranged skill as a set of fire events, each able to fire instant rays, pooled projectiles,
 * a radiation beam, a slash or a fire circle. InitSkill resolves muzzle bones and loads or pools
 * each event's effects. EnterSkill arms the events, and OnAnimEvent triggers any event whose name
 * matches. UpdateSkill then counts each armed event's interval and duration and calls FireOccur,
 * which dispatches on fire type. All events share SkillTargetPosition, the single DamageBuffer and
 * attackObjectSpawnedcount, so the target must be set before firing and damage must be rebuilt
 * before each use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores;
using Assets.Scripts.InGame;
using Assets.Scripts.Cores.Activities;

using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


/// <summary>
/// Each use of the skill is described only by the fireEvents array, and each entry keeps its own
/// configuration and runtime timers.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
[Serializable]
public class dfSkillRange : dfSkillInfo, ILoadProjectileInterface
{
  /// <summary>
  /// Inspector-configured events. Only SecureInit checks this for null, so every other method
  /// relies on it being deserialized.
  /// </summary>
  public FireEvent[] fireEvents;
  /// <summary>
  /// Used for every raycast and capsule cast in this class. It is also copied onto spawned
  /// radiation objects and onto projectiles as their moveCheckLayerMask.
  /// </summary>
  public LayerMask fireRayMask;

  [NonSerialized]
  public int attackObjectSpawnedcount;

  public dfSkillRange() : base(true)
  {
  }

  /// <summary>
  /// Serialized fields hold configuration, while the NonSerialized fields are rebuilt at runtime by
  /// InitSkill and the fire logic.
  /// </summary>
  [Serializable]
  public class FireEvent
  {
    //for fireEvents.Length Setting Release mode Serialize field value is 0
    public String eventName;
    public EFireAction fireAction;
    /// <summary>
    /// TriggerFireEvent with Start sets this, and Off or _TerminateEvent clear it. UpdateSkill
    /// advances timers and fires only while it is true.
    /// </summary>
    [NonSerialized] //just use runtime status
    public bool bEnterFire;
    /// <summary>
    /// Counts down from duration in UpdateSkill. The event is turned off once it drops below zero,
    /// but only when duration is positive.
    /// </summary>
    [NonSerialized] //just use runtime status
    public float fRemainFireTime;
    /// <summary>
    /// Despite the name, this counts up the time since the last shot. It starts at fireInterval on
    /// trigger, so with fireInterval 0.2 the first tick adds, say, 0.016 to reach 0.216, which is
    /// greater than 0.2 and fires at once. It is reset to 0 after each successful shot.
    /// </summary>
    [NonSerialized] //just use runtime status
    public float fRemainFireInterval;
    public Weapon.EFireType fireType;
    public EShotMode shotMode;
    [NonSerialized] //just use runtime status
    public bool bSingleShot;
    [NonSerialized]
    public Status BaseStatus = new Status();
    public String bulletStart;
    [NonSerialized] //just use runtime status
    public UnityEngine.Transform bulletStartTr;
    /// <summary>
    /// Bone names for several muzzles. When this resolves to a non-empty transform array, shots
    /// cycle through these bones and bulletStart is ignored.
    /// </summary>
    public String[] bulletStartArray = new String[0];
    [NonSerialized] //just use runtime status
    public UnityEngine.Transform[] bulletStartTrArray;

    [NonSerialized] //just use runtime status
    public int bulletStartIndex;
    [SerializeField]
    public UnityEngine.Vector3 bulletOffset = UnityEngine.Vector3.zero;
    public float BulletSpeed = 30f;
    /// <summary>
    /// Rays or projectiles per shot, and also the size passed when the projectile pool is
    /// registered.
    /// </summary>
    public int BulletCountPerShot = 1;
    public float duration = 2.5f;
    public float fireInterval = 0.2f;
    /// <summary>
    /// Its meaning depends on fire type: InstantFire uses half of it as the maximum random pitch
    /// and yaw in degrees, while RadiantFire and SlashCollisionCheck use it as the capsule radius.
    /// </summary>
    public float fireSpreadAngle = 5.0f;
    public DamageInfoStruct damageInfo = new DamageInfoStruct();
    [NonSerialized] //just use runtime status
    public dfProjectileInfo projInfo;
    public String bulletBundleName;
    public String bulletPrefabName;
    public String muzzleBundleName;
    public String muzzlePrefabName;
    public ProjectileHitGroupType projectileHGT;
    public RadiationHitGroupType radiationHGT;
    [NonSerialized] //just use runtime status
    public Radiation radiation;
    public float spreadDistance = 3.0f;
    public String skillBundleName;
    public String skillPrefabName;
    /// <summary>
    /// Factory index of the projectile definition. GetProjectileIndex treats -1 as "no projectile".
    /// </summary>
    public int ProjectileIndex;

    public GameObject bulletPrefab { get; set; }
    public GameObject muzzlePrefab { get; set; }
    public GameObject skillPrefab { get; set; }
    /// <summary>
    /// When true, EnterSkill triggers the event immediately instead of waiting for a matching
    /// animation event.
    /// </summary>
    public bool bAutoStartEnter = false;

    [TooltipAttribute ("this available only fireAction setted End")]
    public String targetFireEventName;

    //PVP Def2 2015-11-16
    public bool safeZoneCheck;

    /// <summary>
    /// Clears only the firing flag and the muzzle cycle. Any active radiation is left running, so
    /// callers terminate that separately.
    /// </summary>
    public void Off()
    {
      bEnterFire = false;
      bulletStartIndex = 0;
    }

    // Get BulletStart
    public Vector3 GetBulletStart()
    {
      // With no muzzle array it falls back to the single bone, or to Vector3.zero when that is
      // missing too. SpawnProjectile treats zero as "no muzzle" and skips the shot.
      if (bulletStartTrArray == null ||
          bulletStartTrArray.Length == 0)
      {
        return bulletStartTr == null ? Vector3.zero : 
                                      (bulletStartTr.position + bulletStartTr.rotation * bulletOffset);
      }
      // Returns the current bone's position, then advances the cycle and wraps at the array
      // length. With three bones, successive calls use bones 0, 1, 2, 0 and so on.
      Vector3 returnPosition = bulletStartTrArray[bulletStartIndex].position + 
                               bulletStartTrArray[bulletStartIndex].rotation * bulletOffset;
      bulletStartIndex++;
      if (bulletStartIndex >=  bulletStartArray.Length)
        bulletStartIndex = 0;
      return returnPosition;
    }

    /// <summary>
    /// Reads the current bone without advancing the cycle, so it must be called before
    /// GetBulletStart for both to refer to the same bone.
    /// </summary>
    public UnityEngine.Transform CurrentBulletStartTransform()
    {
      if (bulletStartTrArray == null || bulletStartTrArray.Length == 0) return bulletStartTr;
      return bulletStartTrArray[bulletStartIndex];
    }
  }

  /// <summary>
  /// Collects every event's projectile factory index except -1, in event order and keeping
  /// duplicates.
  /// </summary>
  public int[] GetProjectileIndex()
  {
    List<int> nums = new List<int>();
    for (int i = 0; i < fireEvents.Length; i++)
    {
      if (fireEvents[i].ProjectileIndex != -1)
      {
        nums.Add (fireEvents [i].ProjectileIndex);
      }
    }
    return nums.ToArray ();
  }
	
  /// <summary>
  /// Copies each event's plain damage value into the obscured field. A null event array is left
  /// alone.
  /// </summary>
  public override void SecureInit()
  {
    if (fireEvents == null)
      return;

    for (int i = 0; i < fireEvents.Length; i++)
    {
      //damage secure
      fireEvents[i].damageInfo.fAbsoluteDamage_s = (ObscuredFloat)fireEvents[i].damageInfo.fAbsoluteDamage;
    }
  }

  /// <summary>
  /// The owner must be fully built, because muzzle effects are parented to the bones resolved here
  /// and therefore must be loaded after them.
  /// </summary>
  public override void InitSkill( GameCharacter owner )
  {
    base.InitSkill( owner );

    for ( int i = 0 ; i < fireEvents.Length ; ++i )
    {
      // The single-bone lookup is skipped only when the name equals string.Empty.
      if ( fireEvents[ i ].bulletStart != string.Empty )
      {
        fireEvents[ i ].bulletStartTr = owner.GetBoneTransform( fireEvents[ i ].bulletStart );        
      }

      // Reallocated on every init with one slot per bone name, so the transform array always
      // matches bulletStartArray in length, which GetBulletStart relies on when wrapping.
      fireEvents[ i ].bulletStartTrArray = new Transform[ fireEvents[ i ].bulletStartArray.Length ];
      for (int j = 0; j < fireEvents[i].bulletStartArray.Length; j++)
      {
        fireEvents[i].bulletStartTrArray[j] = owner.GetBoneTransform(fireEvents[i].bulletStartArray[j]);
      }
      

      // Picks which resources to load for each fire type. Slash events have no case here, and
      // InstantHit also gets a muzzle effect.
      switch ( fireEvents[ i ].fireType )
      {
        case Weapon.EFireType.InstantHit :
          _LoadBulletEffects( fireEvents[ i ] );
          _LoadMuzzleEffects( fireEvents[ i ] );
          break;
        case Weapon.EFireType.Projectile :
          _LoadProjectileEffects( fireEvents[ i ] );
          break;
        case Weapon.EFireType.Radiation :
        case Weapon.EFireType.Circle:
          _LoadRadiationEffects( fireEvents[ i ] );
          break;
      }
    }
    // Starts this owner's list of spawned projectiles empty.
    projectileComp.Clear();
  }

  /// <summary>
  /// Re-resolves only the single bulletStart bone. The muzzle array and the already-parented muzzle
  /// effect are not rebuilt.
  /// </summary>
  public override void ReFindBulletStart(GameCharacter owner)
  {
    for ( int i = 0 ; i < fireEvents.Length ; ++i )
    {
      fireEvents[ i ].bulletStartTr = owner.GetBoneTransform( fireEvents[ i ].bulletStart );
    }
  }

  /// <summary>
  /// Pools the tracer prefab under its own object name. _SpawnBullet later spawns by that same
  /// name.
  /// </summary>
  private void _LoadBulletEffects( FireEvent fevent )
  {
    if ( fevent.bulletBundleName.Length > 0 )
    {
      fevent.bulletPrefab = Core.Presenter.Get<ResourceManager>().Get(fevent.bulletBundleName,
                                                                      fevent.bulletPrefabName,
                                                                      ResourceManager.ResourceCategory.Effects,
                                                                      typeof(GameObject)) as GameObject;

      Core.Presenter.Get<ResourceManager>().RegistGameObjectPool(fevent.bulletPrefab.name, 
                                                                 fevent.bulletPrefab, 
                                                                 null,
                                                                 8, 4 );
    }
  }

  /// <summary>
  /// Instantiates one muzzle effect per event and keeps it attached to the muzzle bone so it
  /// follows the weapon. If the bone is missing, nothing is created and MuzzleFlashStart does
  /// nothing.
  /// </summary>
  private void _LoadMuzzleEffects( FireEvent fevent )
  {
    if ( fevent.muzzleBundleName.Length > 0 )
    {
      var muzzlePrefabBase = Core.Presenter.Get<ResourceManager>().Get(fevent.muzzleBundleName, 
                                                                       fevent.muzzlePrefabName,
                                                                       ResourceManager.ResourceCategory.Effects,
                                                                       typeof(GameObject)) as GameObject;
      if ( fevent.bulletStartTr != null )
      {
        fevent.muzzlePrefab = Instantiate( muzzlePrefabBase ) as GameObject;
        fevent.muzzlePrefab.transform.parent = fevent.bulletStartTr;
        fevent.muzzlePrefab.transform.rotation = fevent.bulletStartTr.rotation;
        fevent.muzzlePrefab.transform.position = fevent.bulletStartTr.position;
      }
    }
  }

  /// <summary>
  /// Looks up the projectile definition by ProjectileIndex and pools its prefab under
  /// objPrefabName, which SpawnProjectile uses as the spawn key.
  /// </summary>
  private void _LoadProjectileEffects( FireEvent fevent )
  {
    fevent.projInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfProjectileInfo>(fevent.ProjectileIndex);

    if ( fevent.projInfo != null )
    {
      fevent.BaseStatus.CopyFrom(fevent.projInfo.BaseStatus);

      //projectilePrefab Change From projInfoASP
      if (fevent.projInfo.ProjectilePrefab == null)
      {
        var prefab = Core.Presenter.Get<ResourceManager>().Get(fevent.projInfo.objDirName,
                                                               fevent.projInfo.objPrefabName,
                                                               ResourceManager.ResourceCategory.Skills,
                                                               typeof(GameObject)) as GameObject;

        if (prefab != null)
        {
          Core.Presenter.Get<ResourceManager>().RegistGameObjectPool(fevent.projInfo.objPrefabName,
                                                                     prefab,
                                                                     null,
                                                                     fevent.BulletCountPerShot, 1);
        }
      }
      else
      {
					Core.Presenter.Get<ResourceManager>().RegistGameObjectPool(fevent.projInfo.objPrefabName,
                                                                     fevent.projInfo.ProjectilePrefab,
                                                                     null,
                                                                     fevent.BulletCountPerShot, 1);
      }
    }

  }

  /// <summary>
  /// Creates one inactive instance per event. _SpawnRadiation and CircleSlash reuse it rather than
  /// spawning new ones.
  /// </summary>
  private void _LoadRadiationEffects( FireEvent fevent )
  {
    if ( fevent.skillBundleName.Length > 0 )
    {
      //Radiation goes here
      var gameObject = Core.Presenter.Get<ResourceManager>().Get(fevent.skillBundleName,
                                                                 fevent.skillPrefabName,
                                                                 ResourceManager.ResourceCategory.Skills,
                                                                 typeof(GameObject)) as GameObject;

      if ( gameObject != null )
      {
        fevent.skillPrefab = Instantiate( gameObject ) as GameObject;
        fevent.skillPrefab.SetActive( false );
      }
      else
      {
        // When the prefab cannot be loaded, SkillMaxUsingCount is set to 0.
        SkillMaxUsingCount = 0;
      }
    }
  }

  //스킬시작 함수
  public override void EnterSkill( SkillParam param )
  {
    base.EnterSkill( param ); //여기서 그 Context 값들을 만들어냄

    bool fireEvent = false;
    // With trace-once targeting on a target position, later calls skip refreshing the target.
    // TriggerFireEvent then leaves SetTargetPosition alone and UpdateSkill leaves
    // UpdateTargetPosition alone, keeping the position the base EnterSkill set.
    if (eTraceType == ETargetTraceType.TraceOnceOnStart &&
        eTargetType == ESkillTargetType.TargetPosition) //강제 타겟팅
    {
      this.bUpdateTargetPosition = false;
    }

    // Reset for each use so UpdateAction's projectile-count check only counts this use's spawns.
    attackObjectSpawnedcount = 0;
    for ( int i = 0 ; i < fireEvents.Length ; ++i )
    {
      // Auto-start events fire right away. All others are reset and wait for OnAnimEvent.
      if (fireEvents[i].bAutoStartEnter)
			{ 
				this.TriggerFireEvent(fireEvents[i]);
			}
			else
			{
				fireEvents[ i ].Off();
			}

      // Records whether any event is InstantHit or Radiation. Only then is the warning effect
      // shown.
      if ( fireEvents[ i ].fireType == Weapon.EFireType.InstantHit ||
           fireEvents[ i ].fireType == Weapon.EFireType.Radiation )
      {
        //이팩트의 경우는 주인공의 경우는 자동 온// 일단은 다이렉트 히트인 경우만임 예로  같은 지정 사격이나 다른 방향으로 runtime rotation이 일어 나는 경우는 잘 안맞아보이지만 안건든다 필요하다면 미리 ready 하는것을 붙여줌
        //주인공이 아닌경우는, RadiationFire or InstantHit --> 자동 Warning //거리에 따라서 명중률을 conditionchecking skill함수에서 Set..
        fireEvent = true;
      }
    }

    if (fireEvent && WarningEffectPrefab != null)
    {
      // Placed at the target, moved there every UpdateSkill, and destroyed in ExitSkill.
      warnEffectGO = Instantiate(WarningEffectPrefab,
                                 SkillTargetPosition,
                                 Quaternion.identity)
      as GameObject;
    }

    ownerCharacter.Controller.bObjectRotateInBot = true;	// Rotate by resolveVelocity (GameBotController)
    //OnEnter -> signal
    ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.RangeAttackStart);

    // Pauses enemy scanning only when target changes are not allowed. ExitSkill always sends the
    // resume signal either way.
    if (!changeTargetEnable)
      ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.ScanEnemyPause);

    //skill sound
    if (ownerCharacter.dfSkillSound != null)
      ownerCharacter.dfSkillSound.AutoStartPlaySkillSound(iFactoryIndex, ownerCharacter.transform);

    // AI성능향상을 위해 null체크함
    for (int i = 0; i < projectileComp.Count; i++)
    {
      // Drops projectiles that have been deactivated. The i-- keeps the loop on the element that
      // shifted down, so with [inactive A, B], A is removed at 0, i becomes -1, and the next pass
      // checks B at 0.
      if (projectileComp[i].gameObject.activeSelf == false)
      {
        projectileComp.RemoveAt(i);
        i--;
      }
    }
  }

  // 일반적으로는 FireEvent["FireEnd"] = g 스킬이펙트 제거인데.. 이벤트를 주어서 end는 그 이벤트를 강제로 run 하도록 한다. 단.. None 인 EventName를 설정하면 안된다. // 목적은  Effect제거가 아니라... 스킬타입에대한 강제 종료이고.. 이펙트를 제거하는것은 이벤트에 의존하도록 한다....
  public override void ExitSkill()
  {
    // Every event stops firing and has its radiation terminated. Only events whose name matches
    // their own targetFireEventName also get their muzzle cycle reset.
    base.ExitSkill();

    for ( int i = 0; i < fireEvents.Length; i++ )
    {
      _TerminateEvent(fireEvents[i]);

      if (fireEvents[i].eventName == fireEvents[i].targetFireEventName)
        fireEvents[i].Off();
    }

    if (warnEffectGO != null)
      Destroy(this.warnEffectGO);

    //OnExit -> signal
    ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.RangeAttackEnd);
    ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.ScanEnemyResume);
  }

  //PVP Def2 2015-10-31 스팀펑크 안개 및 분진 FireCircle.cs 에서 호출함
  public void FireEventOff()
  {
    for (int i = 0; i < fireEvents.Length; i++)
    {
      this.fireEvents[i].Off();

      if (this.fireEvents[i].radiation != null)
        this.fireEvents[i].radiation.Terminate();
    }
  }

  private void _TerminateEvent( FireEvent fireEvent )
  {
    fireEvent.bEnterFire = false;

    if ( fireEvent.radiation != null )
    {
      fireEvent.radiation.Terminate();
    }
  }

  /// <summary>
  /// Every event sharing the animation event's name is triggered, so one animation event can start
  /// or end several fire events.
  /// </summary>
  public override void OnAnimEvent( string eventName )
  {
    base.OnAnimEvent( eventName );

    for ( int i = 0 ; i < fireEvents.Length ; ++i )
    {
      if ( fireEvents[ i ].eventName == eventName )
      {
        TriggerFireEvent(fireEvents[i]);
      }
    }
  }

  [Serializable]
  public enum EFireAction
  {
    Start = 0,
    End  // 그냥 Skill Effect랑 겹침
  }

  /// <summary>
  /// Start arms the timers and, for radiation, places the beam at once. End stops firing and
  /// terminates any radiation.
  /// </summary>
  private void TriggerFireEvent(FireEvent fireeventobject)
  {
    switch ( fireeventobject.fireAction )
    {
      case EFireAction.Start :
        fireeventobject.bEnterFire = true;
        // fRemainFireInterval starts at fireInterval so that the first UpdateSkill tick pushes it
        // past the threshold and fires without waiting a full interval.
        fireeventobject.fRemainFireTime = fireeventobject.duration;
        fireeventobject.fRemainFireInterval = fireeventobject.fireInterval;               

        if(bUpdateTargetPosition)
          SetTargetPosition();

        // When the trace type is the enum's default member, the target is taken once here and
        // never refreshed afterwards.
        if (eTraceType == default(ETargetTraceType))
          this.bUpdateTargetPosition = false;

        switch (fireeventobject.fireType)
        {
          // Only Radiation creates its object at trigger time, and it needs both a muzzle bone and
          // the preloaded skill instance. Other types create their effects when FireOccur fires
          // them.
          case Weapon.EFireType.Radiation:
            {
              if (fireeventobject.bulletStartTr != null &&
                  fireeventobject.skillPrefab)
              {
                Vector3 firefrom = fireeventobject.bulletStartTr.position;
                Vector3 bullettarget = SkillTargetPosition;
                var firedirection = (bullettarget - firefrom).normalized;

                fireeventobject.radiation = this._SpawnRadiation(fireeventobject.skillPrefab,
                                                                 firefrom,
                                                                 bullettarget,
                                                                 firedirection,
                                                                 fireeventobject.spreadDistance,
                                                                 fireeventobject.BulletSpeed,
                                                                 fireeventobject.radiationHGT);

                // For WeaponDirection, the beam is re-aimed along the muzzle bone's forward
                // instead of toward the target point.
                if (fireeventobject.radiation != null &&
                    eTargetType == ESkillTargetType.WeaponDirection)
                {
                  if (fireeventobject.bulletStartTr != null)
                    fireeventobject.radiation.UpdagteInfo(fireeventobject.bulletStartTr.position,
                                                          fireeventobject.bulletStartTr.forward);
                }
              }
            }
            break;
        }

        break;

      case EFireAction.End :
        _TerminateEvent(fireeventobject); //그외 Skill은 그냥 종료임
        break;
    }
  }

  //fire return true /false -> seting play animation ...
  private bool FireOccur( int i )
  {
    if (fireEvents[i].fRemainFireInterval > fireEvents[i].fireInterval)
    {
      switch (fireEvents[i].fireType)
      {
        case Weapon.EFireType.InstantHit:
          return InstantFire(fireEvents[i]);
        case Weapon.EFireType.Projectile:
					return SpawnProjectile(fireEvents[i]);
        case Weapon.EFireType.Radiation:
          return RadiantFire(fireEvents[i]);
        case Weapon.EFireType.Slash:
          return SpawnSlash(fireEvents[i]);
        case Weapon.EFireType.Circle:
          return CircleSlash(fireEvents[i]);
      }
    }

    return false;
  }

  /// <summary>
  /// Order per tick: base update, target refresh, then timers and firing for each armed event, then
  /// rotation and warning-effect position.
  /// </summary>
  public override ESkillUpdateResult UpdateSkill(float timeDelta)
  {
    ESkillUpdateResult updateResult = base.UpdateSkill(timeDelta); // 스킬개시후 Update를 Override하여 체크

    // When the base update reports completion, every armed event stops and bot rotation is
    // released before anything fires this tick.
    if (updateResult == ESkillUpdateResult.Complete)
    {
      for (int i = 0; i < fireEvents.Length; i++)
        if (fireEvents[i].bEnterFire)
          fireEvents[i].Off();

      ownerCharacter.Controller.bObjectRotateInBot = false;
      return updateResult;
    }


    if (bUpdateTargetPosition)
      UpdateTargetPosition(timeDelta);


    for (int i = 0; i < fireEvents.Length; i++)
    {
      if (fireEvents[i].bEnterFire)
      {
        //4가지 타입이 존재함
        fireEvents[i].fRemainFireInterval += timeDelta;

        if (FireOccur(i))
        {
          // The timer restarts only after a successful shot. When a fire method returns false, the
          // elapsed time keeps growing and firing is retried every tick.
          fireEvents[i].fRemainFireInterval = 0;

          // SingleShot events fire once per trigger and then wait for the next animation event.
          if (fireEvents[i].shotMode == EShotMode.SingleShot)
            fireEvents[i].Off();
        }
        // With duration 2.5 and steps of 0.5, the countdown reaches exactly 0 after five ticks and
        // goes below zero on the sixth, which turns the event off. A duration of 0 or less never
        // times out.
        if (fireEvents[i].duration > 0) //0초인경우는 연속 A/S 혹은 횃수에 영향을 받음 ex) 레이저 같은...
        {
          fireEvents[i].fRemainFireTime -= timeDelta;
          if (fireEvents[i].fRemainFireTime < 0)
          {
            fireEvents[i].Off();
            ownerCharacter.Controller.bObjectRotateInBot = false;

            if (fireEvents[i].fireType == Weapon.EFireType.Radiation)
            {
              // Only these three radiation hit groups are terminated on timeout. Other radiation
              // keeps running until its own Active flag clears.
              if (fireEvents[i].radiationHGT == RadiationHitGroupType.OnePoint ||
                  fireEvents[i].radiationHGT == RadiationHitGroupType.FollowingTarget ||
                  fireEvents[i].radiationHGT == RadiationHitGroupType.SpreadSideLineRepeat )
              {
                if (fireEvents[i].radiation != null)
                  fireEvents[i].radiation.Terminate();
              }
            }
          }
        }

        // This runs in the same armed block, so it also runs on the tick the timeout just turned
        // the event off. If the radiation is missing or inactive, the event stops and the whole
        // skill reports Complete.
        if (fireEvents[i].fireType == Weapon.EFireType.Radiation &&
            fireEvents[i].radiationHGT != RadiationHitGroupType.OnePoint &&
            fireEvents[i].radiationHGT != RadiationHitGroupType.FollowingTarget) // 즉 Skill이 종료되어도 모든 Radiation 이 끝나도록...}
        {
          if (!_RadiationUpdate(i))
          {
            fireEvents[i].Off();
            updateResult = ESkillUpdateResult.Complete;
          }
        }
      }
    }
    if (autoRotateToTarget)
      AutoRotateToTarget(autoRatateToTargetY_axisEnable);	// Rotate by resolveVelocity (GameBotController)

    if (warnEffectGO != null)
      warnEffectGO.transform.position = SkillTargetPosition;
    return updateResult;
  }

  /// <summary>
  /// When true, UpdateSkill turns the owner toward the target every tick.
  /// </summary>
  public bool autoRotateToTarget = true; //Bot 회전해야될 필요가 있을수밖에 있을듯... BoneRoatation 스킬 AI 
  // 시작전 Owner Rotation 대칭 
  public bool autoRatateToTargetY_axisEnable = false;
  /// <summary>
  /// When false, EnterSkill pauses enemy scanning for the duration of the skill.
  /// </summary>
  public bool changeTargetEnable = false;

  [NonSerialized]
  private GameObject warnEffectGO = null;


  [NonSerialized]
  public List<Projectile> projectileComp = new List<Projectile>();

  /// <summary>
  /// For WeaponDirection, every live beam follows its muzzle bone. With continuous tracing, other
  /// target types re-aim each radiation event's beam from its bone toward SkillTargetPosition.
  /// </summary>
  public override void UpdateTargetPosition (float timeDelta)
  {
    base.UpdateTargetPosition (timeDelta);

    switch (eTargetType)
    {
      case ESkillTargetType.WeaponDirection :
        for (int i = 0; i < fireEvents.Length; i++)
        {
          if (fireEvents[i].bulletStartTr != null &&
              fireEvents[i].radiation != null)   //bullet Spawned
            fireEvents[i].radiation.UpdagteInfo(fireEvents[i].bulletStartTr.position, fireEvents[i].bulletStartTr.forward);
        }
        break;
      case ESkillTargetType.TargetCoverNode:
      case ESkillTargetType.TargetCoverNodeAll:
      case ESkillTargetType.TargetCoverNodeSpecial:
      default:
        break;
    }

    if (eTraceType == ETargetTraceType.Tracecontinuous)
    {
      for (int i = 0; i < fireEvents.Length; i++)
      {
        if (fireEvents[i].fireType == Weapon.EFireType.Radiation && //bullet Spawn as type
          fireEvents[i].bulletStartTr != null && //Checking Has BulletStart
          eTargetType != ESkillTargetType.WeaponDirection)
        {
          var firefrom = fireEvents[i].bulletStartTr.position;
          var bullettarget = SkillTargetPosition;
          var firedirection = (bullettarget - firefrom).normalized;
          if (fireEvents[i].radiation != null)
            fireEvents[i].radiation.UpdagteInfo(firefrom, firedirection);
        }
      }
    }
  }

  /// <summary>
  /// Only changes the TargetPosition case of SetTargetPosition, where it aims along the first
  /// event's muzzle forward.
  /// </summary>
  public bool target_type_temparary;
  public override void SetTargetPosition()
  {
    switch (eTargetType)
    {
      case ESkillTargetType.TargetActor :
        if (SkillTargetActor != null)
        {
          // The target is skipped only when it is cloaking and the owner has also lost it.
          // Otherwise the position is refreshed.
          if (!SkillTargetActor.IsCloacking() || !ownerCharacter.bTargetLost) //적이 안보이면 타겟안함
          {
            // The controller's current enemy takes precedence over the stored target actor.
            var aimedTarget = ownerCharacter.Controller.GetTargetEnemy();
            if (aimedTarget != null && aimedTarget != SkillTargetActor)
              SkillTargetActor = aimedTarget;

            SkillTargetPosition = SkillTargetActor.GetAimTarget();
          }
        }
        break;

      case ESkillTargetType.OwnerDirection :
        // With the owner at (0,0,0), aim direction (0,0,1) and SkillMaxRange 20, the target
        // becomes (0,0,20). WeaponDirection below computes the same value here, and InstantFire
        // and GetProjectileDirectionAndSpawnPosition later override it with the muzzle forward.
        SkillTargetPosition = ownerCharacter.position + ownerCharacter.GetAimDirection() * SkillMaxRange; 
        break;
      case ESkillTargetType.OwnerRelative :
        // PositionOffset is rotated into the owner's facing before it is added.
        SkillTargetPosition = ownerCharacter.position + (ownerCharacter.rotation * PositionOffset);
        break;
      case ESkillTargetType.WeaponDirection:
        SkillTargetPosition = ownerCharacter.position + ownerCharacter.GetAimDirection() * SkillMaxRange;
        break;
      case ESkillTargetType.TargetPosition:
        if (target_type_temparary)
        {
          if (fireEvents.Length > 0 && fireEvents[0].bulletStartTr != null)
            SkillTargetPosition = fireEvents[0].bulletStartTr.position + fireEvents[0].bulletStartTr.forward * SkillMaxRange; 
        }
        break;  
      case ESkillTargetType.TargetCoverNode:
      case ESkillTargetType.TargetCoverNodeAll:
      case ESkillTargetType.TargetCoverNodeSpecial:
        SkillTargetPosition = ownerCharacter.GetTagetSkillCoverNode(bTargetCoverNodeRandom, onlyPlayerUseCovernode);
        break;   
    }

    // A target exactly at Vector3.zero is treated as unset and replaced by a point SkillMaxRange
    // ahead of the first event's muzzle. A real target at the world origin would be replaced as
    // well.
    if (SkillTargetPosition == Vector3.zero && fireEvents.Length > 0 && fireEvents[0].bulletStartTr != null)
      SkillTargetPosition = fireEvents[0].bulletStartTr.position + fireEvents[0].bulletStartTr.forward * SkillMaxRange;
  }

  /// <summary>
  /// Ends the action immediately once the ProjectileCount end condition accepts the number of
  /// projectiles spawned so far.
  /// </summary>
  public override ESkillUpdateResult UpdateAction(ActionInSkill action, GameInput ownerInput, float timeDelta)
  {
    ESkillUpdateResult updateResult = base.UpdateAction(action, ownerInput, timeDelta);

    if (action.eEndCondtion == ActionInSkill.ActionEndCondtion.ProjectileCount)
    {
      if (action.ProjectileSpawnCheck(attackObjectSpawnedcount))
      {
        updateResult = ESkillUpdateResult.Complete; //바로끝난다
      }
    }

    return updateResult;
  }

  //shot directly
  public bool InstantFire( FireEvent fireevent )
  {
    // melee Attack 분리 하였음 
    if ( fireevent.bulletStartTr == null )
    {
      return false;
    }

    RaycastHit hit;

    var bulletFrom = fireevent.bulletStartTr.position;

    // For WeaponDirection, the target is rebuilt from the muzzle forward each shot, which also
    // moves the warning effect.
    if (eTargetType == ESkillTargetType.WeaponDirection)
      SkillTargetPosition = fireevent.bulletStartTr.position + fireevent.bulletStartTr.forward * SkillMaxRange;
    
    var bulletTarget = SkillTargetPosition;

    var baseFireDirection = (bulletTarget - bulletFrom).normalized;
    var fireDirection = baseFireDirection;
		var targetHitPos = Vector3.zero;

    if (ownerCharacter != null)
      ownerCharacter.OnSkillSoundEvent("GunFire");

    for (int i = 0; i < fireevent.BulletCountPerShot; i++)
    {
      // With fireSpreadAngle 5, each bullet gets a random pitch and yaw between -2.5 and 2.5
      // degrees around the base direction.
      fireDirection = AdjustFireDirection(baseFireDirection, fireevent.fireSpreadAngle * 0.5f);

      if (Physics.Raycast(bulletFrom, fireDirection, out hit, SkillMaxRange, this.fireRayMask.value))
      {
         
        targetHitPos = hit.point;

        // Character and projectile hit boxes take damage. Level and ground hits are handled in the
        // branch below.
        if (hit.collider.gameObject.layer == GameRayCheckLayer.CharacterHitBoxLayer ||
            hit.collider.gameObject.layer == GameRayCheckLayer.ProjectileHitBoxLayer)
        {
          HitBox hitBox = hit.collider.gameObject.GetComponent<HitBox>();
          GameActor targetGameActor = null;
          EHitBox ehitBoxType = EHitBox.None;
          string linkNode = String.Empty;

          if (hitBox != null)
          {
            targetGameActor = hitBox.OwnerActor;
            ehitBoxType = hitBox.eHitBoxType;
            linkNode = hitBox.linkbonename;
          }
          else
          {
            targetGameActor = GameActor.toActor(hit.collider.gameObject);
          }

          // These continue statements also skip the tracer and muzzle flash for this bullet.
          if (targetGameActor == null)
            continue;

          // 내곁에서.. 즉 victim == attacker인 휴먼 객체 ..
          if (targetGameActor.IsSameTeam(ownerCharacter))
            continue;

          //just using one Damage Buffer..
          SetupDamageInfo(ref DamageBuffer, fireevent.damageInfo);
          DamageBuffer.eDamageType = EDamageType.Bullet;
          ownerCharacter.ExecuteAttackGameCharacter(targetGameActor, DamageBuffer, hit.point, hit.normal, ehitBoxType, hitBox, linkNode);
        }

        //Gun Execute 에서 aimCOnector 설정만 남김...2015-10-01 here
        else if (hit.collider.gameObject.layer == GameRayCheckLayer.LevelObjectLayer ||
                  hit.collider.gameObject.layer == GameRayCheckLayer.GroundLayer)
        {
          ownerCharacter.HitLevelObject( hit.collider.gameObject,  hit.point, hit.normal, DamageBuffer ); 
          // 실제 데미지는 gameSkill에서 넣어준다.
          if (hit.collider.gameObject.CompareTag("InterActiveGuardObject"))
					{
						var targetObject = hit.collider.gameObject;
						var interactiveObject = targetObject.GetComponentInParent(typeof(InteractiveObject)) as InteractiveObject;
						if (interactiveObject != null)
						{
							SetupDamageInfo(ref DamageBuffer, fireevent.damageInfo);
							interactiveObject.ExecuteAttack(ownerCharacter, hit.collider.gameObject, hit.point, DamageBuffer);
						}
					}
        }
      }

      else
      { //end of gunfire by miss and taget to max distance in map
        // On a miss, the tracer is sent to full range along the spread direction.
        targetHitPos = (bulletFrom + fireDirection * SkillMaxRange);
      }
      _SpawnBullet(fireevent, bulletFrom, targetHitPos, fireDirection);
      MuzzleFlashStart(fireevent);
    }

    return true;
  }

  /// <summary>
  /// The random rotation is applied in the frame of the base direction, with x as pitch and y as
  /// yaw, and the result is that frame's forward.
  /// </summary>
  public virtual Vector3 AdjustFireDirection(Vector3 baseFireDirection, float angle)
  {
    Quaternion fireAngle = Quaternion.Euler(UnityEngine.Random.Range(-angle, angle),
                                            UnityEngine.Random.Range(-angle, angle),
                                            0);
    Quaternion targetAngle = Quaternion.LookRotation(baseFireDirection) * fireAngle;
    return targetAngle * Vector3.forward;
  }

  //spawn bullet Effect
  private void _SpawnBullet(FireEvent fevent, Vector3 bulletfrom, Vector3 bulletTo, Vector3 fireDir)
  {
    if (fevent.bulletPrefab != null)
    {
      var bullet2Spawn = Core.Presenter.Get<ResourceManager>().Spawn(fevent.bulletPrefab.name,
                                                                     bulletfrom,
                                                                     Quaternion.identity);
      var bullet = bullet2Spawn.GetComponent<Bullet>();

      bullet.Initialize(fevent.bulletPrefab.name);
      bullet.SetBulletInfo(bulletfrom, bulletTo, Quaternion.LookRotation(fireDir), fevent.BulletSpeed);
    }
  }

  //fire effect 
  private void MuzzleFlashStart(FireEvent fevent)
  {
    if (fevent.muzzlePrefab != null)
    {
      fevent.muzzlePrefab.GetComponent<ParticleSystem>().Stop();
      fevent.muzzlePrefab.GetComponent<ParticleSystem>().Clear();
      fevent.muzzlePrefab.GetComponent<ParticleSystem>().Play();
    }
  }

  /// <summary>
  /// Returns true whenever a projectile definition exists, even if every spawn in the loop was
  /// skipped.
  /// </summary>
  private bool SpawnProjectile(FireEvent fireEvent)
  {
    if (fireEvent.projInfo == null)
      return false;

    GameObject projGameObject;

    Vector3 beginTrans;
    Vector3 bulletTarget, firedirection;
    Projectile projComp;
    Transform firetransform = null;

    for (var i = 0; i < fireEvent.BulletCountPerShot; i++)
    {
      firetransform = fireEvent.CurrentBulletStartTransform();
      beginTrans = fireEvent.GetBulletStart();

      // A zero position means no muzzle bone was found. With a bone array, the cycle has still
      // advanced.
      if ( beginTrans == Vector3.zero )
        continue;

      // firetransform was read before GetBulletStart advanced the cycle, so with several muzzle
      // bones it is the same bone the spawn position came from.
      // The return value is discarded: firedirection is overwritten with the bone's forward on the
      // next line. This call is kept for its side effect of updating SkillTargetPosition,
      // depending on the target type.
      bulletTarget = firedirection = GetProjectileDirectionAndSpawnPosition(beginTrans, firetransform.forward);

      firedirection = firetransform.forward;
      // The spawn key must match the name registered in _LoadProjectileEffects.
      projGameObject = Core.Presenter.Get<ResourceManager>().Spawn(
					fireEvent.projInfo.objPrefabName,
					beginTrans,
					Quaternion.LookRotation(firedirection.normalized));

      if ( projGameObject == null )
        continue;

      projComp = projGameObject.GetComponent<Projectile>();

      //Spawn팩토리 정보 넣기
      projComp.Initialize(true, fireEvent.projInfo.objPrefabName);
      projComp.OwnerActor = ownerCharacter;
      projComp.netpackageuid = new NetPackageUIDType(fireEvent.projInfo.netPackageID);
      projComp.SetBaseStatus(fireEvent.BaseStatus);

      //DamageInfo는 컨텍트를 받지 않으므로 여기서 설정
      SetupDamageInfo(ref DamageBuffer, fireEvent.damageInfo);
      projComp.currentDamageInfo.CopyFrom(DamageBuffer);

      // The projectile receives the count before the increment, so the first projectile of a use
      // gets 0.
      projComp.attackObjectSpawnedcount = attackObjectSpawnedcount;
      // SkillTargetPosition here is the value that GetProjectileDirectionAndSpawnPosition may have
      // just changed for this projectile.
      projComp.SetInfomationSkillRange(beginTrans, SkillTargetPosition, firetransform, fireEvent.projectileHGT,
                                        fireEvent.fireSpreadAngle, fireEvent.spreadDistance,
                                        fireEvent.BulletSpeed, SkillTargetActor);

      //팀정보 넣어줌 
      if ( ownerCharacter != null )
        projComp.SetTeam(ownerCharacter.teamInfo);

      projComp.bSafeZoneCheck = fireEvent.safeZoneCheck;
      projComp.moveCheckLayerMask = (int)fireRayMask;

      attackObjectSpawnedcount++;
      projectileComp.Add(projComp);

      if (ownerCharacter != null)
        ownerCharacter.OnSkillSoundEvent("MissileFire");
    }

    // After spawning, continuous-random tracing makes later cover-node lookups in
    // SetTargetPosition pick random nodes.
    if (eTraceType == ETargetTraceType.TracecontinuousRandom)
      bTargetCoverNodeRandom = true;

    return true;
  }

  /// <summary>
  /// Applies one tick of beam damage along the live radiation's position and direction. It returns
  /// false only when no radiation exists.
  /// </summary>
  public bool RadiantFire( FireEvent fireevent )
  {
    if ( fireevent.radiation == null )
    {
      return false;
    }

    var radbeginPos = fireevent.radiation.FirePosition;
    var fireDir = fireevent.radiation.FireDirection;
    var radEndpos = radbeginPos + fireDir * SkillMaxRange;
    RaycastHit hit;

    // When the collider check is on and the first thing on the line is level geometry, the beam
    // deals no damage but still counts as a shot.
    if (fireevent.radiation.checkCollider &&
        Physics.Raycast(radbeginPos, fireDir, out hit, SkillMaxRange, this.fireRayMask.value))
    {
      if (hit.collider.gameObject.layer == GameRayCheckLayer.LevelObjectLayer)
      {
        return true;
      }
    }


    // The capsule already spans the full beam length with radius fireSpreadAngle, and it is then
    // swept a further SkillMaxRange along the beam.
    var hitbuffer = Physics.CapsuleCastAll(radbeginPos, 
                                           radEndpos, 
                                           fireevent.fireSpreadAngle, 
                                           fireDir, 
                                           SkillMaxRange,
                                           this.fireRayMask.value);
    
    // Built once, because every target hit in this tick takes the same damage.
    SetupDamageInfo(ref DamageBuffer, fireevent.damageInfo);
    List<Transform> checker = new List<Transform>();
    for (int i = 0; i < hitbuffer.Length; i++)
    {
      HitBox hitbox = hitbuffer[i].collider.gameObject.GetComponent<HitBox>();

      if (hitbox == null)
      {
        continue;
      }

      GameActor gameActor = hitbox.OwnerActor;
      if (gameActor == null)
      {
        continue;
      }
      if (gameActor == ownerCharacter)
      {
        continue;
      }
      // Actors tagged InterActiveGuardObject skip the team check, so they are damaged whatever
      // their team.
      if(gameActor.tag != "InterActiveGuardObject")
      {
        //방사형에서, 팀체크를 통해서 아군은 받지 않아야된다
        if (ownerCharacter.IsSameTeam(gameActor))
        {
          continue;
        }
      }

      //최대 대미지 제한이지 처리함
      bool checkFlag = false;
      // checker holds the root of each actor already damaged, so an actor with several hit boxes
      // is hit at most once per tick.
      for (int j = 0; j < checker.Count; j++) //dictionary 성능이 낮을거 같아서 자체 int Buffer + dictionary 조합으로
      {
        if (checker[j] == hitbuffer[i].collider.transform.root)
        {
          checkFlag = true;
          break;
        }
      }

      if (!checkFlag) //히트 배열안에  collidedTarget 촏색기능이 느린거같은데..
      {
        checker.Add(hitbuffer[i].collider.transform.root);
        DamageBuffer.eDamageType = EDamageType.Radiant;
        ownerCharacter.ExecuteAttackGameCharacter(gameActor, DamageBuffer, hitbuffer[i].point, hitbuffer[i].normal,
          hitbox.eHitBoxType, hitbox, hitbox.linkbonename);
      }
    }

    return true;
  }



  /// <summary>
  /// Reuses and activates the single instance preloaded for the event, so triggering again
  /// reconfigures the same beam. Returns null when the prefab has no Radiation component.
  /// </summary>
  private Radiation _SpawnRadiation(GameObject radPrefab, 
                                    Vector3 bulletfrom, 
                                    Vector3 bulletTo, 
                                    Vector3 fireDir,
                                    float spreadDistance,
                                    float speed, RadiationHitGroupType r_HGT)
  {
    if (radPrefab == null)
      return null;

    //pm 비활성화된 것을 GetComponent하면 아무런값도 찾지못해서.. 로딩할때 강제로 생성했다가 씬에서 강제로 파괴함...
    radPrefab.SetActive(true);

    Radiation obj = radPrefab.GetComponent<Radiation>();
    if(obj != null)
    {
      obj.fireRayMask = this.fireRayMask;
      obj.SetBulletInfo(bulletfrom, bulletTo, fireDir, spreadDistance, speed, r_HGT);
    }
    return obj;
  }

  /// <summary>
  /// Reports whether the beam is still active, and returns false when none was spawned.
  /// </summary>
  private bool _RadiationUpdate(int index)
  {
    if (fireEvents[index].radiation == null)
    {
      return false;
    }
    FireEvent fireevent = fireEvents[index];
    Radiation tObject = fireevent.radiation;

    if (fireevent.radiationHGT == RadiationHitGroupType.FollowingTarget)
    {
      tObject.UpdateInfo(SkillTargetPosition, fireevent.bulletStartTr.position, fireevent.BulletSpeed);
    }
    return tObject.Active;
  }

  // 일종의 Sword 공격.  물리엔 걸림을 고려해봄
  private bool SpawnSlash(FireEvent fireEvent)
  {
    //총구가 없으면.. 판정..(tr) -> 타격지점에 해당하는 Effect를 생성(GameObject) -> Sword 모양자체에 히트박스를 설정하여 파티마황에서 체크하게끔 -> 최초 히트된것의 갯수만큼 임팩트 이팩트를 발생시킨다... 효율성& 반복 
    if (fireEvent.bulletPrefab == null)  //slash Muzzle Effect
      return false;

    if (fireEvent.bulletStartTr == null)
      return false;

    GameObject obj = GameObject.Instantiate(fireEvent.bulletPrefab) as GameObject;
    if (obj == null)
      return false;

    //object의 진행방향
    var targetPos = SkillTargetActor != null ? SkillTargetActor.position : SkillTargetPosition;
    var firedir = (targetPos - fireEvent.bulletStartTr.position).normalized;

    switch (fireEvent.projectileHGT)
    {
      case ProjectileHitGroupType.OnePoint :
        targetPos = SkillTargetActor != null ? SkillTargetActor.position : SkillTargetPosition;
        break;
      case ProjectileHitGroupType.SpreadSideLine :
        // Moves sideways: crossing (0,0,1) with up gives (-1,0,0), so a target at (0,0,10) with
        // spreadDistance 3 becomes (-3,0,10).
        firedir = Vector3.Cross(firedir, new Vector3(0, 1, 0)).normalized;
        targetPos += firedir * fireEvent.spreadDistance;
        break;
      case ProjectileHitGroupType.SpreadFrontLine :
        // Flattens the aim and reverses it, pulling the point back toward the shooter. A target at
        // (0,0,10) aimed along (0,0,1) with spread 3 becomes (0,0,7).
        firedir.y = 0;
        firedir = -Vector3.Normalize(firedir);
        targetPos += firedir * fireEvent.spreadDistance;
        break;
    }
    obj.transform.position = targetPos;

    //monster 랑 Cast하는함수.... 히트처리 + Impact Effect
    SlashCollisionCheck(fireEvent, targetPos);

    return true;
  }

  //fireevent fireSpreadAngle Radius로 한다....
  private void SlashCollisionCheck(FireEvent fireevent, Vector3 targetPos)
  {
    RaycastHit hit;  //방향벡터문제로... 그냥 언더에서 시작해서 위쪽으로 쏜다음 히트 포지션을 계산한다...

    Vector3 slashBegin = targetPos - new Vector3(0, 1.5f, 0);
    Vector3 slashEnd = targetPos + new Vector3(0, 10.0f, 0);


    if (Physics.CapsuleCast(slashBegin, slashEnd, fireevent.fireSpreadAngle, new Vector3(0, 1, 0), out hit, 1.0f,
      fireRayMask.value))
    {
      HitBox hitBox = hit.collider.gameObject.GetComponent<HitBox>();
      GameActor targetGameActor = null;
      EHitBox ehitBoxType = EHitBox.None;
      string linkNode = String.Empty;
      if (hitBox != null)
      {
        targetGameActor = hitBox.OwnerActor;
        ehitBoxType = hitBox.eHitBoxType;
        linkNode = hitBox.linkbonename;
        if (targetGameActor == null)
          return;

        // 내곁에서.. 즉 victim == attacker인 휴먼 객체 ..
        if (targetGameActor.tag != "InterActiveGuardObject" && ownerCharacter.IsSameTeam(targetGameActor) == false)
        {
          //just using one Damage Buffer..
          SetupDamageInfo(ref DamageBuffer, fireevent.damageInfo);
          DamageBuffer.eDamageType = EDamageType.Radiant;
          ownerCharacter.ExecuteAttackGameCharacter(targetGameActor, DamageBuffer, hit.point, hit.normal, ehitBoxType,
            hitBox, linkNode);
        }
      }
    }
  }

//개중심에서 좌우로 한번씩 휘갈기는 격투기 스킬이 있다.. 이거는 IsMeeleType1(BELT)
  private bool CircleSlash(FireEvent fireevent)
  {
    //move to skill Area and Active...hittest
    if (fireevent.skillPrefab != null)
    {
      fireevent.skillPrefab.SetActive(true); // 풀링에 문제가..

      FireCircle burnIT = fireevent.skillPrefab.GetComponent<FireCircle>();

      if (burnIT == null)
      {
        return false;
      }
      
      burnIT.InitialFireCircle(ownerCharacter, fireevent);
      return true;
    }

    return false;
  }

  // Projectile Relative Forward Adjust
  /* PVP_DEF2 2015-12-28
   * SetProjectileDir:class Trans -> position to direcotry (position <-小 & Forward <-中)
   * Point:class Position방식 -> Source from Trans
   * Front : class Forward 방식 -> Source from Trans
  */
  private Vector3 GetProjectileDirectionAndSpawnPosition(Vector3 firefrom, Vector3 forward)
  {
    switch (eTargetType)
    {
      case ESkillTargetType.TargetCoverNodeAll:
        SkillTargetPosition = GetWaypointPosition(false);
        return SkillTargetPosition - firefrom;
      case ESkillTargetType.WeaponDirection:
        SkillTargetPosition = firefrom + (forward * SkillMaxRange);
        return forward;
      case ESkillTargetType.TargetCoverNodeSpecial:
        // The first projectile of a use goes to playerWayPoint when one is set. Later projectiles,
        // or the first when there is none, take a waypoint from GetWaypointPosition(true).
        if (attackObjectSpawnedcount > 0)
        {
          SkillTargetPosition = GetWaypointPosition(true);
        }
        else if (playerWayPoint == null)
        {
          SkillTargetPosition = GetWaypointPosition(true);
        }
        else
        {
          SkillTargetPosition = playerWayPoint.position;
        }

        return SkillTargetPosition - firefrom;
      default:
        return SkillTargetPosition - firefrom;
    }
  }

  /// <summary>
  /// True when the waypoint is playerWayPoint itself or one of its direct links. False when
  /// playerWayPoint is null.
  /// </summary>
  bool IsPlayerConnectWayPoint(WayPoint wPoint)
  {
    if (playerWayPoint == null)
      return false;

    if (playerWayPoint == wPoint)
      return true;

    var links = playerWayPoint.LinkWayPoints();
    for (int i = 0; i < links.Length; i++)
    {
      if (links[i] == wPoint)
        return true;
    }
    return false;
  }

  // WayPoint.cs에 포홤, 이함수는 Skill으로 부터 호출된다 
}//end of SkillInfo
