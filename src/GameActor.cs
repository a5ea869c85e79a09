/*
 * Provides the base MonoBehaviour for in-game actors: health, team membership, stats, hit boxes,
 * damage handling and sound playback, with virtual hooks for derived actors. Unity's Awake, Start,
 * Update and OnDestroy forward to AwakeActor, StartActor (delayed one frame), ActorTick and
 * OnActorDestroy. An attack runs from ExecuteAttack, which fills a DamageInstance and passes it to
 * DamageCalculator, to OnAttacked on the target. OnAttacked changes health through ModifyHealth or
 * SetCurrentHealth, and both raise a HealthChanged ActorEvent that this actor also receives in
 * OnActorEvent. Effective stats are rebuilt by RecalcStatus from BaseStatus, EquipStatus (built
 * from abilities) and ModStatus. In PvP, _ProcessAttacked_MultiPlay decides which side sends the
 * damage over TCP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.Scenes;
using Assets.Scripts.Utility;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.User;


[GameActorUsage(ActorPlacable.NotPlacable)]
public class GameActor : MonoBehaviour, iActorEventHandleInterface
{
	[SerializeField]
	public bool bPlacable;

	[NonSerializedAttribute]
	[HideInInspectorAttribute]
	public NetPackageUIDType netpackageuid;


	// ActorBase
	public GameActor OwnerActor;
	public const int GameInfoActorID = 1;
	[SerializeField]
	public int iActorID = -1;
	[SerializeField]
	public int TeamID = -1;
	[NonSerializedAttribute]
	public uint uNetId = UInt32.MaxValue;//인게임 상에서 구분하기 위한 현재의 네트워크 상 ID. Room.PlayerInfoForGame.UserSerialNumber 와 같다.
	public ActorRole eActorRole;

	[HideInInspectorAttribute]
	public int iFactoryIndex = -1;
	[HideInInspectorAttribute]
	public int iOwnerActorID = -1; // Victim actor 의 컴포넌트 GameActor 는 victim actor의 ID를 들고 있지만..


	[HideInInspectorAttribute]
	public ObscuredFloat fHealth_s = 100.0f;//REF

	[HideInInspectorAttribute]
	public ObscuredFloat backUpfHealth_s;


	[HideInInspectorAttribute]
	public int iLevel = 1;
	[HideInInspectorAttribute]
	public string strMonsterIcon = string.Empty;


	public float fAcceleration = 10.0f;// save the maximum acceleration ability
	/// <summary>
	/// Created on the first health change and reused for every later one, so floatVar1 on this one
	/// object is overwritten each time.
	/// </summary>
	private ActorEvent HealthChangeEvent = null;
	//initial objects
	public float fAutoDestroyDelayTime = 5.0f;
	public bool bAutoDestroyOnDead = false;


	[NonSerializedAttribute]
	[HideInInspectorAttribute]
	public TeamInfo teamInfo;

	public Transform[] aimTargetTr = null;

	//provide for armor
	public EArmorType eActorArmorType = EArmorType.Human;

	//provide for weapons and so on
	//abilityable part
	[NonSerializedAttribute]
	public ActorCartridge[] cartridges = new ActorCartridge[0];

	[NonSerializedAttribute]
	public ActorArmor[] armors = new ActorArmor[0];

	[NonSerializedAttribute]
	public List<Ability> actorAbilities = new List<Ability>();
	public EActorImpact eActorImpactEffect = EActorImpact.None;


	[NonSerializedAttribute]
	public HitBox[] hitBoxArray = null;

	[NonSerializedAttribute]
	public HitBoxRatio[] hitboxRatio = null;

	[HideInInspectorAttribute]
	public bool bShieldState;
	[HideInInspectorAttribute]
	public GameActor attakerOfKill;

	// Class
	protected SoundManager _soundManager;
	private EventSound _eventSound;
	// loop shot sound control
	private AudioSource _loopshotsound;
	private float _loopshotvolume;

	// local coordinator defines
	public bool hasStatus { get { return null != CurrentStatus; } }
	public Status Status { get { return CurrentStatus; } }

	public Vector3 position { get { return gameObject.transform.position; } }
	public Quaternion rotation { get { return gameObject.transform.rotation; } }
	public Vector3 forward { get { return gameObject.transform.forward; } }
	public Vector3 right { get { return gameObject.transform.right; } }
	public Vector3 up { get { return gameObject.transform.up; } }
	public Vector3 lookAtDirection(GameActor target)
	{
		return (collisionCenter - target.collisionCenter).normalized;
	}
	public float DistanceFromCenter(Vector3 targetposition)
	{
		return (targetposition - collisionCenter).magnitude;
	}
	/// <summary>
	/// Half the collider's height, computed in AwakeActor. It stays 0 when there is no Collider, so
	/// collisionCenter is then the transform position.
	/// </summary>
	private float fOffsetCollisionCenter = 0;

	public string objectTag { get { return gameObject.tag; } }
	public bool compareObjectTag(string tag)
	{
		return gameObject.CompareTag(tag);
	}

	/// <summary>
	/// For example, collider bounds from y=0 to y=2 give an offset of 1, so the center is one unit
	/// along the actor's own up axis from its pivot.
	/// </summary>
	public Vector3 collisionCenter { get { return transform.position + transform.up * fOffsetCollisionCenter; } }



	private Status CurrentStatus = null;
	private Status BaseStatus = null; // status of from data pool. player controller access to these
	[HideInInspectorAttribute]
	public AI_Status BaseAI_Status = null; // AI status of from data pool. player controller access to these
	/************************************************************************/
	/* READ ONLY                                                            */
	/* Do Not try to change this values directly from usercode              */
	/************************************************************************/
	[NonSerializedAttribute]
	public Status ModStatus = null;
	[NonSerializedAttribute]
	public Status EquipStatus = null;



	[NonSerializedAttribute]
	public bool bOnHit = false;
	[NonSerializedAttribute]
	public bool bUnScaning = false;
	[NonSerializedAttribute]
	public bool bTarget = false;
	[NonSerializedAttribute]
	public bool bTargetedSummon = false;

	private const float HPBAR_UPDATE_TIME = 0.2f;
	/// <summary>
	/// Counts time since the last hit or reset. UpdateHpUI clears bTarget once this passes
	/// HPBAR_UPDATE_TIME, and HitEffect sets it back to 0 on each hit of a non-player actor.
	/// </summary>
	private float fHpBarRemainAddTime = 0;
	//For DynamicUI
	[HideInInspectorAttribute]
	public InGameScene inGameScene = null;

	/// <summary>
	/// One entry per floating UI element that follows the actor. InitHpUI creates uiInstanced, and
	/// OnActorDestroy destroys it.
	/// </summary>
	[Serializable]
	public struct TraceUI
	{
		public ETraceUIType uiType;
		public Vector3 vOffset; // chache
		[NonSerializedAttribute]
		[HideInInspectorAttribute]
		public GameObject uiInstanced;

		private DynamicHelper _dynamicHelper;

		[HideInInspectorAttribute]
		public DynamicHelper dynamicHelper
		{
			// Caches the DynamicHelper on first access. Because TraceUI is a struct, the cache
			// lasts only when the property is read through the array element (myTraceUI[i]), not
			// through a copy. uiInstanced must be non-null here.
			get
			{
				if (null == _dynamicHelper)
				{
					_dynamicHelper = uiInstanced.GetComponent<DynamicHelper>();
				}
				return _dynamicHelper;
			}
		}
	}
	public TraceUI[] myTraceUI;

	/// <summary>
	/// Checks in this order: null gives false, the same actor gives true, and a missing teamInfo on
	/// either side gives false. Next, the two special tags on the other actor give false. Then
	/// individual play compares IDs, and otherwise team IDs are compared.
	/// </summary>
	public bool IsSameTeam(GameActor other)
	{
		if (other == null) return false;
		if (other == this)
			return true;

		if (teamInfo == null || other.teamInfo == null) return false;

		// PvP의 경우도 무조건 false
		if (other.tag == "InterActiveGuardObject" || other.tag == "SwissTeam")
			return false;

		// In individual play every actor counts as its own team, so only a match on actor ID or
		// network ID makes two actors allies.
		if (Util.IsIndividualPlay() && !Util.IsGameEngineDev())
		{
			if (iActorID == other.iActorID)
				return true;
			else if (uNetId == other.uNetId)
				return true;
			else
				return false;
		}


		if (teamInfo.iTeamID == other.teamInfo.iTeamID)
			return true;


		return false;
	}

	public bool IsMyPlayerTeam()
	{
		// Needs GameRegistry.MyCharacter to be set; the check is made from the local character's
		// side.
		GameCharacter controlled = Core.Singleton.Get<GameRegistry>().MyCharacter;
		return controlled.IsSameTeam(this);
	}
	/// <summary>
	/// True on the host, in single play, or in engine-dev runs; code that needs master authority
	/// checks this first.
	/// </summary>
	public virtual bool IsMaster()
	{
		//마스터 권한이 필요한 처리
		GameRegistry gameregistry = Core.Singleton.Get<GameRegistry>();
		if (gameregistry.IsHost())
			return true;
		if (Util.IsSinglePlay() || Util.IsGameEngineDev())
			return true;
		return false;
	}

	/// <summary>
	/// This and the other Is...Actor queries below return false here; derived actor classes
	/// override them to state their role.
	/// </summary>
	public virtual bool IsMyPlayerActor()
	{
		return false;
	}

	public virtual bool IsAIPlayerActor()
	{
		return false;
	}

	public virtual bool IsMercenaryPlayerActor()
	{
		return false;
	}

	public virtual bool IsFriendActor()
	{
		return false;
	}

	public virtual bool IsMySummonedActor()
	{
		return false;
	}

	public virtual bool IsOpponentPlayerActor()
	{
		return false;
	}

	public static GameActor toActor(GameObject targetObject)
	{
		if (null == targetObject)
			return null;
		GameActor actor = targetObject.GetComponent<GameActor>();
		return actor;
	}

	/// <summary>
	/// GetComponents(tinfo) already returns the given type and its subclasses, so the loop returns
	/// the first component found, or null.
	/// </summary>
	public static Component toActor(GameObject targetObject, Type tinfo)
	{
		if (null == targetObject)
			return null;

		Component[] cowns = targetObject.GetComponents(tinfo);
		foreach (Component c in cowns)
		{
			if (c.GetType() == tinfo)
			{
				return c;
			}
			else if (c.GetType().IsSubclassOf(tinfo))
			{
				return c;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns default(T) when the object is null or has no component of type T.
	/// </summary>
	public static T toActor<T>(GameObject targetObject)
	{
		if (null == targetObject)
			return default(T);

		object rt = targetObject.GetComponent(typeof(T));
		if (rt != null)
			return (T)rt;

		return default(T);
	}


	public Transform GetBoneTransform(string boneName)
	{
		return FindChildBoneRecursive(gameObject.transform, boneName);
	}

	/// <summary>
	/// The actor first takes the bone's world position and rotation, then is parented, so it lines
	/// up with the bone from the start.
	/// </summary>
	public void AttachTo(GameObject target, string attachTargetName)
	{
		if (null == target || attachTargetName == string.Empty)
			return;

		Transform attachTarget = FindChildBoneRecursive(target.transform, attachTargetName);
		if (null != attachTarget)
		{
			//update tranformation first;
			gameObject.transform.position = attachTarget.position;
			gameObject.transform.rotation = attachTarget.rotation;
			gameObject.transform.parent = attachTarget;
		}
	}

	/// <summary>
	/// Parents first and then zeroes the local offsets, so the other object sits exactly on the
	/// bone whatever its earlier pose.
	/// </summary>
	public void AttachObjectAt(GameObject other, string attachTargetName)
	{
		if (null == other || attachTargetName == string.Empty)
			return;

		Transform attachTarget = FindChildBoneRecursive(transform, attachTargetName);

		if (null != attachTarget)
		{ 
			other.transform.parent = attachTarget;
			other.transform.localPosition = Vector3.zero;
			other.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Depth-first search that returns the first match in pre-order. Each child's name is checked
	/// before its subtree is searched, and the search stops at the first subtree that returns a
	/// result.
	/// </summary>
	public Transform FindChildBoneRecursive(Transform tr, string findBoneName)
	{
		if (tr.name == findBoneName) return tr;

		Transform result = null;
		for (int i = 0; i < tr.childCount; ++i)
		{
			Transform child = tr.GetChild(i);
			if (child.name == findBoneName)
			{
				return child;
			}

			result = FindChildBoneRecursive(child, findBoneName);
			if (null != result)
				break;
		}

		return result;
	}

	public GameObject[] FindChildrenWithName(string findname)
	{
		List<GameObject> objlist = new List<GameObject>();

		FindChildrenWithNameRecursive(this.transform, findname, ref objlist);

		return objlist.ToArray();
	}

	/// <summary>
	/// Visits the whole subtree and collects every object with the name. The Contains check keeps
	/// one entry per object even if a node is reached twice.
	/// </summary>
	public void FindChildrenWithNameRecursive(Transform tr, string findname, ref List<GameObject> objlist)
	{
		if (tr.gameObject.name == findname && !objlist.Contains(tr.gameObject))
		{
			objlist.Add(tr.gameObject);
		}

		for (int i = 0; i < tr.childCount; i++)
		{
			FindChildrenWithNameRecursive(tr.GetChild(i), findname, ref objlist);
		}
	}


	public GameInfo GetGameInfo()
	{
		return GameEngine.instance.currentGameinfo;
	}

	/// <summary>
	/// Returns the cached LevelInfo if there is one. Otherwise it takes the first LevelInfo in the
	/// scene, skipping inactive ones in the editor, and caches it on the game info so later calls
	/// avoid the scene search.
	/// </summary>
	public LevelInfo GetLevelInfo()
	{
		if (GetGameInfo().currentLevelInfo != null)
			return GetGameInfo().currentLevelInfo;
		// Get the game state normally constructed by level.
		// do not allocate state as dynamic.
		LevelInfo[] levelinfoarray = GameObject.FindObjectsOfType<LevelInfo>();
		for (int i = 0; i < levelinfoarray.Length; i++)
		{
			if (Application.isEditor && !levelinfoarray[i].gameObject.activeInHierarchy)
				continue;
			GetGameInfo().currentLevelInfo = levelinfoarray[i];
			return levelinfoarray[i];
		}
		return null;
	}


	//provide calcalated vector3 of grounds.
	public Vector3 GroundLocation(float radius)
	{
		return GroundLocation(position, radius);
	}

	/// <summary>
	/// Casts a ray straight down up to 1000 units against the ground layer mask; if nothing is hit,
	/// the start position is returned unchanged.
	/// </summary>
	public Vector3 GroundLocation(Vector3 baseposition, float radius)
	{
		RaycastHit hitResult;
		if (Physics.Raycast(baseposition, Vector3.down, out hitResult, 1000.0f, GameRayCheckLayer.GroundLayerMask))
			return hitResult.point;

		return baseposition; // neither
	}

	/// <summary>
	/// Casts from the named bone when it exists. An empty name or a missing bone falls back to the
	/// actor's own position, and a miss returns the actor position rather than the bone position.
	/// </summary>
	public Vector3 GroundLocation(string checkbonename, float radius = 0.0f)
	{
		if (checkbonename == string.Empty) return GroundLocation(radius);

		Transform check = GetBoneTransform(checkbonename);
		if (null == check) return GroundLocation(radius);

		RaycastHit hitResult;
		if (Physics.Raycast(check.position, Vector3.down, out hitResult, 1000.0f, GameRayCheckLayer.GroundLayerMask))
			return hitResult.point;

		return position; // neither
	}

	
	/// <summary>
	/// Returns true only when inst holds a usable result. inst stays null for a null target or
	/// damage info, but it can already be created when a later rule rejects the hit, so callers
	/// must check the return value.
	/// </summary>
	public virtual bool ExecuteAttack(GameActor target, DamageInfoStruct damageinfo, Vector3 vHitPosition, Vector3 vHitNormal, EHitBox ehitbox, HitBox hitboxcomp, string bonename, out DamageInstance inst, bool bIgnoreStats)
	{
		inst = null;
		if (null == target || null == damageinfo)
			return false;

		if (target.IsDead() || target.bShieldState)
			return false;

		// Only a hit box type was supplied, so the first HitBox on this actor with that type is
		// looked up.
		if (null == hitboxcomp && ehitbox != EHitBox.None)
		{
			hitboxcomp = ToHitBoxComp(ehitbox);
		}

		//Standard calculated
		//register attacker information
		inst = new DamageInstance();
		// Damage is credited to the root of the ownership chain; for example, a projectile owned
		// by a weapon owned by a character reports the character.
		inst.attackerTop = GetTopAttacker(); // for character
		inst.eDamageType = damageinfo.eDamageType; // override damage type
		SetupAttackerParam(ref inst);
		// The integer Range excludes its maximum, so the seed is 0 to 4999.
		inst.Seed = UnityEngine.Random.Range(0, 5000); // Seed
		inst.vHitPosition = vHitPosition;
		inst.vHitNormal = vHitNormal;
		inst.eHitBoxAttacked = ehitbox;
		inst.hitBox = hitboxcomp;



		// PvP 의 경우
		if (target.tag == "SwissTeam")
		{
			// A target tagged SwissTeam can be damaged only when it is a CharacterBot hit by the
			// local player. The attacker also needs a Weapon with Raycast or Projectile fire type,
			// or a non-Weapon attacker weapon together with a projectile; every other case returns
			// false.
			if (target is CharacterBot)
			{
				if (inst.attackerTop.IsMyPlayerActor() == false)
					return false;
				if (inst.attackerWeapon != null)
				{
					if (inst.attackerWeapon is Weapon)
					{
						var weapon = (Weapon)inst.attackerWeapon;
						if (weapon.eFireType != Weapon.EFireType.Raycast && weapon.eFireType != Weapon.EFireType.Projectile)
							return false;
					}
					else if (inst.attackerProjectile == null)
						return false;
				}
				else
					return false;
			}
			else
				return false;
		}


		// 적대 행위가 아닐시 Damage 대상에서 제외
		if (target.tag == "InterActiveGuardObject" && inst.attackerTop.tag == "Monster")
		{
			// When the attacking monster is not itself the weapon, attackerWeapon is cast to
			// Weapon. A sniper weapon then sets a flat damage amount and returns before
			// DamageCalculator runs.
			if (inst.attackerTop != inst.attackerWeapon)
			{
				// 웨폰을 든 몬스터의 공격
				Weapon weapon = (Weapon)inst.attackerWeapon;
				// 몬스터가 저격총으로 공격하면, 무조건 100000 데미지.
				if (weapon.eType == EWeaponType.Sniper)
				{

					inst.fDamageAmount = 100000f;
					return true;
				}
			}
		}


		// A hit without a HitBox component never counts as a weak point.
		bool bHitPointWeak = hitboxcomp != null ? hitboxcomp.bWeakPoint : false;

		//#1 hit box type base damage reduce
		float ratio = 1.0f;
		if (hitboxcomp != null)
		{
			int hitboxindex = (int)hitboxcomp.eHitBoxType;
			// Only hit box types 0 to 3 have a configured ratio; higher types keep the ratio of
			// 1.0.
			if (hitboxindex < 4)
			{
				// Assume PvE
				ratio = hitboxRatio[hitboxindex].damageRatio;
			}
		}
		// DamageCalculator fills the remaining damage fields of inst from the target, the
		// weak-point flag and the ratio.
		DamageCalculator.CalcDamage(ref inst, target, damageinfo, bHitPointWeak, bIgnoreStats, ratio);
		return true;
	}

	/// <summary>
	/// The write order (network IDs, flags, types, amount, weapon and projectile actor IDs with -1
	/// for none, hit box index, position, victim actor ID) must match what the receiver reads.
	/// </summary>
	protected void _SendDamageInfo(GameActor attacker, GameActor attacked, DamageInstance damage)
	{
		// 공격자가 가해자 Actor
		GameNet gameNet = Core.Singleton.Get<GameNet>();
		Packet outpacket = gameNet.TCP.GetPacketForSend();

		outpacket.Write(attacker.uNetId);

		outpacket.Write(attacked.uNetId);
		outpacket.Write(damage.DamageFlag);
		outpacket.Write((byte)damage.eDamageType);
		outpacket.Write((byte)damage.eHitBoxAttacked);
		outpacket.Write((float)damage.fDamageAmount);
		if (damage.attackerWeapon != null)
			outpacket.Write(damage.attackerWeapon.iActorID);
		else
			outpacket.Write(-1);
		if (damage.attackerProjectile != null)
			outpacket.Write(damage.attackerProjectile.iActorID);
		else
			outpacket.Write(-1);

		int hitboxIndex = -1;
		if (null != damage.hitBox)
			hitboxIndex = damage.hitBox.arrayIndex;
		outpacket.Write(hitboxIndex);
		outpacket.Write(damage.vHitPosition);

		// Although named attackerID, this holds the attacked actor's ID.
		int attackerID = attacked.iActorID;
		if (attacked is GameCharacter)
		{
			GameCharacter gameChar = attacked as GameCharacter;
			if (gameChar.Controller is SummonDroneAIController)
				return;
		}

		outpacket.Write(attackerID);

		// The packet is sent only here. The drone-controller return above leaves without writing
		// the last field and without sending.
		gameNet.TCP.SendPacket(28);
	}

	/// <summary>
	/// This function is the effective in multiplay.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="owner"></param>
	/// <param name="damage"></param>
	public void _ProcessAttacked_MultiPlay<T>(GameCharacter owner, T attacked, DamageInstance damage) where T : GameActor
	{
		// Invincible characters take no networked damage at all.
		if (attacked is GameCharacter)
		{
			GameCharacter gameAttacked = attacked as GameCharacter;
			if (gameAttacked.Invincible)
				return;
		}

		// Particular auth is in PvP mode.
		if (Util.IsPVPModePlay())
		{
			//was getting calls from both host and client in PVP case so added this to stop loss
			if (owner.GamePlayerStatus == ePlayerStatus.Mine)
			{
				// Only the local player's side reports its own hits, so one hit is not sent twice.
				_SendDamageInfo(owner, attacked, damage);
			}
			else if (owner.GamePlayerStatus == ePlayerStatus.AI)
			{
				// A drone sends its hits unless the victim has the same actor ID as the drone; it
				// never falls through to the host check below.
				var ctrl = owner.Controller as SummonDroneAIController;
				if (ctrl != null)
				{
					//for owner send damage back to server when he hits his own drones
					if (attacked.iActorID != owner.iActorID)
						_SendDamageInfo(owner, attacked, damage);
					return;
				}

				// Any other AI actor's hits are reported only by the host.
				if (Core.Singleton.Get<GameRegistry>().IsHost())
				{
					_SendDamageInfo(owner, attacked, damage);
				}
			}
		}
	}

	// I'll be hit !
	public virtual void OnAttacked(GameActor attacker, DamageInstance dmgInstance, bool bNetWork = false)
	{
		if (null == dmgInstance)
			return;

		// A non-zero Critical bit in DamageFlag marks a critical hit.
		bool bCritical = (dmgInstance.DamageFlag & (int)EDamageFlag.Critical) > 0;
		// I'll receive damage

		if (bNetWork)
		{
			// In co-op, network damage is subtracted locally like a local hit. In other modes the
			// sender's resulting health is applied directly, so both sides end up with the same
			// value.
			if (Util.IsCoopModePlay())
				ModifyHealth(-1.0f * dmgInstance.fDamageAmount);
			else
				SetCurrentHealth(dmgInstance.fCurrentHealth); // 넷웍 때문에 있음.
		}
		else
		{
			ModifyHealth(-1.0f * dmgInstance.fDamageAmount);
		}


		//After Damage Effects
		HitEffect(dmgInstance, bCritical, true, dmgInstance.IsHitWeakPoint());

		// set attacker as my damage maker
		SetDamageScore(attacker, dmgInstance.fDamageAmount);
	}

	/// <summary>
	/// Base version only sets the top attacker; derived attackers also fill the weapon and
	/// projectile fields that ExecuteAttack and _SendDamageInfo read.
	/// </summary>
	public virtual void SetupAttackerParam(ref DamageInstance inst)
	{
		inst.attackerTop = GetTopAttacker();
	}

	/// <summary>
	/// Applies the same health change as OnAttacked but without hit effects or damage score.
	/// </summary>
	public virtual void OnAttackedParasite(GameActor attacker, DamageInstance dmgInstance, bool bNetWork = false)
	{
		if (null == dmgInstance)
			return;
		if (bNetWork)
		{
			if (Util.IsCoopModePlay())
				ModifyHealth(-1.0f * dmgInstance.fDamageAmount);
			else
				SetCurrentHealth(dmgInstance.fCurrentHealth); // 넷웍 때문에 있음.
		}
		else
		{
			ModifyHealth(-1.0f * dmgInstance.fDamageAmount);
		}
	}

	public virtual bool HitLevelObject(GameObject hitObject, Vector3 hitPosition, Vector3 hitNormal, DamageInfoStruct dmgInfo)
	{
		if (hitObject == null)
			return false;


		// The hit object must have a Collider; its shared physics material chooses the effect and
		// sound.
		inGameScene.IngameEffect.SpawnEffect(hitObject.GetComponent<Collider>().sharedMaterial, hitPosition, hitNormal);
		bool highVolume = inGameScene.IngameEffect.IsHighVolumeLevelObejct(hitObject.name);
		inGameScene.IngameEffect.SpawnSound(hitObject.GetComponent<Collider>().sharedMaterial, hitPosition, highVolume);
		return true;
	}


	public HitBox ToHitBoxComp(EHitBox ehitbox)
	{
		// not always hit by HitBox;
		if (hitBoxArray == null)
			return null;

		for (int i = 0; i < hitBoxArray.Length; ++i)
		{
			if (hitBoxArray[i].eHitBoxType == ehitbox)
				return hitBoxArray[i];
		}

		return null;
	}

	/// <summary>
	/// Recurses up OwnerActor links; an actor with no owner is its own top attacker.
	/// </summary>
	public GameActor GetTopAttacker()
	{
		if (OwnerActor == null)
			return this;
		return OwnerActor.GetTopAttacker();
	}

	public virtual void NotifyAttackBoxTouched(GameActor attacked, EHitBox hitBoxType)
	{
	}

	//Impelment.. it's optional
	public virtual Vector3 AimFrom()
	{
		return collisionCenter;
	}

	//When I saw attack, how to do this
	public virtual void AttackedSimulated(DamageInstance dmgInstance)
	{
		if (null == dmgInstance)
			return;

		bool bCritical = (dmgInstance.DamageFlag & (int)EDamageFlag.Critical) > 0;
		HitEffect(dmgInstance, bCritical, true, dmgInstance.IsHitWeakPoint());



	}



	public virtual void HitEffect(DamageInstance dmgInstance, bool bCritical, bool bDamageTxt, bool bWeakPoint)
	{
		if (null == dmgInstance)
			return;

		// Floating feedback is shown only on actors other than the local player; the local player
		// only hears the "Hit" sound.
		if (!IsMyPlayerActor())
		{
			fHpBarRemainAddTime = 0;
			DynamicUI.instance.AimEffectSet();

			if (bDamageTxt)
			{
				// Damage numbers appear only for hits made by the local player's team.
				if (null != dmgInstance.attackerTop && dmgInstance.attackerTop.IsMyPlayerTeam())
					DynamicUI.instance.CreateDamageText(dmgInstance.vHitPosition, dmgInstance.fDamageAmount, bCritical, bWeakPoint, dmgInstance.attackerTop.IsMyPlayerActor());
			}

			if (dmgInstance.hitBox != null && dmgInstance.hitBox.OwnerActor != null)
			{
				var hitMechChar = dmgInstance.hitBox.OwnerActor.GetComponent<MechCharacter>();
				if (hitMechChar != null)
				{
					// The high-volume flag is true only when the hit box belongs to a
					// MechCharacter with the Monster role.
					if (hitMechChar.eActorRole == ActorRole.Monster)
					{
						inGameScene.IngameEffect.SpawnSound(eActorImpactEffect, dmgInstance.vHitPosition, true);
					}
					else
					{
						inGameScene.IngameEffect.SpawnSound(eActorImpactEffect, dmgInstance.vHitPosition, false);
					}
				}
				else
				{
					inGameScene.IngameEffect.SpawnSound(eActorImpactEffect, dmgInstance.vHitPosition, false);
				}
			}
		}
		else
		{
			PlaySoundSF("Hit");
		}
	}

	public void SetDamageScore(GameActor attacker, float damageAmount)
	{
	}

	// when attack
	public virtual void NotifyShot()
	{

	}

	public virtual void DamageAction()
	{

	}

	public virtual bool IsCloacking()
	{
		return false;
	}

	//HealthChange
	public void ModifyHealth(float amount)
	{
		// Adds to health; negative amounts are damage. The value is not clamped here, and the
		// change is broadcast and also sent to this actor.
		fHealth_s += amount;


		if (null == HealthChangeEvent)
			HealthChangeEvent = new ActorEvent(EActorEvent.HealthChanged);

		HealthChangeEvent.floatVar1 = fHealth_s;
		SendActorEvent(HealthChangeEvent, this, true);
	}

	public void SetCurrentHealth(float health)
	{
		fHealth_s = health;


		if (null == HealthChangeEvent)
			HealthChangeEvent = new ActorEvent(EActorEvent.HealthChanged);

		HealthChangeEvent.floatVar1 = fHealth_s;
		SendActorEvent(HealthChangeEvent, this, true);
	}


	public virtual bool IsDead()
	{
		// Health of exactly 0 counts as dead.
		return fHealth_s <= 0.0f;
	}

	/// <summary>
	/// Shifts each axis once by 360 degrees toward the -180 to 180 range. For example, 270 becomes
	/// -90 and 370 becomes 10, while 600 becomes 240 because only one shift is made.
	/// </summary>
	public void NomalizeEuler(ref Vector3 eulerVec)
	{
		if (eulerVec.x > 180.0f)
			eulerVec.x -= 360.0f;
		if (eulerVec.x < -180.0f)
			eulerVec.x += 360.0f;

		if (eulerVec.y > 180.0f)
			eulerVec.y -= 360.0f;
		if (eulerVec.y < -180.0f)
			eulerVec.y += 360.0f;

		if (eulerVec.z > 180.0f)
			eulerVec.z -= 360.0f;
		if (eulerVec.z < -180.0f)
			eulerVec.z += 360.0f;
	}

	/// <summary>
	/// An index of -1 picks a random aim point. A null array, an out-of-range index or a null entry
	/// all end in the catch or fall through, returning collisionCenter.
	/// </summary>
	public Vector3 GetAimTarget(int index = -1)
	{
		try
		{
			if (aimTargetTr.Length != 0)
			{
				if (index == -1)
					index = UnityEngine.Random.Range(0, aimTargetTr.Length);

				if (null != aimTargetTr[index])
					return aimTargetTr[index].position;
			}
		}
		catch
		{
		}

		return collisionCenter;
	}

	private void Awake()
	{
		AwakeActor();

		// AwakeActor runs before inGameScene is set, so AwakeActor overrides cannot use
		// inGameScene.
		inGameScene = Core.ScenePresenter as InGameScene;
	}

	private void Start()
	{
		// Disabling the component stops Update and ActorTick until _Start turns it back on.
		// SetHitBoxArray still runs now, before StartActor.
		enabled = false;
		StartCoroutine(_Start());
		SetHitBoxArray();
	}

	private IEnumerator _Start()
	{
		// Waits one frame so other objects finish their own Start before StartActor runs.
		yield return null; // slightly increase safe
		enabled = true;

		StartActor();
	}

	private void OnDestroy()
	{
		OnActorDestroy();
	}

	public virtual void DestroyEffect()
	{
	}

	private void Update()
	{
		ActorTick(Time.deltaTime, Time.time);
	}

	/// <summary>
	/// Health is set from the current Status first. Then every component on this object and its
	/// children is told "SpawnCompleted", and having no receiver is not an error.
	/// </summary>
	public virtual void PostSpawned() //after spawned
	{
		InitHealth();
		gameObject.BroadcastMessage("SpawnCompleted", SendMessageOptions.DontRequireReceiver);
	}

	//Do not calculate health at awake
	public virtual void AwakeActor()
	{
		if (gameObject.GetComponent<Collider>() != null)
		{
			// The collider's world-space bounds height is halved and used as the offset for
			// collisionCenter.
			fOffsetCollisionCenter = gameObject.GetComponent<Collider>().bounds.max.y - gameObject.GetComponent<Collider>().bounds.min.y;
			fOffsetCollisionCenter = fOffsetCollisionCenter * 0.5f;
		}
	}

	public void InitHpUI(string nickName, bool bMyTeam)
	{
		if (null == DynamicUI.instance)
			return;


		if (null == myTraceUI)
			return;


		// Entries that already have a UI instance are skipped, so repeated calls create no
		// duplicates.
		for (int i = 0; i < myTraceUI.Length; i++)
		{
			if (null != myTraceUI[i].uiInstanced)
				continue;

			switch (myTraceUI[i].uiType)
			{
				case ETraceUIType.HP:
					myTraceUI[i].uiInstanced = DynamicUI.instance.CreateDynamicUI(myTraceUI[i].uiType);
					if (null != myTraceUI[i].uiInstanced)
					{
						// The HP bar follows the "Bip001 HeadNub" bone when it exists, or the
						// actor root otherwise.
						Transform target = GetBoneTransform("Bip001 HeadNub");
						if (target == null)
							target = this.transform;

						myTraceUI[i].dynamicHelper.InitUI(nickName, bMyTeam, target, myTraceUI[i].vOffset);
					}

					break;

				case ETraceUIType.Warning:
					myTraceUI[i].uiInstanced = DynamicUI.instance.CreateDynamicUI(myTraceUI[i].uiType);
					break;
			}
		}
	}

	//Init Health only relevant on character class
	protected virtual void StartActor()
	{
		// Fetched one frame after Start; the sound methods that read _soundManager expect
		// StartActor to have run.
		_soundManager = Core.Presenter.Get<SoundManager>();
		_eventSound = GetComponent<EventSound>();
	}

	private void SetHitBoxArray()
	{
		// Each HitBox's position in this array is its arrayIndex, which is used when damage is
		// sent.
		hitBoxArray = gameObject.GetComponentsInChildren<HitBox>();

		if (null != hitBoxArray)
		{
			for (int i = 0; i < hitBoxArray.Length; i++)
			{
				hitBoxArray[i].arrayIndex = i;
			}
		}


		hitboxRatio = new HitBoxRatio[4];
		var factory = Core.Presenter.Get<GameFactory>();
		var config = factory.GetFactoryItem<dfGameConfigure>(0);

		// Ratios come from game configuration item 0 of the factory and replace the array
		// allocated just above.
		hitboxRatio = config.hitboxRatio;
	}


	protected virtual void OnActorDestroy()
	{
		// Destroys the floating UI objects, which are separate objects and would otherwise stay in
		// the scene.
		if (myTraceUI != null)
		{
			for (int i = 0; i < myTraceUI.Length; i++)
			{
				if (myTraceUI[i].uiInstanced != null)
					Destroy(myTraceUI[i].uiInstanced);
			}
		}


		// Unregisters the actor from the current game info.
		if (null != GetGameInfo())
			GetGameInfo().RemoveActor(this);
	}

	protected virtual void ActorTick(float timeDelta, float timeCurrent)
	{
		//Actor Tick
	}

	protected void UpdateHpUI()
	{
		if (null == myTraceUI)
			return;

		for (int i = 0; i < myTraceUI.Length; i++)
		{
			if (null == myTraceUI[i].uiInstanced || myTraceUI[i].dynamicHelper == null)
				continue;

			switch (myTraceUI[i].uiType)
			{
				case ETraceUIType.HP:
					// Needs Status to be set, since the maximum health is read from it.
					myTraceUI[i].dynamicHelper.UpdateUI(bTarget, fHealth_s, Status.MaxHealth_s);


					//HpBarSetting
					fHpBarRemainAddTime += Time.deltaTime;
					// The timer grows by one frame time on every call for each HP entry, and
					// bTarget is cleared once it passes 0.2 seconds.
					if (fHpBarRemainAddTime > HPBAR_UPDATE_TIME)
					{
						bTarget = false;
						fHpBarRemainAddTime = 0;
					}

					break;

				default:
				case ETraceUIType.Warning:

					break;
			}
		}
	}

	public virtual void SetTeam(TeamInfo info)
	{
		// On a team change, the actor is removed from the old team's actorTeamMember list.
		if (teamInfo != null && teamInfo != info)
		{
			teamInfo.actorTeamMember.Remove(this);
		}

		teamInfo = info;
		// info must not be null, because its team ID is read right away.
		TeamID = teamInfo.iTeamID;
		if (false == teamInfo.actorPlayers.Contains(this) && eActorRole == ActorRole.Player)
			teamInfo.actorPlayers.Add(this);

		// Inventory actors and their subclasses are kept out of the member list.
		if (false == teamInfo.actorTeamMember.Contains(this) && !IsSameOrSubClass(typeof(InventoryActor))) // inventory actor not managed 
			teamInfo.actorTeamMember.Add(this);



		// Monsters and boss monsters are also kept in their own team lists, and the Contains
		// checks stop duplicates.
		if (eActorRole == ActorRole.Monster && false == teamInfo.actorMonsters.Contains(this))
			teamInfo.actorMonsters.Add(this);
		else if (eActorRole == ActorRole.BossMonster && false == teamInfo.actorBoss.Contains(this))
			teamInfo.actorBoss.Add(this);

		// notify changed to gameinfo state
		GetGameInfo().OnTeamInfoChanged(true, this, teamInfo);
	}

	public int GetTeamID()
	{
		if (null == teamInfo)
			return -1;

		return teamInfo.iTeamID;

	}

	public void SendActorEvent(ActorEvent eventObject, GameActor targetActor, bool bBroadCast = false, bool bLocalOnly = false)
	{
		if (eventObject == null)
			return;
		// The sender is stamped before delivery; a broadcast reaches ActorEventListener first,
		// then the target actor.
		eventObject.senderActor = this;
		if (bBroadCast)
			ActorEventListener.OnActorEvent(eventObject);

		if (targetActor != null)
			targetActor.OnActorEvent(eventObject);
	}

	public void SendActorEvent(EActorEvent eventCode)
	{
		ActorEventListener.OnActorEvent(eventCode);
	}


	public virtual void OnActorEvent(ActorEvent eventfromactor)
	{
		if (eventfromactor == null)
			return;

		switch (eventfromactor.eEventID)
		{
			case EActorEvent.HealthChanged:
				// Takes the reported health. If it is above the status maximum, both maximum and
				// current status health are raised to its whole part; for example, 150.7 with a
				// max of 100 makes both 150.
				fHealth_s = eventfromactor.floatVar1;
				if (hasStatus && fHealth_s > Status.MaxHealth_s)
				{
					int checkExceedValue = (int)fHealth_s;
					Status.MaxHealth_s = checkExceedValue;
					Status.Health_s = checkExceedValue;
				}
				break;
		}
	}

	/// <summary>
	/// True when descendant equals basetype or derives from it.
	/// </summary>
	public bool IsSameOrSubClass(Type basetype, Type descendant)
	{
		return descendant.IsSubclassOf(basetype) || (basetype == descendant);
	}


	public bool IsSameOrSubClass(Type basetype)
	{
		Type type = GetType();
		return type.IsSubclassOf(basetype) || (basetype == type);
	}

	public virtual Status CreateStatus()
	{
		return new Status();
	}

	public virtual void OnStatusChanged()
	{
	}

	/// <summary>
	/// The base values are copied into a Status owned by this actor, so later changes to
	/// statusValue do not affect it; stats are then recalculated.
	/// </summary>
	public void SetBaseStatus(Status statusValue)
	{
		if (null == statusValue)
			return;

		if (null == BaseStatus)
		{
			BaseStatus = CreateStatus();
			BaseStatus.CopyFrom(statusValue);
		}
		else
		{
			BaseStatus.CopyFrom(statusValue);
		}

		RecalcStatus();
	}

	/// <summary>
	/// Rebuilds stats from scratch each time: clear, copy the base values, then add EquipStatus and
	/// ModStatus, then call OnStatusChanged.
	/// </summary>
	public void RecalcStatus()
	{
		if (CurrentStatus == null)
			CurrentStatus = CreateStatus();

		CurrentStatus.Clear();

		if (BaseStatus != null)
			CurrentStatus.CopyFrom(BaseStatus);

		// Accumulate
		CurrentStatus.Accumulate(new Status[] { EquipStatus, ModStatus });
		OnStatusChanged();
	}

	/// <summary>
	/// Copies into an AI_Status owned by this actor; a null argument leaves the current values
	/// unchanged.
	/// </summary>
	public void SetBaseAI_Status(AI_Status statusValue)
	{
		if (null == statusValue)
			return;

		if (null == BaseAI_Status)
		{
			BaseAI_Status = new AI_Status();
			BaseAI_Status.CopyFrom(statusValue);
		}
		else
		{
			BaseAI_Status.CopyFrom(statusValue);
		}
	}

	/// <summary>
	/// First takes the old armors' abilities out of actorAbilities, then copies the new array and
	/// adds each new ability once. The ability list is then reapplied, so stats always match the
	/// equipped armor. armorArray must not be null.
	/// </summary>
	public void SetupArmors(ActorArmor[] armorArray)
	{
		// removed previous equiped armors.
		if (armors != null)
		{
			foreach (ActorArmor removeArmor in armors)
			{
				if (removeArmor == null) continue;
				if (removeArmor.armorAbilities != null)
				{
					foreach (Ability removeAbility in removeArmor.armorAbilities)
					{
						if (actorAbilities.Contains(removeAbility))
							actorAbilities.Remove(removeAbility);
					}
				}
			}
		}
		armors.Initialize(); // clear
		armors = new ActorArmor[armorArray.Length];
		armorArray.CopyTo(armors, 0);

		// applied current armor
		if (armors != null)
		{
			foreach (ActorArmor armor in armors)
			{
				if (null == armor) continue;
				foreach (Ability ability in armor.armorAbilities)
				{
					if (null == ability) continue;

					if (!actorAbilities.Contains(ability))
						actorAbilities.Add(ability);
				}
			}
		}

		ApplyActorAbilities();
	}

	/// <summary>
	/// Adds every ability, duplicates included, then rebuilds EquipStatus and stats.
	/// </summary>
	public void SetupAbilities(Ability[] abilityarray)
	{
		for (int i = 0; i < abilityarray.Length; ++i)
		{
			actorAbilities.Add(abilityarray[i]);
		}

		ApplyActorAbilities();
	}

	/// <summary>
	/// Only adds to the list; EquipStatus and stats stay unchanged until ApplyActorAbilities is
	/// called.
	/// </summary>
	public void AddAbility(EAbilityType type, float value)
	{
		Ability obj = new Ability();
		obj.eAbility = type;
		obj.Value = value;
		obj.Value_s = value;
		actorAbilities.Add(obj);

		return;
	}

	/// <summary>
	/// EquipStatus is rebuilt from the full current ability list, and then RecalcStatus folds it
	/// into the current Status.
	/// </summary>
	public void ApplyActorAbilities()
	{
		if (null == EquipStatus)
			EquipStatus = CreateStatus();

		EquipStatus.Clear();

		EquipStatus.ApplyAbility(actorAbilities.ToArray());
		RecalcStatus();
	}

	public void InitHealth()
	{
		if (hasStatus)
		{
			// Does nothing when no Status exists yet, so SetBaseStatus or RecalcStatus must run
			// first for health to come from stats.
			float max_health = Status.MaxHealth_s;
			fHealth_s = max_health;
			backUpfHealth_s = fHealth_s;
		}
	}

	public void InitHealth(float hp)
	{
		fHealth_s = hp;
		backUpfHealth_s = fHealth_s;
		if (hasStatus)
		{
			// The status fields are whole numbers, so 99.9 becomes 99 here while fHealth_s keeps
			// 99.9.
			Status.Health_s = (int)hp;
			Status.MaxHealth_s = (int)hp;
			Status.Health = Status.Health_s;
			Status.MaxHealth = Status.MaxHealth_s;
		}

	}

	public virtual void Restart() //do restart
	{
	}

	/// <summary>
	/// Plays the tagged sound at the actor's position, only when the source has a clip and is
	/// active and enabled.
	/// </summary>
	public void PlaySoundSF(string tag)
	{
		AudioSource source = null;

		if (null != _eventSound)
		{
			source = _eventSound.GetAudioSource(tag);
			if (null != source)
			{
				if (null == source.clip)
					return;

				source.transform.position = transform.position;
				if (source.isActiveAndEnabled)
				{
					source.Play();
				}
			}
		}
	}

	public void Play2DSoundSF(string tag)
	{
		AudioSource source = null;

		if (null != _eventSound)
		{
			source = _eventSound.GetAudioSource2D(tag);
			if (null != source)
			{
				source.transform.position = transform.position;
				source.Play();
			}
		}
	}

	public void Play2DSoundPitchRandomSF(string tag, bool bfusilade)
	{
		AudioSource source = null;

		if (null != _eventSound)
		{
			// When no 2D "firestart" source exists, the method falls back to the "fire" sound.
			if (tag == "firestart")
			{
				source = _eventSound.GetAudioSource2D(tag);
				if (null == source)
				{
					tag = "fire";
				}
			}

			if (tag == "fireloop")
			{
				if (null == _loopshotsound)
				{
					_loopshotsound = _eventSound.GetAudioSource2D(tag);
					// The set volume is read once, when the source is first fetched, so a stop
					// that sets it to 0 does not change this stored value.
					if (null != _loopshotsound)
						_loopshotvolume = _loopshotsound.volume;
				}

				if (null != _loopshotsound)
				{

					// Pitch varies between 0.95 and 1, and volume between 0.2 below the stored
					// level and the stored level itself.
					float pitch = UnityEngine.Random.Range(0.95f, 1f);
					float volume = UnityEngine.Random.Range(_loopshotvolume - 0.2f, _loopshotvolume);

					_loopshotsound.transform.position = transform.position;
					_loopshotsound.pitch = pitch;
					_loopshotsound.volume = volume;
					_loopshotsound.velocityUpdateMode = AudioVelocityUpdateMode.Auto;
					// The loop restarts only when it is not already playing and neither effect nor
					// cut-scene mute is on.
					if (!_loopshotsound.isPlaying && !_soundManager._EffectMute && !_soundManager._CutSceneMute)
					{
						_loopshotsound.Play();
					}

					// The volume goes back to the stored level right after Play, so the next call
					// randomizes from the same base.
					_loopshotsound.volume = _loopshotvolume;
				}
			}
			else
			{
				source = _eventSound.GetAudioSource2D(tag);
				if (null != source)
				{
					// The configured volume is read here and restored after Play, so repeated
					// calls do not keep lowering it.
					float _volume = source.volume;

					float pitch = UnityEngine.Random.Range(0.95f, 1f);
					float volume = UnityEngine.Random.Range(_volume - 0.2f, _volume);

					source.transform.position = transform.position;
					source.pitch = pitch;
					source.volume = volume;
					source.velocityUpdateMode = AudioVelocityUpdateMode.Auto;
					if (!_soundManager._EffectMute && !_soundManager._CutSceneMute)
					{
						source.Play();
					}

					source.volume = _volume;
				}
			}
		}

	}

	public void StopSoundSF(string tag)
	{
		AudioSource source = null;

		if (null != _eventSound)
		{
			if ("fireloop" == tag)
			{
				if (null != _loopshotsound)
				{
					_loopshotsound.Stop();
					// The cached loop source is stopped and muted, and the tagged 2D or 3D source
					// is then stopped as well.
					_loopshotsound.volume = 0;
				}

				if (null == source)
				{
					source = _eventSound.GetAudioSource2D(tag);

					if (null == source)
						source = _eventSound.GetAudioSource(tag);
				}

				if (null != source)
				{
					source.Stop();
				}
			}
			else
			{
				// Looks for a 2D source first and falls back to the 3D source with the same tag.
				if (null == source)
				{
					source = _eventSound.GetAudioSource2D(tag);

					if( null == source )
						source = _eventSound.GetAudioSource(tag);
				}

				if (null != source)
				{
					source.Stop();
				}
			}
		}
	}

	public virtual void SpecialBuffExcute(DeBuffSpecial debuff)
	{
		
	}
}
