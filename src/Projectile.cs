/*
 * Drives a projectile through an EProjectileStep state machine. A SetInfomation overload picks a
 * direction, spread target or MoveByMakePath route per EProjectileType and sets Fire; ActorTick
 * then runs FireStep once and MoveStep each tick until a raycast hit, path arrival, spent time or
 * distance, or zero health calls ProjectileDamage and sets Explosion. The following tick plays
 * effects and camera shake, may start dot and poison coroutines, and schedules _Deactive, which
 * resets through ClearProjectile and despawns or hides the object. AwakeActor must run first: it
 * caches the transform, layer masks, original tuning values and effect instances.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Utility;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.User;
using Assets.Scripts.Effects;

public class Projectile : WeaponBase
{
	#region Definition of Variable
	/// <summary>
	/// World units per second. SetInfomation overwrites it with its speed argument, and
	/// ClearProjectile restores the value captured in AwakeActor.
	/// </summary>
	public float fSpeed = 10;			// 속도.
	/// <summary>
	/// Multiplies the flight time for Canon and ScrewTypeCanon: time = distance / fSpeed * this
	/// value. For example, 20 units at speed 10 with 1.5 gives 3 s. CalculateForce's vertical
	/// launch speed grows with that time, so a larger value gives a higher arc.
	/// </summary>
	public float curveValueForCanonType = 1; //조준형이 아닌 곡사형을 위한 cure값
	/// <summary>
	/// Radius of the OverlapSphere in ProjectileDamage and AbsoluteDamage, and the distance that
	/// splash falloff is normalised by.
	/// </summary>
	public float fRange = 3;             // 충돌 후 폭발 데미지 계산을 위한 거리.
	/// <summary>
	/// Only UnLockType_Move, ScrewType_Move and LockType_Move count this down. _CheckCondition
	/// explodes once it is strictly below zero.
	/// </summary>
	public float fLimitTime = 10;			// 제한 시간.
	/// <summary>
	/// Counted down by the distance moved in the same three move methods as fLimitTime. Path-driven
	/// types end on arrival instead.
	/// </summary>
	public float fLimitDistance = 100;	// 제한 거리.
	public EProjectileType eProjectileType;	// 발사체 타입. 
	/// <summary>
	/// ActorTick dispatches on this step. Only ChangeProjStep and ClearProjectile change it.
	/// </summary>
	protected EProjectileStep eProjectileStep = EProjectileStep.Init;	//현재 발사체의 스탭.

	/// <summary>
	/// Read only by the Canon branch of SetInfomationSkillRange, which then spins the projectile
	/// with MoveRotateByself instead of StartMove.
	/// </summary>
	public bool freeRotateItself;

	public enum EProjectileCollisionType
	{
		Explode = 0,
		Bouncing = 1,
		Timer = 2,
	}
	/// <summary>
	/// LineCollision handles Explode and Bouncing. Timer has no branch there, so a hit does nothing
	/// for it.
	/// </summary>
	public EProjectileCollisionType eCollisionType = EProjectileCollisionType.Explode;
	 

	protected Transform _cachedTransform = null;

	/// <summary>
	/// Kept as one instance for the projectile's lifetime. SetDamageInfo and the currentDamageInfo
	/// setter copy into it with CopyFrom instead of replacing it.
	/// </summary>
	private DamageInfoStruct dmgInfo = new DamageInfoStruct();
	/// <summary>
	/// Unit travel direction for straight and screw movement. It is zeroed by ClearProjectile and
	/// reassigned by every SetInfomation overload.
	/// </summary>
	private Vector3 vDirection = Vector3.zero;	//전진방향.
	public float fGravityTime = 0.1f;           // 중력값을 조정하기 위한 변수.

	/// <summary>
	/// Start of the per-tick hit ray. It is set to startPos at launch and to the current position
	/// at the end of each MoveStep.
	/// </summary>
	private Vector3 prevPosition;

	[HideInInspector] public Rigidbody rbProj;   // 발사체 자체의 rigidbody.
	/// <summary>
	/// Homing target for LockType_Move. While it is null, the projectile steers toward
	/// lockTargetPosition.
	/// </summary>
	private GameActor acTarget;
	/// <summary>
	/// Assigned only in the default branch of the SetInfomation overloads, and it takes the target
	/// without any spread.
	/// </summary>
	[HideInInspector] public Vector3 lockTargetPosition = Vector3.zero;   // 목표 위치. 이 위치로 날아 간다.
	public MissileTypeUse useMissileType;
	
	public ArcSimul arcSimul = null; //아래로 떨어지는 포물선 궤적 시뮬레이션은 이함수를 통해 동작한다. 
	/// <summary>
	/// Given to every MoveByMakePath component created at launch as its moveStartCurve.
	/// </summary>
	public AnimationCurve startAccelationCurve = null;

	//흔들림
	public ShakeInformation shakeInformation;

	//데미지
	public bool splashDamageEnable = false;
    public float addExplosionForce = 1.0f;
	/// <summary>
	/// Damage multiplier applied when ground geometry blocks the line from the explosion to the
	/// victim. For example, 0.5 halves the damage.
	/// </summary>
	public float coverDamagePercent = 1.0f;
	/// <summary>
	/// Evaluated at distance / fRange, from 0 at the centre to 1 at the edge, to scale splash
	/// damage.
	/// </summary>
	public AnimationCurve splashDamageCurve;

	/// <summary>
	/// Layer indices resolved once in AwakeActor and compared against collider layers during hit
	/// and splash checks.
	/// </summary>
	private int characterHitBoxlayer;
	private int characterlayer;
	/// <summary>
	/// Public because GrenadeCheckByLayer compares against it.
	/// </summary>
	[HideInInspector] public int floorlayer;
	private int projectilelayer;
	private int levelobjectlayer;
	/// <summary>
	/// Bit mask of the CharacterHitBox and Character layers, used by both OverlapSphere splash
	/// queries.
	/// </summary>
	private int splashLayermask;
	protected int _floorLayerMask;

	/// <summary>
	/// Set by ExplosionStep and cleared by ClearProjectile, so it reports whether the current
	/// launch has already exploded.
	/// </summary>
	[NonSerialized] [HideInInspector] public bool bExploded;

	/// <summary>
	/// Optional parent for the trail effect. When it is null, AttachTracer parents the trail to the
	/// projectile itself.
	/// </summary>
	public Transform trTrailPoint;

	/// <summary>
	/// Each bundle and prefab pair is loaded once in _LoadEffects. An empty prefab name skips that
	/// effect.
	/// </summary>
	public string explosionEffectBundleName;
	public string explosionEffectPrefabName;
	public string trailEffectBundleName;
	public string trailEffectPrefabName;
	public string destroyEffectBundleName;
	public string destroyEffectPrefabName;
	public string warningEffectBundleName;
	public string warningEffectPrefabName;
	public string areaEffectBundleName;
	public string areaEffectPrefabName;
	public string gasEffectBundleName;
	public string gasEffectPrefabName;

	/// <summary>
	/// Effect instances created once per projectile and reused on every launch. ClearProjectile
	/// only deactivates them.
	/// </summary>
	protected GameObject _destroyEffect;
	protected GameObject _objExplosionEffect;
	protected GameObject _objTrailEffect;
	protected GameObject _objWarningEffect;
	protected GameObject _objAreaEffect;
	protected GameObject _objGasEffect;

	/// <summary>
	/// Snapshot of the tuning values, taken in AwakeActor before any launch changes them, so
	/// ClearProjectile can restore them on reuse.
	/// </summary>
	private float _originalSpeed;
	private float _originalRange;
	private float _originalLimitTime;
	private float _originalLimitDistance;

	/// <summary>
	/// Set by Initialize. _Deactive uses them to choose between a pool despawn under this key and a
	/// plain SetActive(false).
	/// </summary>
	private string _despawnKey;
	private bool _isPooling;

	[HideInInspector] public bool hasWeapon;
	/// <summary>
	/// When set, ProjectileDamage skips human characters whose current waypoint is a safe zone.
	/// </summary>
	[HideInInspector] public bool bSafeZoneCheck;
	/// <summary>
	/// Hit-ray mask of the CharacterHitBox, LevelObject and Floor layers. The Character layer is
	/// left out, so rays hit hitboxes rather than character colliders.
	/// </summary>
	[HideInInspector] public int moveCheckLayerMask;

	public DotDamageInfo dotDamageInfo;
	public ScrewTypeInfo screwTypeInfo;
	public DeBuffSpecial debuff;

	/// <summary>
	/// Its parity picks the spiral direction of ScrewType and ScrewTypeFree launches, so
	/// consecutive shots spin opposite ways.
	/// </summary>
	[HideInInspector] public int attackObjectSpawnedcount;
	/// <summary>
	/// Lets UnLockType_Move face the projectile along its travel direction only on the first moving
	/// tick after each Fire.
	/// </summary>
	private bool bOnceCalForward;
	/// <summary>
	/// Centre of the last ProjectileDamage or AbsoluteDamage call.
	/// SplashDamageAndCoverDamageCalcurate measures falloff and cover from it.
	/// </summary>
	private Vector3 explosionPoint;

	public enum EProjectileStep
	{
		Init,
		Fire,           //발사.
		Moving,         
		Explosion,      //폭발.
		None            //폭발 후 대기.
	}
	#endregion

	#region AwakeActor, Initialize
	public override void AwakeActor()
	{
		// Base setup runs first, and the rest of this method depends on _cachedTransform, which is
		// assigned next.
		base.AwakeActor();

		_cachedTransform = transform;

		if (GetComponent<Rigidbody>() != null )
			rbProj = GetComponent<Rigidbody>();

		// These types are moved by writing the transform each tick, so their rigidbody is frozen
		// and gravity is turned off.
		if (eProjectileType == EProjectileType.UnLockType
			|| eProjectileType == EProjectileType.Bot_Missile
			|| eProjectileType == EProjectileType.LockType
			|| eProjectileType == EProjectileType.Canon
			|| eProjectileType == EProjectileType.ScrewType
			|| eProjectileType == EProjectileType.ScrewTypeFree
			|| eProjectileType == EProjectileType.ScrewTypeCanon
			)
		{
			if (rbProj != null)
			{
				rbProj.constraints = RigidbodyConstraints.FreezeAll;

				rbProj.useGravity = false;
			}
		}
		else if (eProjectileType == EProjectileType.Grenade)
		{
			// A Grenade only loses gravity here. Its constraints are left as authored.
			if (rbProj != null)
				rbProj.useGravity = false;
		}

		characterHitBoxlayer = LayerMask.NameToLayer("CharacterHitBox");
		characterlayer = LayerMask.NameToLayer("Character");
		projectilelayer = LayerMask.NameToLayer("Projectile");
		floorlayer = LayerMask.NameToLayer("Floor");
		levelobjectlayer = LayerMask.NameToLayer("LevelObject");

		_floorLayerMask = LayerMask.GetMask("Floor");

		// Builds the mask bit by bit, so only colliders on these two layers can enter the splash
		// OverlapSphere.
		splashLayermask = (1 << (int)characterHitBoxlayer) | (1 << (int)characterlayer);

		moveCheckLayerMask = (1 << (int)characterHitBoxlayer) | (1 << levelobjectlayer) | (1 << floorlayer);

		// Captured before any SetInfomation call changes them, so these are the inspector values.
		_originalSpeed = fSpeed;
		_originalRange = fRange;
		_originalLimitTime = fLimitTime;
		_originalLimitDistance = fLimitDistance;

		// Called last because every effect is parented to _cachedTransform and placed at it.
		_LoadEffects();
	}

	private void _LoadEffects()
	{
		// Loads each configured effect from ResourceManager, instantiates one copy as a hidden
		// child of the projectile, and keeps it for reuse. The gas effect is registered as a pool
		// instead of being instantiated.
		GameObject obj;
		
		if (explosionEffectPrefabName.Length > 0)
		{
			obj = Core.Presenter.Get<ResourceManager>()
				.Get(explosionEffectBundleName, explosionEffectPrefabName,
					ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
			if (obj != null)
			{
				// The source is deactivated before Instantiate, so the copy is created inactive as
				// well. The trail branch skips this step and hides its copy only after it is made.
				obj.SetActive(false);
				_objExplosionEffect = Instantiate<GameObject>(obj);
				_objExplosionEffect.transform.parent = _cachedTransform;
				_objExplosionEffect.transform.rotation = _cachedTransform.rotation;
				_objExplosionEffect.transform.position = _cachedTransform.position;
				
				_objExplosionEffect.SetActive(false);
			}
		}

		if (trailEffectPrefabName.Length > 0)
		{
			obj = Core.Presenter.Get<ResourceManager>()
				.Get(trailEffectBundleName, trailEffectPrefabName,
					ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
			if (obj != null)
			{
				_objTrailEffect = Instantiate<GameObject>(obj);
				_objTrailEffect.transform.parent = _cachedTransform;
				_objTrailEffect.transform.rotation = _cachedTransform.rotation;
				_objTrailEffect.transform.position = _cachedTransform.position;

				_objTrailEffect.SetActive(false);
			}
		}

		if (destroyEffectPrefabName.Length > 0)
		{
			obj = Core.Presenter.Get<ResourceManager>().Get(destroyEffectBundleName, destroyEffectPrefabName, ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
			if (obj != null)
			{
				obj.SetActive(false);
				_destroyEffect = GameObject.Instantiate<GameObject>(obj);
				_destroyEffect.transform.parent = _cachedTransform;
				_destroyEffect.transform.rotation = _cachedTransform.rotation;
				_destroyEffect.transform.position = _cachedTransform.position;
				_destroyEffect.SetActive(false);
			}
		}

		if (warningEffectPrefabName.Length > 0)
		{
			obj = Core.Presenter.Get<ResourceManager>()
				.Get(warningEffectBundleName, warningEffectPrefabName,
					ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
			if (obj != null)
			{
				obj.SetActive(false);
				_objWarningEffect = Instantiate<GameObject>(obj);
				_objWarningEffect.transform.parent = _cachedTransform;
				_objWarningEffect.transform.rotation = _cachedTransform.rotation;
				_objWarningEffect.transform.position = _cachedTransform.position;

				_objWarningEffect.SetActive(false);
			}
		}

		if (areaEffectPrefabName.Length > 0)
		{
			obj = Core.Presenter.Get<ResourceManager>()
				.Get(areaEffectBundleName, areaEffectPrefabName,
					ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
			if (obj != null)
			{
				obj.SetActive(false);
				_objAreaEffect = Instantiate<GameObject>(obj);
				_objAreaEffect.transform.parent = _cachedTransform;
				_objAreaEffect.transform.rotation = _cachedTransform.rotation;
				_objAreaEffect.transform.position = _cachedTransform.position;

				// ExcuteDotDamage uses dotDamageRange / 2 as the damage radius, so this scale
				// equals the full width of that area.
				if (dotDamageInfo.bDotDamage)
				{
					_objAreaEffect.transform.localScale = Vector3.one * dotDamageInfo.dotDamageRange;
				}
				else
				{
					_objAreaEffect.transform.localScale = Vector3.one;
				}

				_objAreaEffect.SetActive(false);
			}
		}

		if (gasEffectPrefabName.Length > 0)
		{
			// The gas prefab is not instantiated here. It is registered with ResourceManager as a
			// pool keyed by its name.
			_objGasEffect = Core.Presenter.Get<ResourceManager>()
				.Get(gasEffectBundleName, gasEffectPrefabName,
					ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
			if (_objGasEffect != null)
			{
				Core.Presenter.Get<ResourceManager>().RegistGameObjectPool(_objGasEffect.name, _objGasEffect);
			}
		}
	}

	public virtual void Initialize(bool pooling, string key)
	{
		// If this is never called, _isPooling stays false and _Deactive only deactivates the
		// object.
		_despawnKey = key;
		_isPooling = pooling;
	}
	#endregion

	#region SetPosition
	public virtual void SetPosition(Transform parent, Vector3 position, Quaternion rotation)
	{
		// Reparents first, so the world position and rotation that follow are kept under the new
		// parent.
		_cachedTransform.parent = parent;
		_cachedTransform.position = position;
		_cachedTransform.rotation = rotation;
	}

	public virtual void ClearProjectile()
	{
		// Puts the projectile back in its post-AwakeActor state so a pooled instance can be
		// launched again. _Deactive calls it before despawning.
		if(_objExplosionEffect)
			_objExplosionEffect.SetActive(false);
		if(_objTrailEffect)
			_objTrailEffect.SetActive(false);
		if(_destroyEffect)
			_destroyEffect.SetActive(false);
		if (_objWarningEffect)
			_objWarningEffect.SetActive(false);
		if(_objAreaEffect)
			_objAreaEffect.SetActive(false);

		// Init makes ActorTick do nothing until the next SetInfomation sets Fire.
		eProjectileStep = EProjectileStep.Init;
		_cachedTransform.position = Vector3.zero;
		_cachedTransform.rotation = Quaternion.identity;
		fSpeed = _originalSpeed;
		fRange = _originalRange;
		fLimitTime = _originalLimitTime;
		fLimitDistance = _originalLimitDistance;
		bExploded = false;
		vDirection = Vector3.zero;
		
		if (arcSimul != null)
		{
			arcSimul.ClearArcSimul();
		}

		// Every path-driven launch adds a new MoveByMakePath, so the previous one is destroyed
		// here to keep the components from piling up.
		if (useMissileType.pathTween != null)
		{
			Destroy(useMissileType.pathTween);
		}
	}
	#endregion

	#region ActorTick, ChangeProjStep
	protected override void ActorTick(float timeDelta, float timeCurrent)
	{
		// Init and None have no case, so the projectile sits idle in those steps.
		switch (eProjectileStep)
		{
			case EProjectileStep.Fire:
				FireStep();
				break;

			case EProjectileStep.Moving:
				MoveStep();
				break;

			case EProjectileStep.Explosion:
				// ExplosionStep switches to None, so this case runs only on the single tick after
				// an explosion is triggered.
				ExplosionStep();
				// Wait before cleanup. It is 2 s, plus dotDamageTime for dot damage, plus
				// posionDuration for poison; for example, 2 + 3 + 4 = 9 s.
				float removeTime = 2.0f;
				if (dotDamageInfo.bDotDamage)
				{
					removeTime += dotDamageInfo.dotDamageTime;
					if (dotDamageInfo.bPoison)
					{
						// Clears characters left over from an earlier launch before new poison
						// ticks begin.
						poisonAttackedList.Clear();
						removeTime += dotDamageInfo.posionDuration;
					}

					DotDamageOccur();
				}
				// Cleanup is deferred by removeTime, so effects and damage coroutines can finish
				// first.
				StartCoroutine(this._Deactive(this, removeTime));
				break;
		}
	}

	public void ChangeProjStep(EProjectileStep newStep)
	{
		// The sound below plays even when the step does not change.
		if (eProjectileStep != newStep)
		{
			eProjectileStep = newStep;
		}

		switch (newStep)
		{
			case EProjectileStep.Fire:
				PlaySoundSF("start");
				break;
			case EProjectileStep.Moving:
				PlaySoundSF("launch");
				break;
			case EProjectileStep.Explosion:
				PlaySoundSF("explode");
				break;
		}
	}
	#endregion

	#region FireStep
	private void FireStep()
	{
		// Runs for only one tick, because each Fire handler switches the step to Moving.
		switch (eProjectileType)
		{
			case EProjectileType.UnLockType:	//일반 총기 탄도. //일반 폭탄 드랍 탄도
			case EProjectileType.Bot_Missile:
			case EProjectileType.Canon:
			case EProjectileType.ScrewType:
			case EProjectileType.ScrewTypeFree:
			case EProjectileType.ScrewTypeCanon:
				UnLockType_Fire();
				break;
			case EProjectileType.LockType:		//루나, 룬, 지크 타겟력을 가진 탄도
				LockTypeAll_Fire(Time.deltaTime);
				break;
			case EProjectileType.Grenade:
				GrenadeType_Fire();
				break;
			default:
				// Bomb is absent here, but its launch jumps straight to Explosion and never
				// reaches Fire.
				Debug.LogWarning(" Projectile.cs - ProjectileType is None ");
				break;
		}
	}
	#endregion

	#region MoveStep
	private void MoveStep()
	{
		// Set when a path-driven projectile arrives. Arrival explodes in place instead of running
		// the hit ray.
		bool bExplosionPosition = false;
		switch (eProjectileType)
		{
			case EProjectileType.UnLockType: //일반 총기 탄도.
				UnLockType_Move(Time.deltaTime);
				break;
			case EProjectileType.LockType:
				LockType_Move(Time.deltaTime);
				break;
			case EProjectileType.Bot_Missile: //봇 미사일
			case EProjectileType.Canon:
				// Bot_Missile and Canon are moved by their MoveByMakePath component, so this step
				// only watches for arrival.
				if (useMissileType.pathTween.bArrive)
				{
					bExplosionPosition = true;
					if (arcSimul)
					{
						arcSimul.arcLine.enabled = false;
					}
				}
				break;
			case EProjectileType.Grenade:
				// Nothing moves a Grenade in this method.
				break;
			case EProjectileType.ScrewType:
				ScrewType_Move(Time.deltaTime);
				break;
			case EProjectileType.ScrewTypeFree:
			case EProjectileType.ScrewTypeCanon:
				ScrewTypeFreeMove(Time.deltaTime);
				if (useMissileType.pathTween.bArrive)
				{
					bExplosionPosition = true;
				}
				break;
			default:
				Debug.LogWarning(" Projectile.cs - ProjectileType is None ");
				break;
		}
		// Arrival damage is centred on the current position, with no direct-hit actor and an
		// upward normal.
		if (bExplosionPosition)
		{
			ProjectileDamage(_cachedTransform.position, Vector3.up, null, false);
			ChangeProjStep(EProjectileStep.Explosion);
		}
		else
		{
			// Sweeps the segment travelled since the last tick, so a fast projectile cannot pass
			// through a thin collider between two ticks.
			LineCollision(prevPosition, _cachedTransform.position);
		}

		// Runs after the hit test so the spent limits can end flight even when nothing was hit.
		_CheckCondition();

		if (arcSimul != null)
		{
			arcSimul.CheckArcSimul(_cachedTransform.position);
		}
		// Saved last, so the next tick's ray starts where this tick ended.
		prevPosition = _cachedTransform.position;
	}

	protected void LineCollision(Vector3 origin, Vector3 dest)
	{
		RaycastHit raycastHit;

		Vector3 ray_direction = dest - origin;

		// The ray covers exactly the distance moved, and only against moveCheckLayerMask.
		if (Physics.Raycast(origin, ray_direction.normalized, out raycastHit, ray_direction.magnitude, moveCheckLayerMask))
		{
			switch (eCollisionType)
			{
				case EProjectileCollisionType.Explode:
					GameActor actor = null;
					// OnCollideExplode rejects the owner, teammates and hits during Fire or
					// Explosion. In those cases the projectile keeps flying.
					if (OnCollideExplode(raycastHit.collider.gameObject, ref actor))
					{
						_StartExplosion(raycastHit.point, raycastHit.normal, actor);
						// Snaps to the contact point, so the child explosion effect appears where
						// the hit happened.
						_cachedTransform.position = raycastHit.point;

						// The flame bullet applies only when the local player's human character is
						// the top attacker. The flag is consumed by any exploding hit, but ground
						// hits are the only ones that start the flame area.
						CharacterHuman hero = Core.Singleton.Get<GameRegistry>().MyCharacter as CharacterHuman;
						if (hero != null && GetTopAttacker() == hero && hero.gunSkillManager != null && hero.gunSkillManager.bFlameBullet)
						{
							if (raycastHit.collider.gameObject.layer == GameRayCheckLayer.GroundLayer)
							{
								FlameBulletDamage(raycastHit.point);
								DestroyEffect();
							}
							hero.gunSkillManager.bFlameBullet = false;
						}
					}
					break;

				case EProjectileCollisionType.Bouncing:
					// Bouncing only scales the rigidbody velocity and disables the arc line. The
					// step stays Moving.
					_CollisionBounce(raycastHit.collider);
					break;
			}

		}
	}
	#endregion

	#region ExplosionStep
	protected void ExplosionStep()
	{
		// Runs on the tick after Explosion was set, and changes the step to None before ActorTick
		// schedules cleanup.
		bExploded = true;
		_ExplosionEffect();
		_DetachTracer();
		_DetachWarningEffect();
		ChangeProjStep(EProjectileStep.None);

		Player player = Core.Singleton.Get<GameRegistry>().MyPlayer;
		GameCharacter character = player.GameCharacter;
		if (character != null)
		{
			// The camera shakes only for the local player's character, and only within shakeRange
			// of the blast.
			float distance = Vector3.Distance(character.position, transform.position);
			if (distance <= shakeInformation.shakeRange)
			{
				float force = GetShakeValue(character.position);
				if (force > 0 && GameEngine.instance)
				{
					GameInfo game = GameEngine.instance.currentGameinfo;
					if (game && game.currentGameCamera)
					{
						game.currentGameCamera.StartShakeCamera(force, shakeInformation.shakeTime);
					}
				}
			}
		}

		//폭발 후에는 아크라인 다시 비활성화.
		if (arcSimul != null)
		{
			arcSimul.ClearArcSimul();
		}
	}

	void _ExplosionEffect()
	{
		if (_objExplosionEffect != null)
		{
			// The explosion effect is a child that inherits this rotation, so a Grenade's rotation
			// is reset first.
			if (eProjectileType == EProjectileType.Grenade)
			{
				base.gameObject.transform.localRotation = Quaternion.identity;
			}
			_objExplosionEffect.SetActive(true);
			ObjectSound objectSound = _objExplosionEffect.GetComponent<ObjectSound>();
			if (null != objectSound)
			{
				objectSound._Play();
			}
		}
	}
	#endregion

	#region CheckCondition
	private void _CheckCondition()
	{
		// The test is strictly below zero, so a limit of exactly 0 does not explode on that tick.
		if (fLimitTime < 0 || fLimitDistance < 0)
		{
			ProjectileDamage(_cachedTransform.position, Vector3.up, null, false); // 발사체 터진 곳에서 데미지 계산. 
			ChangeProjStep(EProjectileStep.Explosion);
		}
	}
	#endregion

	#region EventFromActor
	public override void OnActorEvent(ActorEvent eventfromactor)
	{
		base.OnActorEvent(eventfromactor);
		if(eventfromactor == null)
			return;
		EActorEvent type = eventfromactor.eEventID;
		switch( type )
		{
		case EActorEvent.HealthChanged:
			// A projectile with health can be destroyed in flight, and it then explodes where it
			// is.
			if(fHealth_s <= 0)
			{
				ProjectileDamage(_cachedTransform.position, Vector3.up, null, false);
				ChangeProjStep(EProjectileStep.Explosion);
			}
			break;
		}
	}
	#endregion

	#region Projectile Type Fire
	private void UnLockType_Fire() //일반 총기 타입 공격의 Fire 단계.
	{
		// The tracer is attached before the step becomes Moving, so the trail shows from the first
		// moving tick.
		AttachTracer();
		ChangeProjStep(EProjectileStep.Moving);

		switch (eProjectileType)
		{
			case EProjectileType.ScrewType:
			case EProjectileType.ScrewTypeFree:
			case EProjectileType.ScrewTypeCanon:
				// Captures the launch point and the transform's right and up axes. The spiral is
				// drawn in that plane around a centre that advances each tick.
				screwTypeInfo.screwTypeMovePosition = _cachedTransform.position;
				screwTypeInfo.screwRight = _cachedTransform.right;
				screwTypeInfo.screwUp = _cachedTransform.up;

				screwTypeInfo.screwCircleSpeed = screwTypeInfo.screwTypeCircleSpeed;
				screwTypeInfo.screwCircleSize = screwTypeInfo.screwTypeCircleSize;
				screwTypeInfo.screwCircleGrowSpeed = screwTypeInfo.screwTypeCircleGrowSpeed;
				// A screwDirection of -1 mirrors the right-axis term in the spiral, which reverses
				// the spin.
				screwTypeInfo.screwDirection = 1;
				if (eProjectileType == EProjectileType.ScrewTypeCanon)
				{
					// Random.Range(0, 10) returns 0 to 9, and five of those ten are even, so a
					// ScrewTypeCanon reverses half the time.
					if (UnityEngine.Random.Range(0, 10) % 2 == 0)
						screwTypeInfo.screwDirection = -1;
				}
				else
				{
					if (attackObjectSpawnedcount % 2 == 1)
						screwTypeInfo.screwDirection = -1;
				}
				break;
		}

		// Reset so the first UnLockType_Move of this launch turns the projectile to face its
		// travel.
		bOnceCalForward = false;
	}

	private void LockTypeAll_Fire(float deltaTime)	//일반 총기 타입 공격의 Fire 단계.
	{
		ChangeProjStep(EProjectileStep.Moving);
		AttachTracer();
	}

	private void GrenadeType_Fire()
	{
		// No tracer is attached for a Grenade.
		ChangeProjStep(EProjectileStep.Moving);
	}
	#endregion

	#region Projectile Move
	private void UnLockType_Move(float deltaTime)
	{
		// For example, at speed 10 with a 0.02 s tick the projectile moves 0.2 units. With the
		// default limits of 100 units and 10 s, both run out after 500 ticks.
		float deltaPos = fSpeed * deltaTime;

		Vector3 pos = _cachedTransform.position;
		_cachedTransform.position += vDirection * deltaPos;

		fLimitTime -= deltaTime;
		fLimitDistance -= deltaPos;

		if (eProjectileType != EProjectileType.ScrewType && bOnceCalForward == false)
		{
			// The first displacement lies along vDirection, so this aligns the model and child
			// effects with its flight once.
			Vector3 dir = _cachedTransform.position - pos;
			_cachedTransform.forward = dir.normalized;
			bOnceCalForward = true;
		}
	}

	private void ScrewType_Move(float deltaTime)
	{
		float deltaPos = fSpeed * deltaTime;

		// Only the spiral centre advances in a straight line. The visible position is set from it
		// at the end.
		screwTypeInfo.screwTypeMovePosition += vDirection * deltaPos;
		fLimitTime -= deltaTime;
		fLimitDistance -= deltaPos;

		// The radius grows by a fixed amount per call, not scaled by deltaTime, until it reaches
		// screwTypeCircleSizeMax.
		screwTypeInfo.screwCircleSize += screwTypeInfo.screwCircleGrowSpeed;
		if (screwTypeInfo.screwCircleSize > screwTypeInfo.screwTypeCircleSizeMax)
			screwTypeInfo.screwCircleSize = screwTypeInfo.screwTypeCircleSizeMax;

		// make the circle point
		Vector3 circleOrigin = screwTypeInfo.screwTypeMovePosition;
		// Offset = right * sin(t) * size * direction + up * cos(t) * size, with t = Time.time *
		// speed. At t = 0 the projectile sits size units along up from the centre.
		circleOrigin += screwTypeInfo.screwRight * Mathf.Sin(Time.time * screwTypeInfo.screwCircleSpeed) * screwTypeInfo.screwCircleSize * screwTypeInfo.screwDirection + screwTypeInfo.screwUp * Mathf.Cos(Time.time * screwTypeInfo.screwCircleSpeed) * screwTypeInfo.screwCircleSize;

		_cachedTransform.position = circleOrigin;
	}

	private void ScrewTypeFreeMove(float deltaTime)
	{
		// Unlike ScrewType, the limits are not counted down here. The route ends when the path
		// reports arrival.
		screwTypeInfo.screwCircleSize += screwTypeInfo.screwCircleGrowSpeed;
		if (screwTypeInfo.screwCircleSize > screwTypeInfo.screwTypeCircleSizeMax)
			screwTypeInfo.screwCircleSize = screwTypeInfo.screwTypeCircleSizeMax;

		//나선형 동작
		Vector3 circleOrigin = useMissileType.pathTween.screwTypeMovePosition;
		// Same circle formula as ScrewType_Move, but the centre is the point MoveByMakePath
		// advances along its path.
		circleOrigin += screwTypeInfo.screwRight * Mathf.Sin(Time.time * screwTypeInfo.screwCircleSpeed) * screwTypeInfo.screwCircleSize * screwTypeInfo.screwDirection + screwTypeInfo.screwUp * Mathf.Cos(Time.time * screwTypeInfo.screwCircleSpeed) * screwTypeInfo.screwCircleSize;

		//타격시의 방향값 이동.
		_cachedTransform.forward = useMissileType.pathTween.screwTypeMoveForward;
		screwTypeInfo.screwRight = _cachedTransform.right;
		screwTypeInfo.screwUp = _cachedTransform.up;

		_cachedTransform.position = circleOrigin;
	}

	private void LockType_Move(float deltaTime) //무조건 추적하는 탄도 타입. Seeker 수준의.
	{
		// LockType homes on acTarget's live position, or on lockTargetPosition when there is no
		// target.
		float deltaPos = fSpeed * deltaTime;

		Vector3 pos = lockTargetPosition;

		//추적 대상이 여전히 살아 있으면 미사일은 그 탄도를 검출해 방향을 바꿔 간다.
		if (acTarget != null)
		{
			pos = acTarget.position;
		}

		// The maximum turn per tick is deltaTime radians, so the projectile turns at 1 radian per
		// second. At 0.02 s per tick that is 0.02 rad.
		Vector3 origin = Vector3.RotateTowards(_cachedTransform.forward, pos - _cachedTransform.position, deltaTime, 0.0f);
		_cachedTransform.rotation = Quaternion.LookRotation(origin);

		// Moves along the newly turned forward, so the path curves toward the target.
		_cachedTransform.position += _cachedTransform.forward * deltaPos;

		fLimitTime -= deltaTime;
		fLimitDistance -= deltaPos;
	}
	#endregion

	#region Tracer, WarningEffect
	private void AttachTracer()
	{
		// Without a loaded trail prefab there is nothing to attach.
		if (_objTrailEffect == null)
		{
			return;
		}

		//이펙트 위치 설정.
		if (trTrailPoint == null)
		{
			_objTrailEffect.transform.parent = _cachedTransform;
			_objTrailEffect.transform.rotation = _cachedTransform.rotation;
			_objTrailEffect.transform.position = _cachedTransform.position;
		}
		else
		{
			_objTrailEffect.transform.parent = trTrailPoint;
			_objTrailEffect.transform.rotation = trTrailPoint.rotation;
			_objTrailEffect.transform.position = trTrailPoint.position;
		}

		// The trail was hidden at load or by the last detach, so it is shown only from launch.
		_objTrailEffect.SetActive(true);
	}

	private void _DetachTracer()
	{
		//이펙트 해제.

		if (_objTrailEffect)
		{
			// The trail is only hidden and stays parented, ready for AttachTracer on the next
			// launch.
			_objTrailEffect.SetActive(false);
		}
	}

	void _DetachWarningEffect()
	{
		if (_objWarningEffect)
		{
			_objWarningEffect.SetActive(false);
		}
		// With dot damage the area effect stays visible, because DotDamageOccur shows it at the
		// explosion.
		if(_objAreaEffect
			&& false == dotDamageInfo.bDotDamage)
		{
			_objAreaEffect.SetActive(false);
		}
	}

	public void SetDamageInfo(DamageInfoStruct srcDamageInfo)
	{
		// A null source leaves the previous damage values in place.
		if (srcDamageInfo == null)
		{
			return;
		}
			
		// The values are copied, so later changes to the caller's object do not reach this
		// projectile.
		dmgInfo.CopyFrom(srcDamageInfo);
	}

	public DamageInfoStruct currentDamageInfo
	{
		// Returns the live instance. Damage code clones it before changing any values.
		get { return dmgInfo; }
		set { dmgInfo.CopyFrom(value); }
	}

	public GameObject ObjDestroyEffect
	{
		get { return _destroyEffect; }
		set { _destroyEffect = value; }
	}

	public GameObject ExplosionEffect
	{
		get { return _objExplosionEffect; }
		set { _objExplosionEffect = value; }
	}

	public GameObject TrailEffect
	{
		get { return _objTrailEffect; }
		set { _objTrailEffect = value; }
	}

	public GameObject WarningEffect
	{
		get { return _objWarningEffect; }
		set { _objWarningEffect = value; }
	}

	public GameObject AreaEffect
	{
		get { return _objAreaEffect; }
		set { _objAreaEffect = value; }
	}

	public GameObject GasEffect
	{
		get { return _objGasEffect; }
		set { _objGasEffect = value; }
	}

	protected virtual void SpawnWarningMark(Vector3 warnPosition)
	{
		// Nothing to place when neither marker effect was loaded.
		if (_objWarningEffect == null
			&& _objAreaEffect == null)
		{
			return;
		}

		//지면에 붙도록 위치를 조정한다.
		Vector3 _position = _GetWarningEffectPosition(warnPosition);

		if (_objWarningEffect)
		{
			// Detaching the marker keeps it on the target point while the projectile flies away.
			_objWarningEffect.transform.parent = null;
			_objWarningEffect.transform.position = _position;
			_objWarningEffect.transform.rotation = Quaternion.identity;

			_objWarningEffect.SetActive(true);
			ObjectSound objectSound = _objWarningEffect.GetComponent<ObjectSound>();
			if (null != objectSound)
			{
				objectSound.Generate();
			}
		}
		// With dot damage the area effect is not shown at launch. DotDamageOccur shows it at the
		// explosion instead.
		if(_objAreaEffect
			&& false == dotDamageInfo.bDotDamage)
		{
			_objAreaEffect.transform.parent = null;
			_objAreaEffect.transform.position = _position;
			_objAreaEffect.transform.rotation = Quaternion.identity;

			_objAreaEffect.SetActive(true);
		}
	}

	private Vector3 _GetWarningEffectPosition(Vector3 position)
	{
		//지면에 붙도록 위치를 조정한다.
		if (eProjectileType == EProjectileType.Bot_Missile || eProjectileType == EProjectileType.Canon)
		{
			// Only Bot_Missile and Canon snap to the ground. The ray starts 5 units above and
			// reaches 10 units down, so ground within 5 units above or below is found; otherwise
			// the point is returned unchanged.
			RaycastHit hit;
			int Mask = 1 << GameRayCheckLayer.GroundLayer;
			if(Physics.Raycast(position + Vector3.up * 5F, Vector3.down, out hit, 10F, Mask))
			{
				position = hit.point;
			}
		}
		return position;
	}
	#endregion

	#region SetInfomation
	public virtual void SetInfomation(Vector3 startPos, Vector3 targetPos, Transform parentTr, float SpreadAngle, float speed, GameActor targetActor = null)
	{
		// Health is reset for each launch, so a projectile that can be shot down starts full
		// again.
		acTarget = targetActor;
		fSpeed = speed;
		InitHealth();

		// Seeds the first hit ray at the launch point.
		prevPosition = startPos;
		// The step set below takes effect on the next ActorTick, where FireStep runs.
		switch (eProjectileType)
		{
			case EProjectileType.UnLockType:
				// Spreads the aim point. UnLockType then flies straight at it, and the arc line
				// shows the full fLimitDistance reach.
				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				vDirection = (targetPos - startPos).normalized;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				if (arcSimul)
				{
					arcSimul.SetVertexCount(2);
					arcSimul.SetArcSimul(startPos, startPos + vDirection * fLimitDistance, Vector3.zero, 0f);
				}
				break;
			case EProjectileType.Bomb:
				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				vDirection = (targetPos - startPos).normalized;
				// A Bomb never flies. It jumps to Explosion and applies its damage at startPos
				// right away.
				ChangeProjStep(EProjectileStep.Explosion);
				ProjectileDamage(startPos, Vector3.up, null, false);
				break;
			case EProjectileType.Bot_Missile:
				vDirection = parentTr.forward;
				GameObject missileObject = gameObject;
				// A new MoveByMakePath is added on every launch; it is destroyed when the
				// projectile is cleared.
				useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				// The path is built from the spread target. Its node list also drives the arc
				// line.
				float targetDist = Vector3.Distance(targetPos, startPos);

				useMissileType.pathTween.moveStartCurve = startAccelationCurve;
				useMissileType.pathTween.MakePath(targetPos, parentTr, useMissileType.fFreeFlyAngle, targetDist, useMissileType.fMinHeight, useMissileType.fMaxHeight);
				useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

				ChangeProjStep(EProjectileStep.Fire);

				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimulByPath(useMissileType.pathTween.itPath.nodes.ToArray());
				}
				SpawnWarningMark(targetPos);
				break;

			case EProjectileType.Canon:
				vDirection = parentTr.forward;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				// Flight time from distance and speed; for example, 20 units at speed 10 with
				// curveValueForCanonType 1 gives 2 s. CalculateForce turns that into a launch
				// velocity for the arc.
				float targetTime = targetDist / fSpeed;
				targetTime *= curveValueForCanonType;
				Vector3 calForce = CalculateForce(startPos, targetPos, targetTime);

				ChangeProjStep(EProjectileStep.Fire);
				//Visual effect element.
				if (arcSimul)
				{
					// The arc's vertices become the MoveByMakePath route, so a Canon has a route
					// only when arcSimul is assigned.
					arcSimul.SetArcSimul(startPos, targetPos, calForce, targetTime);

					missileObject = gameObject;
					useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
					useMissileType.pathTween.moveStartCurve = startAccelationCurve;
					useMissileType.pathTween.SetPathByVertexList(arcSimul.vertexList);
					useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);
				}
				break;
			case EProjectileType.Grenade:
				// A Grenade only records its direction here.
				vDirection = parentTr.forward;
				ChangeProjStep(EProjectileStep.Fire);
				break;
			case EProjectileType.ScrewType:
				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				vDirection = (targetPos - startPos).normalized;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.ScrewTypeFree:
				vDirection = parentTr.forward;
				missileObject = gameObject;
				useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
				// ScrewTypeFree follows a generated path. ScrewTypeFreeMove circles around the
				// centre this path advances.
				useMissileType.pathTween.bScrewType = true;
				useMissileType.pathTween.screwTypeMovePosition = startPos;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				useMissileType.pathTween.moveStartCurve = startAccelationCurve;
				useMissileType.pathTween.MakePath(targetPos, parentTr, useMissileType.fFreeFlyAngle, targetDist, useMissileType.fMinHeight, useMissileType.fMaxHeight);
				useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.ScrewTypeCanon:
				vDirection = parentTr.forward;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				targetTime = targetDist / fSpeed;
				targetTime *= curveValueForCanonType;
				calForce = CalculateForce(startPos, targetPos, targetTime);

				ChangeProjStep(EProjectileStep.Fire);
				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimul(startPos, targetPos, calForce, targetTime);

					missileObject = gameObject;
					useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
					useMissileType.pathTween.moveStartCurve = startAccelationCurve;
					useMissileType.pathTween.SetPathByVertexList(arcSimul.vertexList);
					useMissileType.pathTween.bScrewType = true;
					useMissileType.pathTween.screwTypeMovePosition = startPos;
					useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

					// The screw variant follows the arc but hides the line right away.
					arcSimul.arcLine.enabled = false;
				}
				break;

			default:
				vDirection = parentTr.forward;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				// The default branch handles LockType. It stores the unspread target for
				// LockType_Move.
				lockTargetPosition = targetPos;
				break;
		}
	}

	public virtual void SetInfomation(Vector3 startPos, Vector3 targetPos, Vector3 launchDir, float SpreadAngle, float speed, GameActor targetActor = null)
	{
		acTarget = targetActor;
		fSpeed = speed;
		InitHealth();

		prevPosition = startPos;
		switch (eProjectileType)
		{
			case EProjectileType.UnLockType:
				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				vDirection = (targetPos - startPos).normalized;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				if (arcSimul)
				{
					arcSimul.SetVertexCount(2);
					arcSimul.SetArcSimul(startPos, startPos + vDirection * fLimitDistance, Vector3.zero, 0f);
				}
				break;
			case EProjectileType.Bot_Missile:
				vDirection = launchDir;
				GameObject missileObject = gameObject;
				useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				float targetDist = Vector3.Distance(targetPos, startPos);

				useMissileType.pathTween.moveStartCurve = startAccelationCurve;
				useMissileType.pathTween.MakePath(targetPos, startPos, launchDir, useMissileType.fFreeFlyAngle, targetDist, useMissileType.fMinHeight, useMissileType.fMaxHeight);
				useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

				ChangeProjStep(EProjectileStep.Fire);

				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimulByPath(useMissileType.pathTween.itPath.nodes.ToArray());
				}
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.Canon:
				vDirection = launchDir;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				float targetTime = targetDist / fSpeed;
				targetTime *= curveValueForCanonType;
				Vector3 calForce = CalculateForce(startPos, targetPos, targetTime);

				ChangeProjStep(EProjectileStep.Fire);
				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimul(startPos, targetPos, calForce, targetTime);

					missileObject = gameObject;
					useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
					useMissileType.pathTween.moveStartCurve = startAccelationCurve;
					useMissileType.pathTween.SetPathByVertexList(arcSimul.vertexList);
					useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);
				}
				break;
			case EProjectileType.Grenade:
				vDirection = launchDir;
				ChangeProjStep(EProjectileStep.Fire);
				break;
			case EProjectileType.ScrewType:
				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				vDirection = (targetPos - startPos).normalized;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.ScrewTypeFree:
				vDirection = launchDir;
				missileObject = gameObject;
				useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
				useMissileType.pathTween.bScrewType = true;
				useMissileType.pathTween.screwTypeMovePosition = startPos;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				useMissileType.pathTween.moveStartCurve = startAccelationCurve;
				useMissileType.pathTween.MakePath(targetPos, startPos, launchDir, useMissileType.fFreeFlyAngle, targetDist, useMissileType.fMinHeight, useMissileType.fMaxHeight);
				useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);
				
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.ScrewTypeCanon:
				vDirection = launchDir;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				targetTime = targetDist / fSpeed;
				targetTime *= curveValueForCanonType;
				calForce = CalculateForce(startPos, targetPos, targetTime);

				ChangeProjStep(EProjectileStep.Fire);
				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimul(startPos, targetPos, calForce, targetTime);

					missileObject = gameObject;
					useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
					useMissileType.pathTween.moveStartCurve = startAccelationCurve;
					useMissileType.pathTween.SetPathByVertexList(arcSimul.vertexList);
					useMissileType.pathTween.bScrewType = true;
					useMissileType.pathTween.screwTypeMovePosition = startPos;
					useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

					arcSimul.arcLine.enabled = false;
				}
				break;

			default:
				vDirection = launchDir;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				lockTargetPosition = targetPos;
				break;
		}
	}

	virtual public void SetInfomationSkillRange(Vector3 startPos, Vector3 targetPos, Transform parentTr, ProjectileHitGroupType hitGroupType, float SpreadAngle, float spreadDistance, float speed, GameActor targetActor = null)
	{
		acTarget = targetActor;
		fSpeed = speed;
		InitHealth();

		prevPosition = startPos;
		// Taken from the unspread target before the switch. CalcurateTargetPosition uses it to
		// orient line spreads.
		Vector3 targetDirection = (targetPos - startPos).normalized;

		switch (eProjectileType)
		{
			case EProjectileType.UnLockType:
				targetPos = CalcurateTargetPosition(targetDirection, targetPos, hitGroupType, SpreadAngle, spreadDistance);
				vDirection = (targetPos - startPos).normalized;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				if(arcSimul)
				{
					arcSimul.SetVertexCount(2);
					arcSimul.SetArcSimul(startPos, startPos + vDirection * fLimitDistance, Vector3.zero, 0f);
				}
				break;
			case EProjectileType.Bomb:
				vDirection = targetDirection;
				targetPos = CalcurateTargetPosition(targetDirection, targetPos, hitGroupType, SpreadAngle, spreadDistance);
				ChangeProjStep(EProjectileStep.Explosion);
				ProjectileDamage(startPos, Vector3.up, null, false);
				break;
			case EProjectileType.Bot_Missile:
				vDirection = parentTr.forward;
				GameObject missileObject = gameObject;
				useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();

				targetPos = CalcurateTargetPosition(targetDirection, targetPos, hitGroupType, SpreadAngle, spreadDistance);
				float targetDist = Vector3.Distance(targetPos, startPos);

				useMissileType.pathTween.moveStartCurve = startAccelationCurve;
				useMissileType.pathTween.MakePath(targetPos, parentTr, useMissileType.fFreeFlyAngle, targetDist, useMissileType.fMinHeight, useMissileType.fMaxHeight);
				useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

				ChangeProjStep(EProjectileStep.Fire);

				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimulByPath(useMissileType.pathTween.itPath.nodes.ToArray());
				}
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.Canon:
				vDirection = parentTr.forward;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				float targetTime = targetDist / fSpeed;
				targetTime *= curveValueForCanonType;
				Vector3 calForce = CalculateForce(startPos, targetPos, targetTime);

				ChangeProjStep(EProjectileStep.Fire);
				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimul(startPos, targetPos, calForce, targetTime);

					missileObject = gameObject;
					useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
					useMissileType.pathTween.moveStartCurve = startAccelationCurve;
					useMissileType.pathTween.SetPathByVertexList(arcSimul.vertexList);
					if (freeRotateItself)
					{
						Vector3 angle = Vector3.zero;
						// Random per-launch spin amounts, 5 to 10 on x and 1 to 5 on y, passed to
						// MoveRotateByself.
						angle.x = UnityEngine.Random.Range(5f, 10f);
						angle.y = UnityEngine.Random.Range(1f, 5f);
						useMissileType.pathTween.MoveRotateByself(missileObject, fSpeed, false, angle, false);
					}
					else
					{
						useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);
					}
				}
				break;
			case EProjectileType.Grenade:
				vDirection = parentTr.forward;
				ChangeProjStep(EProjectileStep.Fire);
				break;
			case EProjectileType.ScrewType:
				targetPos = CalcurateTargetPosition(targetDirection, targetPos, hitGroupType, SpreadAngle, spreadDistance);
				vDirection = (targetPos - startPos).normalized;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.ScrewTypeFree:
				vDirection = parentTr.forward;
				missileObject = gameObject;
				useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
				useMissileType.pathTween.bScrewType = true;
				useMissileType.pathTween.screwTypeMovePosition = startPos;

				targetPos = CalcurateTargetPosition(targetDirection, targetPos, hitGroupType, SpreadAngle, spreadDistance);
				targetDist = Vector3.Distance(targetPos, startPos);

				useMissileType.pathTween.moveStartCurve = startAccelationCurve;
				useMissileType.pathTween.MakePath(targetPos, parentTr, useMissileType.fFreeFlyAngle, targetDist, useMissileType.fMinHeight, useMissileType.fMaxHeight);
				useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				break;
			case EProjectileType.ScrewTypeCanon:
				vDirection = parentTr.forward;

				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				targetDist = Vector3.Distance(targetPos, startPos);

				targetTime = targetDist / fSpeed;
				targetTime *= curveValueForCanonType;
				calForce = CalculateForce(startPos, targetPos, targetTime);

				ChangeProjStep(EProjectileStep.Fire);
				//Visual effect element.
				if (arcSimul)
				{
					arcSimul.SetArcSimul(startPos, targetPos, calForce, targetTime);

					missileObject = gameObject;
					useMissileType.pathTween = missileObject.AddComponent<MoveByMakePath>();
					useMissileType.pathTween.moveStartCurve = startAccelationCurve;
					useMissileType.pathTween.SetPathByVertexList(arcSimul.vertexList);
					useMissileType.pathTween.bScrewType = true;
					useMissileType.pathTween.screwTypeMovePosition = startPos;
					useMissileType.pathTween.StartMove(missileObject, fSpeed, false, false, false);

					arcSimul.arcLine.enabled = false;
				}
				break;

			default:
				vDirection = parentTr.forward;
				ChangeProjStep(EProjectileStep.Fire);
				SpawnWarningMark(targetPos);
				lockTargetPosition = targetPos;
				break;
		}
	}

	private Vector3 CalcurateTargetPosition(Vector3 targetDirection, Vector3 targetPos, ProjectileHitGroupType hitGroupType, float SpreadAngle, float spreadDistance)
	{
		// OnePoint only spreads the target. The line types also shift it by spreadDistance. Any
		// other group returns the target with no spread.
		switch (hitGroupType)
		{
			case ProjectileHitGroupType.OnePoint:
				return RandomTargetPoint(targetPos, SpreadAngle);
			case ProjectileHitGroupType.SpreadSideLine:
				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				// Cross(direction, up) is horizontal and perpendicular to the shot. For a
				// direction of (0,0,1) it is (-1,0,0), so a positive spreadDistance moves the
				// target to the shooter's left.
				Vector3 dirV = Vector3.Cross(targetDirection, Vector3.up).normalized;
				return (targetPos + (dirV * spreadDistance));
			case ProjectileHitGroupType.SpreadFrontLine:
				targetPos = RandomTargetPoint(targetPos, SpreadAngle);
				Vector3 dir = targetDirection;
				dir.y = 0f;
				// The negated horizontal direction pulls the target back toward the shooter. A
				// purely vertical direction normalises to zero and gives no shift.
				dir = - Vector3.Normalize(dir);
				return (targetPos + (dir * spreadDistance));
		}

		return targetPos;
	}
	#endregion

	#region CollisionDetect
	public bool OnCollideExplode(GameObject go, ref GameActor actor)
	{
		// Returns true when the hit should explode. actor receives the GameActor behind the
		// collider, or null for level geometry.
		actor = null;

		// No hits count on the Fire tick or while exploding.
		if (eProjectileStep == EProjectileStep.Explosion || eProjectileStep == EProjectileStep.Fire)
		{
			return false;
		}

		if (go.layer == characterHitBoxlayer)
		{
			HitBox hitbox = go.GetComponent<HitBox>();

			actor = hitbox.OwnerActor;
		}
		else if (go.layer == characterlayer)
		{
			actor = GameActor.toActor(go);
		}
		else if (go.layer == projectilelayer)
		{
			// Hitting another projectile resolves to that projectile's owner, so the owner and
			// team checks below also cover friendly projectiles.
			Projectile proj = go.GetComponent<Projectile>();

			actor = proj.OwnerActor;
		}

		if (actor)
		{
			//나 자신에게 충돌하는 경우 폭발하지 않는다.
			if (actor == OwnerActor)
			{
				return false;
			}

			//팀킬 차단.
			if (IsSameTeam(actor))
			{
				return false;
			}
		}

		// Colliders with no actor, such as floor or level objects, always explode the projectile.
		return true;
	}

	private void _StartExplosion(Vector3 point, Vector3 normal, GameActor actor)
	{
		// Only a Moving projectile explodes here, so a second hit cannot apply damage again.
		if (eProjectileStep == EProjectileStep.Moving)
		{
			ProjectileDamage(point, normal, actor, false);
			ChangeProjStep(EProjectileStep.Explosion);
		}
	}

	private void _CollisionBounce(Collider collider)
	{
		if (collider != null && collider.sharedMaterial != null && rbProj != null)
		{
			// Scales the current velocity by the surface's bounciness; for example, 0.5 halves it.
			rbProj.velocity = rbProj.velocity * collider.sharedMaterial.bounciness;
		}

		//크래시 방지
		if (arcSimul != null)
		{
			arcSimul.enabled = false;
			if (arcSimul.arcLine != null)
			{
				arcSimul.arcLine.enabled = false;
			}
		}
	}
	#endregion

	#region Damage
	public void ProjectileDamage(Vector3 point, Vector3 normal, GameActor directHitActor, bool bIgnoreStats)
	{
		// Stored first, because SplashDamageAndCoverDamageCalcurate measures falloff from this
		// point.
		explosionPoint = point;

		// Applies splash damage to every enemy whose hitbox lies within fRange of point. Each
		// character is hit at most once, and directHitActor marks the directly struck hitbox.
		Collider[] cols = Physics.OverlapSphere(point, fRange, splashLayermask);

		// With no colliders in range, nothing is damaged.
		if (cols.Length == 0)
			return;

		List<Transform> damagedObjectList = new List<Transform>();

		GameActor actor;
		bool bDuplicate;
		bool execute;
		Vector3 execpos = point;
		Vector3 execnormal = Vector3.up;
		HitBox hitcomp = null;

		for (int i = 0; i < cols.Length; ++i)
		{
			hitcomp = null;
			// Only hitbox colliders are damaged. Colliders on the Character layer in the sphere
			// are skipped.
			if( cols[i].transform.gameObject.layer == characterHitBoxlayer )
			{
				hitcomp = cols[i].gameObject.GetComponent<HitBox>();
				actor = hitcomp.OwnerActor;

				if (actor == null)
				{
					continue;
				}
			}
			else
			{
				//움직이는 오브젝트로 대응이 안되느 레이어이므로 skip
				continue;
			}

			// Teammates of the owner are skipped. Without an owner, no team filtering is done.
			if (OwnerActor != null && OwnerActor.IsSameTeam(actor))
			{
				continue;
			}

			// 면역객체 제거
			if (IsImmuneDamage(actor))
			{
				continue;
			}

			//중복 된는 데미지 계산을 피하기 위해.
			bDuplicate = false;
			// Several hitboxes of one character share a root transform. Comparing roots makes sure
			// each character is damaged only once.
			for (int j = 0; j < damagedObjectList.Count; ++j)
			{
				if (damagedObjectList[j] == cols[i].transform.root)
				{
					bDuplicate = true;
					break;
				}
			}

			if (bDuplicate == false)
			{
				if(bSafeZoneCheck)
				{
					if( actor is CharacterHuman )
					{
						CharacterHuman charHuman = actor as CharacterHuman;
						if( charHuman.waypointCurrent != null && charHuman.waypointCurrent.safeZone)
						{
							// The safe-zone character is recorded as handled, so its other
							// hitboxes do not re-test it.
							damagedObjectList.Add(cols[i].transform.root);
							continue;
						}
					}
				}

				execute = true;
				execpos = point;
				// Points from the victim toward the blast centre.
				execnormal = (point - actor.position).normalized;
				
				if(execute == true)
				{
					// Works on a clone, so per-victim bonuses never change the stored dmgInfo.
					DamageInfoStruct _damageInfo = currentDamageInfo.Clone();
					if (eProjectileType == EProjectileType.Grenade)
					{
						GameActor _tA = GetTopAttacker();
						if (_tA is GameCharacter)
						{
							GameCharacter _gC = null;
							_gC = _tA as GameCharacter;
							if (_gC != null && _gC.hasStatus)
							{
								// Grenade damage adds the top attacker's ItemDamagePower_s on top
								// of the base damage.
								_damageInfo.fAbsoluteDamage_s += _gC.Status.ItemDamagePower_s;
							}
						}
					}
					_damageInfo.fAbsoluteDamage = _damageInfo.fAbsoluteDamage_s;
					_damageInfo.eDamageType = (eProjectileType == EProjectileType.Grenade ? EDamageType._ATTACK_SKILL : EDamageType._ATTACK_DEFAULT);

					DamageInstance damage = null;

					// 코옵 모드 플레이어 실드 불가능 이슈 <-- 전면 등록.
					if (Util.IsCoopModePlay() && actor.GetTeamID() == ECharacterTeamId.PLAYER)
					{
						float fDist = Vector3.Distance(actor.position, execpos);

						// In co-op, player-team victims more than 1 unit beyond fRange from the
						// blast are skipped; for example, with fRange 3 the cut-off is 4.
						if (fRange + 1f < fDist)
							continue;
					}

					EHitBox eHitbox = EHitBox.None;
					string bone = string.Empty;
					hitcomp = null;
					if(actor is CharacterHuman)
					{
						// Human victims get the hitbox closest to the blast within fRange. Other
						// actors are attacked without a hitbox.
						hitcomp = GetClosetHitBox(actor, execpos, fRange);
						if(hitcomp != null)
						{
							eHitbox = hitcomp.eHitBoxType;
							bone = hitcomp.linkbonename;
							// Cleared first, then set only on the directly struck actor.
							// SplashDamageAndCoverDamageCalcurate reads this flag to skip falloff.
							hitcomp.bDirectProjectileHit = false;

							if (actor == directHitActor)
							{
								hitcomp.bDirectProjectileHit = true;
							}
						}
					}

					ExecuteAttack(actor, _damageInfo, execpos, execnormal, eHitbox, hitcomp, bone, out damage, bIgnoreStats);

					// Recorded after attacking, so later colliders of the same root are treated as
					// duplicates.
					damagedObjectList.Add(cols[i].transform.root);
				}
			}
		}
	}


	//충돌 위치가 폭발 위치에서 떨어질 수록 데미지 감소.
	//폭발위치에서 데미지 받는 객첵(충돌 구체에 걸리는 객체)에게 콜라이더가 충돌한 위치는 폭발 위치로 한다. 
	public float SplashDamageAndCoverDamageCalcurate(GameActor hitActor, float damage, HitBox hitBox)
	{
		// With splash enabled, damage is scaled by splashDamageCurve at distance / fRange. For
		// example, with fRange 4, a hitbox 2 units away gets curve(0.5), and anything beyond range
		// gets 0.
		if (splashDamageEnable)
		{
			Vector3 charPos = hitActor.position;
			bool bDirectHit = false;

			if (hitBox != null)
			{
				charPos = hitBox.transform.position;
				// A direct hit counts as distance 0. The flag is cleared so it applies to only one
				// damage calculation.
				if(hitBox.bDirectProjectileHit)
				{
					bDirectHit = true;
					hitBox.bDirectProjectileHit = false;
				}
			}
				

			float dist = 0f;
			if (bDirectHit == false)	//이것(직격 데미지)은 여기에서 처리 하지 않는다.
				dist = Vector3.Distance(charPos, explosionPoint);

			damage = GetSplashDamage(damage, dist, fRange);
		}

		// Bomb and Grenade damage ignores cover. For other types, a ground hit on the ray from 0.1
		// units behind the blast to the victim's aim point multiplies damage by
		// coverDamagePercent.
		if(eProjectileType != EProjectileType.Bomb
			&& eProjectileType != EProjectileType.Grenade)
		{
			Vector3 tPos = hitActor.GetAimTarget(0);
			Vector3 charPosDir = (tPos - explosionPoint).normalized;
			Vector3 cPos = explosionPoint + charPosDir * (-0.1f);

			charPosDir = Vector3.Normalize(charPosDir);
			float checkDist = Vector3.Distance(tPos, cPos);
			if(Physics.Raycast(cPos, charPosDir, checkDist, GameRayCheckLayer.GroundLayerMask) )
			{
				damage *= coverDamagePercent;
			}
		}

		return damage;
	}

	float GetSplashDamage(float damage, float dist, float range)
	{
		// Returns 0 outside the range. Inside it, the curve is sampled between 0 at the centre and
		// 1 at the edge.
		if (dist <= range)
		{
			float rt = dist / range;
			return damage * splashDamageCurve.Evaluate(rt);
		}
		return 0f;
	}

	public override void SetupAttackerParam(ref DamageInstance inst)
	{
		// Records the top attacker, the owning weapon actor and this projectile, in that order, on
		// the damage instance.
		inst.attackerTop = GetTopAttacker();
		inst.attackerWeapon = OwnerActor;
		inst.attackerProjectile = this;
	}
	#endregion

	#region ExtraMath
	//Force 계산.
	public Vector3 CalculateForce(Vector3 origin, Vector3 target, float flytime)
	{
		// Returns the launch velocity that reaches target after flytime under Physics.gravity. For
		// example, 20 units flat in 2 s with gravity 9.81 gives horizontal speed 10 and vertical
		// speed 9.81.
		Vector3 toTarget = target - origin;
		Vector3 toTargetXZ = toTarget;
		toTargetXZ.y = 0f;

		float y = toTarget.y;
		float xz = toTargetXZ.magnitude;

		float t = flytime;
		// Solves y = v0y * t - g * t² / 2 for v0y.
		float v0y = y / t + 0.5f * Physics.gravity.magnitude * t;
		float v0xz = xz / t;

		Vector3 result = toTargetXZ.normalized;        // get direction of xz but with magnitude 1
		result *= v0xz;                                // set magnitude of xz to v0xz (starting velocity xz)
		result.y = v0y;

		return result;
	}

	private Vector3 RandomTargetPoint(Vector3 target, float range)
	{
		// Picks a random horizontal direction and a distance drawn evenly from 0 to range, so
		// results cluster toward the centre. The SpreadAngle value passed in is used as a distance
		// in world units; 0 leaves the target unchanged.
		Vector3 dirVec = FindRoundMoveDirection(Vector3.forward);
		float moveDist = UnityEngine.Random.Range(0f, range);
		dirVec = target + dirVec * moveDist;

		return dirVec;
	}

	public Vector3 FindRoundMoveDirection(Vector3 dirVec)
	{
		Vector3 lvlVect;
		Vector3 vvVector = dirVec;
		// Flattens the input before a random yaw from 0 to 360 degrees. A purely vertical input
		// flattens to zero and yields a zero vector.
		vvVector.y = 0;
		float angle = UnityEngine.Random.Range(0f, 360f);
		lvlVect = Quaternion.Euler(0, angle, 0) * vvVector;
		lvlVect = lvlVect.normalized;

		return lvlVect;
	}
	#endregion

	#region ShakeCamera
	private float GetShakeValue(Vector3 targetPosition)
	{
		Vector3 vDistance = _cachedTransform.position - targetPosition;
		if (vDistance.magnitude <= shakeInformation.shakeRange)
		{
			// Shake force falls off along shakeCurve. For example, with range 10 and distance 5 it
			// is shakeForce * curve(0.5).
			float cV = vDistance.magnitude / shakeInformation.shakeRange;
			return shakeInformation.shakeForce * shakeInformation.shakeCurve.Evaluate(cV);
		}
		return 0f;
	}
	#endregion

	#region DotDamage & Poison
	/// <summary>
	/// Characters poisoned by this projectile's current dot area. Entries are removed when the
	/// poison expires or the character dies.
	/// </summary>
	private List<GameCharacter> poisonAttackedList = new List<GameCharacter>();

	void DotDamageOccur()
	{
		// Resets the elapsed-time counter shared with CheckDotDamage, which advances it.
		dotDamageInfo.startDotDamageTime = 0f;

		// Dot and poison damage only start when an area effect was loaded.
		if (_objAreaEffect)
		{
			// The area is placed at the ground-snapped explosion point, detached so it stays there
			// during the wait before cleanup.
			Vector3 objectPosition = _GetWarningEffectPosition(_cachedTransform.position);
			_objAreaEffect.transform.parent = null;
			_objAreaEffect.transform.position = objectPosition;
			_objAreaEffect.transform.rotation = Quaternion.identity;
			_objAreaEffect.SetActive(true);
			ObjectSound objectSound = _objAreaEffect.GetComponent<ObjectSound>();
			if (null != objectSound)
			{
				objectSound.Generate();
			}

			DamageInfoStruct infoStruct = currentDamageInfo.Clone();
			// The dot tick is a fraction of the hit damage; for example, 100 with a ratio of 0.2
			// deals 20 per tick.
			infoStruct.fAbsoluteDamage_s *= dotDamageInfo.dotDamageRatio;
			infoStruct.fAbsoluteDamage = (float)infoStruct.fAbsoluteDamage_s;

			StartCoroutine(CheckDotDamage(infoStruct, _objAreaEffect.transform.position, true));
			StartCoroutine(PoisonAtttackExcute(infoStruct));
		}
	}

	public IEnumerator CheckDotDamage(DamageInfoStruct damageInfo, Vector3 position, bool bAreaEffect)
	{
		// Applies a tick, then ends once the elapsed time reaches dotDamageTime. With a time of 3
		// and an interval of 1, ticks land at elapsed 0, 1, 2 and 3, four in all.
		while (true)
		{
			ExcuteDotDamage(position, damageInfo);

			if (dotDamageInfo.startDotDamageTime >= dotDamageInfo.dotDamageTime)
			{
				if (bAreaEffect && _objAreaEffect)
				{
					_objAreaEffect.SetActive(false);
				}
				yield break;
			}

			// The counter is the shared dotDamageInfo.startDotDamageTime, and CheckFlameDamage
			// reads it to know when to stop.
			dotDamageInfo.startDotDamageTime += dotDamageInfo.checkDotDamageIntervalTime;
			yield return new WaitForSeconds(dotDamageInfo.checkDotDamageIntervalTime);
		}
	}

	void ExcuteDotDamage(Vector3 pos, DamageInfoStruct damageInfo)
	{
		DamageInstance damage = null;
		HitBox hitComp = null;
		bool success;
		GameCharacter target;
		Vector3 hitVec = Vector3.zero;

		// Iterates the inherited teamInfo.enemies on each tick, so enemies who walk in later are
		// hit too.
		for (int i = 0; i < teamInfo.enemies.Count; i++)
		{
			if (teamInfo.enemies[i] == null)
			{
				continue;
			}
			target = (GameCharacter)teamInfo.enemies[i];

			if (target.IsDead())
			{
				continue;
			}
			if (IsImmuneDamage(target))
			{
				continue;
			}
			success = false;
			hitComp = null;
			if (target is MechCharacter)
			{
				// Mechs are tested by their nearest hitbox. Other characters are tested by centre
				// distance against the radius dotDamageRange / 2.
				hitComp = CheckDotDamageBigCharater(target, pos, dotDamageInfo.dotDamageRange / 2);
				if (hitComp != null)		//데미지를 줄 수 있는 대상이 아니면.
				{
					success = true;
					hitVec = hitComp.gameObject.transform.position;
				}
			}
			else
			{
				if (Vector3.Distance(target.position, pos) <= dotDamageInfo.dotDamageRange / 2)
				{
					success = true;
					hitVec = target.position;
				}
			}
			if (success)
			{
				if (dotDamageInfo.bPoison)
				{
					// In poison mode a character is only tagged here, once. PoisonAtttackExcute
					// deals the damage until the poison expires.
					if (target.bPoisonAttacked == false)
					{
						target.bPoisonAttacked = true;
						target.poisonStartTime = Time.time;
						poisonAttackedList.Add(target);
					}
				}
				else
				{
					bool bIgnoreStats = false;
					// In single play, ticks from the local player's projectile pass bIgnoreStats =
					// true.
					if (Util.IsSinglePlay() && OwnerActor != null && OwnerActor.IsMyPlayerActor())
					{
						bIgnoreStats = true;
					}
					ExecuteAttack(target, damageInfo, hitVec, Vector3.up, EHitBox.None, hitComp, string.Empty, out damage, bIgnoreStats);
				}
			}
		}
	}

	IEnumerator PoisonAtttackExcute(DamageInfoStruct damageInfo)
	{
		DamageInstance damage = null;
		GameCharacter hitCharacter = null;
		// Runs until this object's coroutines are stopped. _Deactive does that when dot and poison
		// are both enabled.
		while (true)
		{
			for (int i = 0; i < poisonAttackedList.Count; i++)
			{
				hitCharacter = poisonAttackedList[i];
				// Expired or dead characters are untagged so they can be poisoned again. The index
				// steps back after RemoveAt so the next entry is not skipped.
				if (Time.time - hitCharacter.poisonStartTime > dotDamageInfo.posionDuration
					|| hitCharacter.IsDead())
				{
					hitCharacter.bPoisonAttacked = false;
					poisonAttackedList.RemoveAt(i);
					i--;
				}
				else
				{
					// The hit position passed is the inherited position member, not the victim's
					// position.
					ExecuteAttack(hitCharacter, damageInfo, position, Vector3.up, EHitBox.None, null, string.Empty, out damage, false);
				}
			}
			yield return new WaitForSeconds(dotDamageInfo.checkDotDamageIntervalTime);
		}
	}

	HitBox CheckDotDamageBigCharater(GameCharacter gChar, Vector3 pos, float range)
	{
		// Non-Boss mechs whose collision centre is farther than range * 2 from the area are
		// skipped. Bosses always go on to the hitbox search.
		if (false == gChar.CompareTag("Boss")
			&& Vector3.Distance(gChar.collisionCenter, pos) > range * 2)
		{
			return null;
		}

		return GetClosetHitBox(gChar, pos, range);
	}

	HitBox GetClosetHitBox(GameActor actor, Vector3 pos, float range)
	{
		// Compares squared distances to avoid square roots. bounds.SqrDistance is 0 when the point
		// is inside a collider's bounds.
		float tRange = range * range;
		HitBox checkHitBox = null;
		float minDist = Mathf.Infinity;
		float curDist = 0f;

		for (int i = 0; i < actor.hitBoxArray.Length; i++)
		{
			if (actor.hitBoxArray[i] == null)
			{
				continue;
			}
			Collider[] cols = actor.hitBoxArray[i].gameObject.GetComponents<Collider>();
			for (int c = 0; c < cols.Length; c++)
			{
				curDist = cols[c].bounds.SqrDistance(pos);
				// Keeps the hitbox with the nearest collider inside range. It stays null when none
				// qualify.
				if (curDist <= tRange && curDist < minDist)
				{
					checkHitBox = actor.hitBoxArray[i];
					minDist = curDist;
				}
			}
		}

		if (checkHitBox != null)
		{
			return checkHitBox;
		}

		return null;
	}

	#endregion

	public override void PostSpawned()
	{
		// The HitBox check is made before base.PostSpawned runs.
		bool hasHitBox = gameObject.GetComponent<HitBox>() != null;

		float pre = fHealth_s;

		base.PostSpawned();

		// A projectile with a HitBox keeps the health it had before base.PostSpawned. Any other
		// projectile is set to 0 health.
		if (hasHitBox)
		{
			fHealth_s = pre;
		}
		else
		{
			fHealth_s = 0.0f;
		}
	}

	public override void DestroyEffect()
	{
		if (_destroyEffect != null)
		{
			// The destroy effect stays a child of the projectile, and ClearProjectile hides it
			// again.
			_destroyEffect.SetActive(true);
		}
	}

	protected IEnumerator _Deactive<T>(T projObject, float waitTime) where T : Projectile
	{
		// Waits out the removeTime chosen in ActorTick, so effects and dot ticks can finish first.
		yield return new WaitForSeconds(waitTime);

		if(dotDamageInfo.bDotDamage
			&& dotDamageInfo.bPoison)
		{
			// Stops the looping poison coroutine, which has no end condition of its own.
			StopAllCoroutines();
		}

		// Reset comes before despawn, so the pool receives a projectile in the Init state.
		projObject.ClearProjectile();

		if (_isPooling)
		{
			Core.Presenter.Get<ResourceManager>().Despawn(_despawnKey, gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	#region ExecuteAttack
	public override bool ExecuteAttack(GameActor target, DamageInfoStruct damageinfo, Vector3 vHitPosition, Vector3 vHitNormal, EHitBox ehitbox, HitBox hitboxcomp, string bonename, out DamageInstance damage, bool bIgnoreStats)
	{
		damage = null;

		// Nothing further happens when the base attack fails.
		if (base.ExecuteAttack(target, damageinfo, vHitPosition, vHitNormal, ehitbox, hitboxcomp, bonename, out damage, bIgnoreStats) == false)
		{
			return false;
		}

		GameActor attacker = GetTopAttacker();

		// Resolves the top attacker to a GameCharacter. Any other attacker type returns false
		// after the base attack.
		GameCharacter attackChar = null;
		if(attacker is ObjectCharacter)
			attackChar = attacker as ObjectCharacter;
		else if(attacker is MechCharacter)
			attackChar = attacker as MechCharacter;
		else if(attacker is GameCharacter || attacker is CharacterBot)
			attackChar = attacker as GameCharacter;
		else
		{
			return false;
		}

		// The debuff is applied to the target before the damage is delivered.
		target.SpecialBuffExcute(debuff);
		if (attackChar != null)
		{
			if (Util.IsGameEngineDev()
				|| Util.IsTrainingModePlay()
				|| Util.IsNotConnectPlay())
			{
				// On the dev, training or unconnected paths, a target that is not master while
				// connected gets simulated damage. Otherwise OnAttacked applies the damage
				// directly.
				if (target.IsMaster() == false && Util.IsNotConnectPlay() == false)
				{
					target.AttackedSimulated(damage);
				}
				else
				{
					target.OnAttacked(attackChar, damage);
				}
			}
			else
			{
				// In multiplayer, damage goes through _ProcessAttacked_MultiPlay, and this method
				// then returns false even though the damage was sent.
				if (target is ObjectCharacter)
				{
					ObjectCharacter obj = target as ObjectCharacter;
					_ProcessAttacked_MultiPlay(attackChar, obj, damage);
				}
				else if (target is MechCharacter)
				{
					MechCharacter mech = target as MechCharacter;
					_ProcessAttacked_MultiPlay(attackChar, mech, damage);
				}
				else if (target is GameCharacter || attacker is CharacterBot)
				{
					GameCharacter gameChar = target as GameCharacter;
					_ProcessAttacked_MultiPlay(attackChar, gameChar, damage);
				}

				return false;
			}

			return true;
		}

		return false;
	}
	#endregion

	//오브젝트 무적관련 이슈 해결
	public virtual bool IsImmuneDamage(GameActor victimActor)
	{
		// No actor is immune by default. The method is virtual, so a derived projectile can
		// exclude victims from splash, dot and flame targeting.
		return false;
	}

	public bool GrenadeCheckByLayer(int layer)
	{
		// True for floor, character hitbox and character layers.
		if (layer == floorlayer || layer == characterHitBoxlayer || layer == characterlayer)
		{
			return true;
		}
		return false;
	}

	public void AbsoluteDamage(Vector3 point)
	{
		// Deals damage equal to a fraction of each victim's maximum health: MaxHealth_s *
		// damageRatioPerMaxHp. For example, 1000 * 0.1 = 100.
		explosionPoint = point;

		Collider[] cols = Physics.OverlapSphere(point, fRange, splashLayermask);

		if (cols.Length == 0)
		{
			return;
		}

		GameActor attacker = GetTopAttacker();
		GameCharacter attackChar = null;

		// Only GameCharacter attackers can deal this damage. Otherwise the method returns without
		// effect.
		if (attacker is GameCharacter || attacker is CharacterBot)
		{
			attackChar = attacker as GameCharacter;
		}
		else
		{
			return;
		}

		DamageInfoStruct _damageInfo = currentDamageInfo.Clone();
		_damageInfo.fAbsoluteDamage = _damageInfo.fAbsoluteDamage_s;
		_damageInfo.eDamageType = (eProjectileType == EProjectileType.Grenade ? EDamageType._ATTACK_SKILL : EDamageType._ATTACK_DEFAULT);

		// One DamageInstance is reused for every victim, with only fDamageAmount rewritten each
		// time.
		DamageInstance damage = new DamageInstance();

		//attack property;
		damage.attackerTop = attacker;
		damage.eDamageType = _damageInfo.eDamageType;
		damage.attackerWeapon = OwnerActor;
		damage.attackerProjectile = this;

		// The random seed is drawn from 0 to 4999 and shared by all victims of this call.
		damage.Seed = UnityEngine.Random.Range(0, 5000);

		List<Transform> damagedObjectList = new List<Transform>();

		GameActor actor;
		bool bDuplicate;
		HitBox hitcomp = null;

		for (int i = 0; i < cols.Length; ++i)
		{
			hitcomp = null;
			if (cols[i].transform.gameObject.layer == characterHitBoxlayer)
			{
				hitcomp = cols[i].gameObject.GetComponent<HitBox>();
				actor = hitcomp.OwnerActor;

				if (actor == null)
				{
					continue;
				}
			}
			else
			{
				//움직이는 오브젝트로 대응이 안되느 레이어이므로 skip
				continue;
			}


			if (OwnerActor != null && OwnerActor.IsSameTeam(actor))
			{
				continue;
			}

			//중복 된는 데미지 계산을 피하기 위해.
			bDuplicate = false;
			for (int j = 0; j < damagedObjectList.Count; ++j)
			{
				if (damagedObjectList[j] == cols[i].transform.root)
				{
					bDuplicate = true;
					break;
				}
			}

			if (bDuplicate == false)
			{
				GameCharacter character = actor as GameCharacter;
				if (character != null)
				{
					// Dead and god-mode characters are skipped before they are recorded, so a
					// later collider of theirs is checked again and skipped the same way.
					if (character.IsDead() || character.bGodMode)
					{
						continue;
					}
					damage.fDamageAmount = character.Status.MaxHealth_s * _damageInfo.damageRatioPerMaxHp;
					// The local path is taken only in the dev engine while connected. Every other
					// case goes through _ProcessAttacked_MultiPlay.
					if (Util.IsGameEngineDev()
						&& Util.IsNotConnectPlay() == false)
					{
						if (character.IsMaster() == false)
						{
							character.AttackedSimulated(damage);
						}
						else
						{
							character.OnAttacked(attackChar, damage);
						}
					}
					else
					{
						_ProcessAttacked_MultiPlay(attackChar, character, damage);
					}
				}
				
				damagedObjectList.Add(cols[i].transform.root);
			}
		}
	}

	private void FlameBulletDamage(Vector3 position)
	{
		DamageInfoStruct infoStruct = currentDamageInfo.Clone();

		// UnLockType flame damage adds the top attacker's item power and counts as skill damage.
		if (eProjectileType == EProjectileType.UnLockType)
		{
			GameActor topAttacker = GetTopAttacker();
			if (topAttacker is GameCharacter)
			{
				GameCharacter gc = null;
				gc = topAttacker as GameCharacter;
				if (gc != null && gc.hasStatus)
				{
					infoStruct.fAbsoluteDamage_s += gc.Status.ItemDamagePower_s;
				}
			}

		}

		infoStruct.fAbsoluteDamage = infoStruct.fAbsoluteDamage_s;
		infoStruct.eDamageType = (eProjectileType == EProjectileType.UnLockType ? EDamageType._ATTACK_SKILL : EDamageType._ATTACK_DEFAULT);

		dotDamageInfo.startDotDamageTime = 0f;
		float range = dotDamageInfo.dotDamageRange / 2;

		List<GameCharacter> hitCharacters = new List<GameCharacter>();

		GameCharacter target;
		// Snapshots the living, non-immune enemies within dotDamageRange / 2 of the impact. Only
		// these get the flame debuff, while CheckDotDamage re-scans all enemies each tick.
		for (int i = 0; i < OwnerActor.teamInfo.enemies.Count; i++)
		{
			target = OwnerActor.teamInfo.enemies[i] as GameCharacter;
			if (target == null)
			{
				continue;
			}
			if (target.IsDead())
			{
				continue;
			}

			if (IsImmuneDamage(target))
			{
				continue;
			}

			if (Vector3.Distance(target.position, position) <= range)
			{
				hitCharacters.Add(target);
			}
		}

		dotDamageInfo.startDotDamageTime = 0f;
    	infoStruct.fAbsoluteDamage_s *= dotDamageInfo.dotDamageRatio;
		infoStruct.fAbsoluteDamage = infoStruct.fAbsoluteDamage_s;

		// The dot runs without an area effect. It also advances the shared timer that ends
		// CheckFlameDamage.
		StartCoroutine(CheckDotDamage(infoStruct, position, false));
		if (hitCharacters.Count > 0)
		{
			// The debuff coroutine starts only when someone was in range at impact.
			StartCoroutine(CheckFlameDamage(position, hitCharacters));
		}
	}

	protected IEnumerator CheckFlameDamage(Vector3 position, List<GameCharacter> targets)
	{
		while (true)
		{
			// On each interval, living targets get the flame debuff and dead ones have it cleared.
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i].IsDead() == false)
				{
					targets[i].SetFlameDeBuff(true);
				}
				else
				{
					targets[i].SetFlameDeBuff(false);
				}
			}

			// This timer is only read here. CheckDotDamage advances it, so the loop ends when that
			// dot ends, clearing the debuff on all targets.
			if (dotDamageInfo.startDotDamageTime >= dotDamageInfo.dotDamageTime)
			{
				for (int i = 0; i < targets.Count; i++)
				{
					targets[i].SetFlameDeBuff(false);
				}

				yield break;
			}

			yield return new WaitForSeconds(dotDamageInfo.checkDotDamageIntervalTime);
		}
	}
}
