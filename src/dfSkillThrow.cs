/*
 * A throw skill that holds a grenade in the owner's hand, lets the player aim it, then launches it
 * along an arc. InitSkill makes one inactive copy of the projectile prefab, and every use of the
 * skill reactivates that same copy. The CreateEvent animation event spawns the grenade at a hand
 * bone. For player or synced skills it also freezes the Animator and starts targeting. While
 * targeting, UpdateSkill redraws the arc each frame. On release (Fire1, or a timeout for
 * non-synced skills) it unfreezes the Animator, so the animation reaches ThrowEvent, which
 * detaches the grenade and launches it at finalTargetPosition.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class dfSkillThrow : dfSkillInfo, ILoadProjectileInterface
{
    /// <summary>
    /// Key used in InitSkill to look up the projectile info in the factory; GetProjectileIndex also
    /// reports it.
    /// </summary>
    public int ProjectileIndex;

    /// <summary>
    /// Speed used both for the aiming arc preview and for the real launch.
    /// </summary>
    public float ProjectileSpeed = 10.0f;

    [System.NonSerialized]
    public dfProjectileInfo projInfo;
    public DamageInfoStruct DamageInfo;

    [System.NonSerialized]
    public Grenade   instancedProj;
    /// <summary>
    /// The instance made in InitSkill, not the asset itself; it stays inactive until SpawnGrenade
    /// turns it on.
    /// </summary>
    private GameObject  _projectilePrefab;

    [System.Serializable]
    public class SkillEvent
    {
        public string eventName;
    }

    // 투척 조준 상태가 끝나는 시간.
    public float awaitThrowTime = 3.0f;

    public SkillEvent CreateEvent = new SkillEvent();
    public SkillEvent ThrowEvent = new SkillEvent();

	/// <summary>
	/// Bone the grenade is attached to; createBoneName_Flip is used instead when the owner's
	/// bHandFlip is set.
	/// </summary>
	public string createBoneName = string.Empty;
	public string createBoneName_Flip = string.Empty;

    /// <summary>
    /// True from CreateEvent until release; while it is true, UpdateSkill skips the base update and
    /// returns Working.
    /// </summary>
    private bool bThrowTargeting;
    /// <summary>
    /// Seconds spent aiming, accumulated from timeDelta and reset to zero at CreateEvent.
    /// </summary>
    private float throwTargetingStartTime;
    /// <summary>
    /// Target used at ThrowEvent. It is seeded in EnterSkill and refreshed on each targeting frame;
    /// it keeps the unclamped aim point, and only MaxFlyDistance limits the flight.
    /// </summary>
    private Vector3 finalTargetPosition;
    public dfSkillThrow() : base(true)
    { }

    public int[] GetProjectileIndex()
    {
        return new int[] { ProjectileIndex };
    }

	[HideInInspector]	public bool bSyncThrowSkill {get; set;}

    public override void SecureInit()
    {
        // Copies fAbsoluteDamage into its _s counterpart; nothing is done when DamageInfo is null.
        if (DamageInfo != null)
        {
            DamageInfo.fAbsoluteDamage_s = DamageInfo.fAbsoluteDamage;
        }
    }

    public override void InitSkill(GameCharacter owner)
    {
        base.InitSkill(owner);

        projInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfProjectileInfo>(ProjectileIndex);

        // A missing info entry or prefab disables the skill, so no copy is ever instantiated.
        if (projInfo == null || projInfo.ProjectilePrefab == null)
        {
            SkillEnabled = false;
        }
        else
        {
            _projectilePrefab = Instantiate(projInfo.ProjectilePrefab); // Prefab 초기화 해줘야함.
            if (_projectilePrefab == null)
            {
                SkillEnabled = false;
            }
            else
            {
                _projectilePrefab.SetActive(false);
            }
        }
    }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);

        // 투척 오브젝트 초기화.
        instancedProj = null;

        // 아이들 떨리는 거 방지.
        ownerCharacter.SetIKEnable(false);

        // 애니에 지정된 스태틱으로 보정 안함. -> 중간에 타겟이 완전 안잡혀서 하체가 따라가지 않음.
        ownerCharacter.UpperAnimBlend(false, true);
        // Enemy scanning is paused for the whole skill and resumed in ExitSkill.
        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.ScanEnemyPause);

        inputCommand = EInputCommand.None;
        // Seeded here so that a throw without a targeting phase, as for non-player owners, still
        // has a target.
        finalTargetPosition = SkillTargetPosition;
        bThrowTargeting = false;

        // 스킬을 사용해서 죽어서 사라지는 경우 OnDisable이 불린 경우 OnOwnerEvent가 불리고 있음.
        // 근데 던지는 스킬에서는 OnDisable 애니가 끝난 후에 동작되어 잘못된 OnOwnerEvent를 호출을 우회하기 위해 플래그로 건너띔.
        ownerCharacter.bCheckOwnerActiveOnThrow = false;
    }
    public override void ExitSkill()
    {
        base.ExitSkill();

        ownerCharacter.SetIKEnable(true);
        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.ScanEnemyResume);
        // Releases the axis lock set when targeting ends.
        ownerCharacter.bLockAxisInput = false;
    }

    public override ESkillUpdateResult UpdateSkill(float timeDelta)
    {
        ESkillUpdateResult result = ESkillUpdateResult.Working;
        // If spawning failed, targeting ends and the base update runs; this also keeps the
        // instancedProj uses below from seeing null.
        if (instancedProj == null) bThrowTargeting = false;  // 발사체가 없어도 타겟팅이 끝남.
        if (ownerCharacter.IsDead())
        {
            // 죽으면 타겟팅이 끝남.
            bThrowTargeting = false;

            if (bPlayerSkill || bSyncThrowSkill)
            {
                // The Animator was turned off at CreateEvent, so it is turned back on here after a
                // death during aiming.
                if(!ownerCharacter.Animator.enabled)
                {
                    // 조준 중에 죽으면 애니메이터가 꺼지니 애니메이터를 다시 켜서 사망 처리가 원활하게 하자.
                    ownerCharacter.Animator.enabled = true;
                }
            }
        }

        if (bThrowTargeting)
        {
            // Synced characters do no aiming or timing of their own; they wait for ThrowSkill to
            // supply Fire1 and the target.
            if (bSyncThrowSkill)
            {
                // 조준 중인데 키를 떼면 투척.
                if (inputCommand == EInputCommand.Fire1)
                {
                    // Release: the unfrozen Animator plays on to ThrowEvent, the arc preview is
                    // cleared, the input is consumed, and axis input stays locked until ExitSkill.
                    bSyncThrowSkill = false;
                    ownerCharacter.Animator.enabled = true; // 애니 결과 순서가 정해져있단 말이야;
                    bThrowTargeting = false;
                    instancedProj.arcSimul.ClearArcSimul();
                    inputCommand = EInputCommand.None;
                    ownerCharacter.bLockAxisInput = true;
                }
            }else{
                SkillTargetPosition = ownerCharacter.GetSkillTargetPosition(SkillMaxRange);
                // 조준 중인 오브젝트의 자세 설정.
                throwTargetingStartTime += timeDelta;
                // 이제는 조준 결과만 바뀜.., 거리에 따라 포물선 그려줌.

                // 조준한 위치까지의 거리 체크.
                float distance = Vector3.Distance(SkillTargetPosition, ownerCharacter.collisionCenter);
                instancedProj.vStartPos = ownerCharacter.collisionCenter;
                // The end point is clamped to the range. For example, with SkillMaxRange 10 and an
                // aim point 15 units away along direction d, vEndPos becomes collisionCenter +
                // d*10.
                if (distance > SkillMaxRange)
                {
                    // 스킬 범위를 넘는 타겟 지점이라면, 스킬 범위에 맞춰줌.
                    distance = SkillMaxRange;
                    Vector3 dir = SkillTargetPosition - ownerCharacter.collisionCenter;
                    dir = dir.normalized * distance;
                    instancedProj.vEndPos = ownerCharacter.collisionCenter + dir;
                }
                else // 타겟팅 범위 안이면 타겟팅 지점으로 목적지 설정..
                {
                    instancedProj.vEndPos = SkillTargetPosition;
                }
                // Recomputes the arc preview from vStartPos to vEndPos at ProjectileSpeed.
                instancedProj.SimulPreCalculate(ProjectileSpeed);

                // 오브젝트 투척 체크.
                if (throwTargetingStartTime > awaitThrowTime || inputCommand == EInputCommand.Fire1)
                {

                    ownerCharacter.Animator.enabled = true; // 애니 결과 순서가 정해져있단 말이야;
                    bThrowTargeting = false;

                    instancedProj.arcSimul.ClearArcSimul();
                    inputCommand = EInputCommand.None;
                    ownerCharacter.bLockAxisInput = true;

                    // 중간에 타겟팅을 취소하는 것을 막아 패킷 전송을 조정함.
                    if (Util.IsMultiPlay() && ownerCharacter.IsMyPlayerActor())
                    {
                        var chhm = (ownerCharacter as CharacterHuman);

                        if (chhm != null)
                        {
                            chhm._SendThrowInfo(iFactoryIndex, SkillTargetPosition);
                        }
                    }
                }
            }
            // Runs on every targeting frame, including the release frame, so ThrowEvent uses the
            // last aim.
            finalTargetPosition = SkillTargetPosition;
        }
        else
        {
            result = base.UpdateSkill(timeDelta);
        }
        return result;
    }

    public override void OnAnimEvent(string eventName)
    {
        base.OnAnimEvent(eventName);

        if (eventName == CreateEvent.eventName)
        {
            // Only player and synced owners freeze the animation to aim; others go straight on to
            // ThrowEvent.
            if (bPlayerSkill || bSyncThrowSkill) // bSyncThrowSkill : 시그널 받은 타인 캐릭터 상태는 무조건 오브젝트가 생성되도록..
            {
                ownerCharacter.Animator.enabled = false;
                bThrowTargeting = true;
                throwTargetingStartTime = 0.0f;
            }

            // 오브젝트 활성.
            SpawnGrenade();
            // When no grenade was spawned, the animation is unfrozen again, and the next
            // UpdateSkill ends targeting.
            if (instancedProj == null && (bPlayerSkill || bSyncThrowSkill))
            {
                ownerCharacter.Animator.enabled = true;
            }

            // 사라지는 여부를 체크.
            ownerCharacter.bCheckOwnerActiveOnThrow = true;

            // 투척 오브젝트 참조.
            ownerCharacter.grenadeObj = instancedProj;
        }
        else 
			if (eventName == ThrowEvent.eventName)
        {
            // 오브젝트가 있다면 투척.
            if (instancedProj != null)
            {
                // 투척.
                instancedProj.transform.parent = null;
                // The collider is turned back on once the grenade is detached. Every enabled
                // collider on the owner is then set to ignore it, so the grenade does not hit its
                // thrower.
                instancedProj.gameObject.GetComponent<Collider>().enabled = true;

                // 전체 충돌 무시.
                Collider[] collideArray = ownerCharacter.gameObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < collideArray.Length; ++i)
                {
                    if (instancedProj.gameObject.GetComponent<Collider>().enabled && collideArray[i].enabled)
                    {
                        Physics.IgnoreCollision(instancedProj.gameObject.GetComponent<Collider>(), collideArray[i]);
                    }
                }
                // Flight length is capped at the skill range.
                instancedProj.MaxFlyDistance = SkillMaxRange;

                instancedProj.SetBaseStatus(ownerCharacter.Status);
                // Launches from the grenade's current position toward finalTargetPosition, with no
                // direction or spread given.
                instancedProj.SetInfomation(instancedProj.position, finalTargetPosition, null, 0.0f, ProjectileSpeed, null);

                if (!bPlayerSkill)
                {
					// Non-player owners report the throw through a custom animation event.
					ownerCharacter.OnCustomAnimEvent("ThrowGrenade");
				}
                // 투척을 했으니 사라지는 여부를 다시 봐야할 필요는 없겠죠^^
                ownerCharacter.bCheckOwnerActiveOnThrow = false;
            }
        }
    }

    /// <summary>
    /// 투척 오브젝트 생성 메서드
    /// </summary>
    private void SpawnGrenade()
    {
        Transform generateBone;

        if (ownerCharacter.bHandFlip)
        {
            generateBone = ownerCharacter.GetBoneTransform(createBoneName_Flip);
        }
        else
        {
            generateBone = ownerCharacter.GetBoneTransform(createBoneName);
        }

        // With no bone, nothing is spawned and instancedProj stays null, as EnterSkill left it.
        if (generateBone == null)
        {
            return ;
        }
        
        if(_projectilePrefab != null)
        {
            // The same copy is reactivated on every use; no new object is made.
            _projectilePrefab.SetActive(true);
            instancedProj = _projectilePrefab.GetComponent<Grenade>();
        }

        if (instancedProj != null)
        {
            instancedProj.Initialize(false);

            // bLaunchNow is false, so only the owner, status and damage are set here; the launch
            // waits for ThrowEvent.
            _SkillHelperSpawnProjectile(ownerCharacter, generateBone.position, SkillTargetPosition, ownerCharacter.forward, generateBone, 0.0f, ProjectileSpeed, DamageInfo, false, instancedProj);

            // The collider stays off while the grenade is held; ThrowEvent turns it back on.
            instancedProj.ColliderObj.enabled = false;

            if(generateBone.gameObject.GetComponent<Collider>() != null)
            {
                Physics.IgnoreCollision(instancedProj.ColliderObj.GetComponent<Collider>(), generateBone.gameObject.GetComponent<Collider>());
            }
            
            // Attaches the grenade to the bone, facing the owner's forward direction.
            instancedProj.SetPosition(generateBone, generateBone.position, Quaternion.LookRotation(ownerCharacter.forward));
            instancedProj.SetTeam(ownerCharacter.teamInfo);
        }
    }

    /// <summary>
    /// Sets the owner, status and damage on projActor, and sets the trajectory too when bLaunchNow
    /// is true. It returns projActor, which is null when null was passed in.
    /// </summary>
    private Grenade    _SkillHelperSpawnProjectile(GameActor owner, Vector3 start, Vector3 end, Vector3 dir, Transform parentTansform, float spareadangle, float projectilespeed, DamageInfoStruct damage, bool bLaunchNow, Grenade projActor)
    {
        if (projActor != null)
        {
            projActor.OwnerActor = owner;
            projActor.SetBaseStatus(owner.Status);
            
            // DamageBuffer is filled from damage and then handed to the grenade's CopyFrom.
            SetupDamageInfo(ref DamageBuffer, damage);
            projActor.currentDamageInfo.CopyFrom(DamageBuffer);

            if (bLaunchNow)
            {
                projActor.SetInfomation(start, end, dir, spareadangle, projectilespeed, null);
            }
        }
        return projActor;
    }
    
	/// <summary>
	/// Forces the release for a character that is aiming and returns false otherwise. It sets Fire1
	/// and the target so the next UpdateSkill throws, and turns the owner to face the target.
	/// </summary>
	public bool ThrowSkill(Vector3 targetPos)
	{
		if( !bThrowTargeting )
		{
			return false;
		}

		inputCommand = EInputCommand.Fire1;
		SkillTargetPosition = targetPos;
		// Flattens to the horizontal plane: an owner at the origin aiming at (3,5,4) gives
		// (3,0,4), which normalizes to (0.6,0,0.8).
		Vector3 newAxis = SkillTargetPosition - ownerCharacter.transform.position;		newAxis.y = 0.0f;		newAxis.Normalize();
		ownerCharacter.RotateTo(newAxis, Vector3.up, true);	
		return true;
	}
}
