/*
 * Holds the ammo, fire-rate, spread and recoil state of one equipped weapon and turns fire
 * commands into hits. StartFire sets InFireState, then LateUpdate calls UpdateFire every frame,
 * and UpdateFire calls Fire either once (single and burst modes) or repeatedly at fFireInterval.
 * Fire dispatches on eFireType to a raycast (InstantFire), a pooled projectile (SpawnProjectile)
 * or RadiationFire, and the instant and projectile paths call PostFire when an owner is set,
 * spending a round and restarting the muzzle flash. OnStatusChanged copies the WeaponStatus values
 * into the fields these paths read, Reload moves rounds from iAmmunReserv into iRemainAmmun, and
 * Equip attaches the model to the owner's arm or sheath bone.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.Utility;

/* [아이템-무기] - 설명 :
 * 무기의 속성을 설정해 주고 무기의 모든 기능을 정의 합니다.
 * 
 * [아이템-무기] - 사용법 : 
 *  # 무기 속성설정으로 사용됩니다.	              
 */
public class Weapon : InventoryActor
{
  	[HideInInspector]
        public int			iProjectileIndex	=	-1;

    // 무기 지정 슬롯 
    public EWeaponSlot          eWeaponSlot;
    /// <summary>
    /// Overwritten by OnStatusChanged; read for the shotgun spread exception, as the index into the
    /// mode's ammoIncreaseRate table, and for the monster sniper damage override on guard objects.
    /// </summary>
    public EWeaponType			eType				=	EWeaponType.None;

	/// <summary>
	/// Raycast is an alias with the same value as InstantHit. Fire has cases only for InstantHit,
	/// Projectile and Radiation, so Slash and Circle spawn no shot there.
	/// </summary>
	[System.Serializable]
	public enum EFireType
	{
		InstantHit,	// lazer
		Projectile,
		Radiation,	// flamethrower
		Slash,		//radius Slash
		Circle,
		Raycast = InstantHit
	}

	/// <summary>
	/// Not taken from the status, so it stays as serialized; it picks the Fire path and, in
	/// OnStatusChanged, the vibration type.
	/// </summary>
	public EFireType    eFireType;

    #region< 투사체 관련 >
    [HideInInspector]
    public dfProjectileInfo projectileInfo; // 투사체 정보
    #endregion

    /// <summary>
    /// Layers hit by the InstantFire raycast for every pellet.
    /// </summary>
    public LayerMask rayLayerMask = (LayerMask)GameRayCheckLayer.DefaulWeaponInstantHitMask;

	/// <summary>
	/// Starts as an empty array so SetupWeaponParts can loop over the previous parts without a null
	/// case.
	/// </summary>
	[System.NonSerialized]
	public WeaponPart[] 	weaponParts			=	new WeaponPart[0];	// this weapon parts

    /// <summary>
    /// Fire-timing accumulator for automatic modes; StartFire seeds it with fFireInterval so the
    /// first UpdateFire shoots at once.
    /// </summary>
    private float remainInitFireDelay;                          // 첫번째 발사가 일어나는 데 걸리는 시간

    // 몬스터가 존재하는 상태에서 발사 명령이 있을 때 타겟을 참조하도록 처리
    [HideInInspector]
    public GameActor fireTargetActor;                  // 투사체가 참조할 타겟 몬스터 객체

    public IKProfile[] weaponIK;

    [HideInInspector]
    public bool InFireState;

	/// <summary>
	/// Overwritten from the status; SingleShot and Burst fire once per StartFire, any other mode
	/// keeps firing every fFireInterval.
	/// </summary>
	public EShotMode eShotMode;
    /// <summary>
    /// When true, Arm and Sheath toggle the renderers whatever the graphics quality is.
    /// </summary>
    public bool bHideNotUse;
    #region< 재장전 관련  >

    /// <summary>
    /// Replaced by status.AmmoMax_s in OnStatusChanged; Reload takes rounds from here.
    /// </summary>
    [HideInInspector]
	public ObscuredInt			iAmmunReserv		=	250;	// equipped ammo max       - 적용된 무기 탄창
	/// <summary>
	/// Magazine size, recomputed in OnStatusChanged and scaled by the mode ammo rate for the
	/// player's own weapon.
	/// </summary>
	[HideInInspector]
    public ObscuredInt			iAmmunRound			=	25;		// the amounts per one magazine
	/// <summary>
	/// Filled to iAmmunRound in StartActor, lowered by one in each PostFire, and checked by
	/// CanFire.
	/// </summary>
	[HideInInspector]
    public ObscuredInt			iRemainAmmun		=	0;		// the remaining ammo current in the magazine    - 남은 탄창 : 현재 장전된 탄창에서 남아있는 탄알 수

	[HideInInspector]
	public ObscuredInt			iRemainAmmun_Save   =	 0;

    #endregion

    #region< 연사 대응 >

    /// <summary>
    /// Number of rays cast per InstantFire call; taken from status.BulletCountPerShot_s.
    /// </summary>
    ObscuredInt				iBulletPerShot		=	1;			// shot count per click
	[HideInInspector]
    public float                 fSpreadAngle        =   5.0f;		// 무기 적용에 따른 퍼짐 정도

    [HideInInspector]
    public float                 fMaxRange           =   100.0f;		// 무기 적용에 따른 최대 사거리 

    [HideInInspector]
    public Vector3              vFireFrom           =    Vector3.zero;		// the fire begin position
    [HideInInspector]
    public Vector3              vFireDest           =    Vector3.zero;		// the fire destination position
    #endregion

    #region 연사력에 적용시키기 

    /// <summary>
    /// Seconds between automatic shots, set by ChangeFireRate as 1 / FireRate; a rate of 10 gives
    /// 0.1.
    /// </summary>
    private float 								fFireInterval		=	0.1f;

	/// <summary>
	/// Window after a shot during which a single-shot weapon still counts as holding fire in
	/// IsFireHolding.
	/// </summary>
	public float 	fFireReactionTime	=	0.3f;
    #endregion

    /// <summary>
    /// Minimum seconds between shots for single and burst modes; OnStatusChanged raises it to at
    /// least 1 for SingleShot.
    /// </summary>
    private ObscuredFloat						fCoolTime			=	0f;

	public string								strShotAnimFlag		=	"Shot";

	/// <summary>
	/// One damage-info object reused for every shot; SetDamageInfo copies into it and projectiles
	/// copy out of it.
	/// </summary>
	DamageInfoStruct dmgInfo = new DamageInfoStruct();
	public DamageInfoStruct currentDamageInfo
	{
		get	{ return dmgInfo; }
	}

    // 무기 착용시 적용할 본의 이름
    public string strBoneName_OnArm = string.Empty;

	/// <summary>
	/// Starts far above any reaction time, so IsFireHolding is false before the first shot;
	/// LateUpdate grows it and PostFire zeroes it.
	/// </summary>
	private float			fTimeElapseLastShot		=	999.0f;                                     // 마지막 발사 스텝 이후 경과 시간 
	/// <summary>
	/// Time.time of the last PostFire; because it starts at 0, IsCoolTime measures the first cool
	/// time from the start of play.
	/// </summary>
	private float			fTimeLastShot;
 
	public string strBoneName_OnArmFlip	=	string.Empty;
	public string strBoneName_OnSheath	=	string.Empty;	// boneName of equip UnEquipState
	
	GameObject bulletPrefabPlayer, bulletPrefabEnemy;
	/// <summary>
	/// Tracer template chosen by bMyWeapon in _LoadEffects; its name is also the pool key used by
	/// _SpawnBullet.
	/// </summary>
	GameObject bulletPrefab;
	/// <summary>
	/// Directory or bundle name passed to the resource manager for every effect this weapon loads.
	/// </summary>
	public string dirName = "";
	public string playerBulletPrefabName = "";		// Prefab resource of weapon bullet
    public string enemyBulletPrefabName = "";		// Prefab resource of weapon bullet
    public string muzzleFlashPrefabName = "";		// Prefab resource of muzzle flash

	public GameObject bulletPlayer
	{
		get { return bulletPrefabPlayer; }
		set { bulletPrefabPlayer = value; }
	}

	public GameObject bulletEnemy
	{
		get { return bulletPrefabEnemy; }
		set { bulletPrefabEnemy = value; }
	}

	public GameObject muzzleFlash
	{
		get { return _muzzleFlashPrefab; }
		set { _muzzleFlashPrefab = value; }
	}

	/// <summary>
	/// Taken from status.ProjectileSpeed; passed to both tracers and projectiles.
	/// </summary>
	float bulletSpeed = 10.0f;

	// effect setting
	private GameObject _muzzleFlashPrefab = null;	// origin image
	/// <summary>
	/// The "bullet Spawn Pos" child, or the weapon's own transform when that child is missing.
	/// </summary>
	private Transform trFireStart;							// the fire start position

	public Transform cartridgeTr;

	public int cartridgeShowIndex = 1;

	CartridgeControl cartridgeCtrl;		// 탄피
	bool bCatridgeShow = false;		// cartridge show off

	[HideInInspector]
	public bool bHide = false;

	/// <summary>
	/// Taken from the muzzle-flash instance; PostFire sets its direction from the owner's hand
	/// flip.
	/// </summary>
	SimpleCatridgeControl simpleCatrigde = null;

	private Renderer[] cachedRenderers;

	/// <summary>
	/// Chosen in OnStatusChanged from the fire type, shot mode and fire rate; played on each shot
	/// of the player's own weapon.
	/// </summary>
	private VibrationType vibType;

	public bool bNoDamage;

	[HideInInspector]
	public bool bMyWeapon			=	false;

	[HideInInspector]
	public float recoilSpreadAngle = 0f;		// 현재 무기의 쪼개지는 각도

	/// <summary>
	/// A null source returns early and leaves the previous damage values in place; otherwise the
	/// values are copied into the shared object.
	/// </summary>
	public void SetDamageInfo(DamageInfoStruct srcDamageInfo)
	{
		if(srcDamageInfo == null)
			return;
		
		currentDamageInfo.CopyFrom(srcDamageInfo);
	}

    /// <summary>
    /// One slot per RecoilType, addressed by (int)RecoilType, so the Up, Side, Back and Spread
    /// values must fall within 0 to 3.
    /// </summary>
    public Recoil[] recoilList = new Recoil[4];

    /// <summary>
    /// Writes and enables only the slots whose source entry is enabled; a disabled entry leaves an
    /// earlier enabled slot as it was.
    /// </summary>
    public void SetRecoilInfo(RecoilInformation rInfo)
    {
        if (rInfo == null)
            return;

        int index;

        if(rInfo.upRecoil.enable)
        {
            index = (int)RecoilType.Up;
            recoilList[index].recoilInfo = rInfo.upRecoil;
            recoilList[index].recoilType = RecoilType.Up;
            recoilList[index].enable = true;
        }

        if (rInfo.sideRecoil.enable)
        {
            index = (int)RecoilType.Side;
            recoilList[index].recoilInfo = rInfo.sideRecoil;
            recoilList[index].recoilType = RecoilType.Side;
            recoilList[index].enable = true;
        }

        if (rInfo.backRecoil.enable)
        {
            index = (int)RecoilType.Back;
            recoilList[index].recoilInfo = rInfo.backRecoil;
            recoilList[index].recoilType = RecoilType.Back;
            recoilList[index].enable = true;
        }

        if (rInfo.spreadRecoil.enable)
        {
            index = (int)RecoilType.Spread;
            recoilList[index].recoilInfo = rInfo.spreadRecoil;
            recoilList[index].recoilType = RecoilType.Spread;
            recoilList[index].enable = true;
        }
    }

    /// <summary>
    /// Latched to true by OptionCheck at High quality or above; gates the gun-light flash in
    /// PostFireAndEffect.
    /// </summary>
    bool highQuality = false;

    public GameObject gunLightEffect = null;

	/// <summary>
	/// Ground mask used by the short backward ray in CheckAICharacterUseWeaponByWall.
	/// </summary>
	LayerMask rayLevelLayerMask = (LayerMask)GameRayCheckLayer.GroundLayerMask;

    private Transform gunLightTr = null;

	public override void AwakeActor()
	{
		base.AwakeActor();

        InFireState = false;

		// The spawn transform is looked up by this exact child name.
		trFireStart = transform.Find("bullet Spawn Pos");
		if(trFireStart == null)
			trFireStart = transform;

		cachedRenderers = GetComponentsInChildren<Renderer>();
		cartridgeCtrl = gameObject.GetComponent<CartridgeControl>();
        bPlayedFireSound = false;

        // Indexes the first renderer, so the weapon needs at least one child renderer; the saved
        // shader lets SetShader and ResetShader work later.
        if(cachedRenderers[0] != null)
        {
            backupShader = cachedRenderers[0].materials[0].shader;
        }
    }

	protected override void StartActor()
	{
		base.StartActor();

        // Fills the magazine with whatever iAmmunRound holds at this point, either the status
        // value or the default of 25.
        iRemainAmmun = iAmmunRound;

        // bMyWeapon is set before the effect coroutine starts, so _LoadEffects picks the player or
        // enemy bullet correctly.
        ownerChar = (GameCharacter)OwnerActor;
        if(ownerChar != null && ownerChar.GamePlayerStatus == ePlayerStatus.Mine)
        {
            bMyWeapon = true;
        }

		if( projectileInfo != null ) {
			_LoadProjectile();
		}

        StartCoroutine(_LoadEffectBundles());

        if(OptionCheck() && gunLightEffect != null) {
			gunLightTr = gunLightEffect.transform;
		}

        // In multiplayer an AI-owned weapon makes Fire turn the owner toward each shot.
        if(Util.IsMultiPlay() && ownerChar.IsAIPlayerActor())
        {
            isAIcharWeapon = true;
        }
	}

    /// <summary>
    /// Returns true and sets highQuality at High or above; it never resets highQuality to false.
    /// </summary>
    bool OptionCheck()
    {
        if((int)Core.Singleton.Get<Option>().GraphicQuality >= (int)EQuality.High)
        {
            highQuality = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    private GameCharacter ownerChar = null;

    /// <summary>
    /// When asset bundles are in use, waits for dirName's bundle to load before loading the
    /// effects, which need its assets.
    /// </summary>
    private IEnumerator _LoadEffectBundles()
	{
        var rm = Core.Presenter.Get<ResourceManager>();
        if (rm.UseAssetBundle)
        {
            yield return StartCoroutine(rm.LoadAssetBundle(dirName));
        }
        _LoadEffects();
        _LoadSound();
	}

	private void _LoadEffects()
	{
		string bulletName = string.Empty;
		if( bMyWeapon ) {
			bulletName = playerBulletPrefabName;
		} else {
			bulletName = enemyBulletPrefabName;
		}
		
		// An empty bullet name leaves bulletPrefab null, so shots then draw no tracer and skip the
		// cartridge and gun-light effects.
		if( bulletName.Length > 0 ) {
			bulletPrefab =
				Core.Presenter.Get<ResourceManager>().Get( dirName, bulletName, ResourceManager.ResourceCategory.Effects, typeof( GameObject ) )
					as GameObject;
			Core.Presenter.Get<ResourceManager>().RegistGameObjectPool(bulletPrefab.name, bulletPrefab, null, 8, 4);
		}

		if( muzzleFlashPrefabName.Length > 0 ) {
			GameObject templete =
				Core.Presenter.Get<ResourceManager>().Get( dirName, muzzleFlashPrefabName, ResourceManager.ResourceCategory.Effects, typeof( GameObject ) )
					as GameObject;
			// One muzzle-flash instance is made and parented under the spawn point, then restarted
			// on every shot instead of being spawned again.
			_muzzleFlashPrefab = Instantiate( templete );
			_muzzleFlashPrefab.transform.parent = trFireStart;
			_muzzleFlashPrefab.transform.rotation = trFireStart.rotation;
			_muzzleFlashPrefab.transform.position = trFireStart.position;

			simpleCatrigde = _muzzleFlashPrefab.GetComponent<SimpleCatridgeControl>();
		}
	}

	private void _LoadSound()
	{
	}

	private void _LoadProjectile() {
		// Registers the pool under objPrefabName, the same key SpawnProjectile spawns by.
		if( projectileInfo != null && projectileInfo.objPrefabName != string.Empty ) {
			Core.Presenter.Get<ResourceManager>().RegistGameObjectPool( projectileInfo.objPrefabName, projectileInfo.ProjectilePrefab, null, 2, 1 );
		}
	}

	#region 리코일 
    void LateUpdate() {
		// Runs every frame, even when not firing, so IsFireHolding can measure time since the last
		// shot.
		fTimeElapseLastShot += Time.deltaTime;

        // 발사 중이네?
		if(InFireState) {
            UpdateFire(Time.deltaTime);
        }
    }
    #endregion

    // 장착 모드
    void Arm() {
		// Renderers are turned on only in the cases where Sheath turns them off; at higher quality
		// without bHideNotUse they are left as they are.
		if(OwnerActor == null)
			return;

		if(bHideNotUse || (int)Core.Singleton.Get<Option>().GraphicQuality <= (int)EQuality.Middle) {
            for (int i = 0; i < cachedRenderers.Length; i++) {
                cachedRenderers[i].enabled = true;
            }
        }
        if(OwnerActor.IsSameOrSubClass(typeof(GameCharacter))) {

			ownerChar = (GameCharacter)OwnerActor;
        
        // Uses the flipped-arm bone when the owner's hand is flipped.
        if(ownerChar.bHandFlip) {
				AttachTo(OwnerActor.gameObject, strBoneName_OnArmFlip);
			} else {
				AttachTo(OwnerActor.gameObject, strBoneName_OnArm);
            }
            // Only a primary-slot weapon becomes the owner's current weapon, but every slot is
            // registered with SetWeapon.
            if(eWeaponSlot == EWeaponSlot.Primary) { 
				ownerChar.SetCurrentWeapon(this);
			}
			ownerChar.SetWeapon(eWeaponSlot, this);
        }
        // Cartridges are taken from the owner while armed and cleared again in Sheath.
        cartridges = OwnerActor.cartridges;
        
		// Applies this weapon's weight to the owner's move speed and its scope field of view to
		// the game camera when one exists.
		ownerChar.ChangeMoveSpeedWeaponValue(weightRatio);
        if (GameEngine.instance != null && GameEngine.instance.currentGameinfo != null && GameEngine.instance.currentGameinfo.currentGameCamera != null)
		{
        GameEngine.instance.currentGameinfo.currentGameCamera.SetSnipeFOV(snipeFov);
        }
    }

	void Sheath() {

		if(OwnerActor == null)
			return;

			AttachTo(OwnerActor.gameObject, strBoneName_OnSheath);

            if ( bHideNotUse || (int)Core.Singleton.Get<Option>().GraphicQuality <= (int)EQuality.Middle ) {
                for (int i = 0; i < cachedRenderers.Length; i++) {
                    cachedRenderers[i].enabled = false;
                }
            }
        cartridges = null;
    }

    #region< 외관상 숨김 처리 >
    /// <summary>
    /// Toggles every cached renderer and records the state in bHide.
    /// </summary>
    public void SetHide(bool flag) {
        for (int i = 0; i < cachedRenderers.Length; i++)
        {
            cachedRenderers[i].enabled = !flag;
        }
        bHide = flag;
    }
    #endregion

    Shader backupShader = null;

    /// <summary>
    /// Acts only on the first material of the first renderer, and only after AwakeActor has saved a
    /// backup shader.
    /// </summary>
    public void SetShader(Shader newShader)
    {

        if (backupShader != null && cachedRenderers[0].materials[0].shader != null)
        {
            cachedRenderers[0].materials[0].shader = newShader;
        }
    }
    public void ResetShader()
    {
        if (backupShader != null && cachedRenderers[0].materials[0].shader != null)
        {
            cachedRenderers[0].materials[0].shader = backupShader;
        }
    }

    #region< 사격 관련 > 

    /*
	 * 사격을 시작
	 */

    private bool isAIcharWeapon = false;		// 다른 플레이어의 캐릭터 무기


    public bool StartFire()
	{
        // Returns false when the magazine is empty or cool time applies.
        if (!CanFire())
			return false;

        // Already firing returns true without touching the timer, so a held trigger keeps its shot
        // rhythm.
        if(InFireState)
            return true;

		InFireState = true;
		bPlayedFireSound = false;
		// Seeding with a full interval makes the first UpdateFire shoot at once, and
		// PostFireAndEffect detects this exact value to play the start sound.
		remainInitFireDelay = fFireInterval;

		return true;
	}

	/*
	 * 사격을 중지
	 */
	public virtual void StopFire()
	{
		// Clears the state, removes any radiation object, ends the looping sound for the player's
		// own weapon, and stops and clears the muzzle particles.
		InFireState = false;

		StopRadiation();
		
		// 발소리 멈추기~~
		if(bMyWeapon && bPlayedFireSound) {
			StopSoundSF("fireloop");
			Play2DSoundSF("fireend");
		}

        if (_muzzleFlashPrefab != null &&
            _muzzleFlashPrefab.GetComponent<ParticleSystem>() != null) {
            _muzzleFlashPrefab.GetComponent<ParticleSystem>().Stop();
            _muzzleFlashPrefab.GetComponent<ParticleSystem>().Clear();
		}

		bPlayedFireSound = false;
	}

	/*
	 * 사격 상태일때 Update
	 */
	private bool bPlayedFireSound = false;
	public void UpdateFire(float timeDelta)
	{
		// Single and burst modes shoot once and leave the fire state at once.
		switch(eShotMode) {
		case EShotMode.SingleShot:
		case EShotMode.Burst:	// 점사는 단발사격임.
			Fire();
			InFireState = false;
			break;
		default:
			// FullAuto never counts as holding, so an empty magazine or a failed CanFire ends the
			// loop.
			if(CanFire() == false && IsFireHolding() == false) {
				InFireState = false;
			} else {
				// Shoots at most once per frame. Example with a 0.1 s interval and 0.016 s frames:
				// the first call fires at 0.1, which drops to 0.0 and then grows by 0.016 a frame,
				// so the next shot comes on the seventh frame.
				if(remainInitFireDelay >= fFireInterval) {
					Fire();
					remainInitFireDelay -= fFireInterval;					
				}
				
				remainInitFireDelay += timeDelta;	// still firing
			}

			break;
		}
	}

    #region< 실제 사격 처리 메커니즘 >
	/*
	 * 실제 사격 처리 
	 */
	public void Fire() {

        // Skips the shot while the resource manager's toggle gating is active and its Skill toggle
        // is off.
        if(Core.Presenter.Get<ResourceManager>().IsToggleEnableStart
            && !Core.Presenter.Get<ResourceManager>().IsToggleEnable(ResourceManager.EToggleEnable.Skill)) {
            return ;
        }

        switch (eFireType) {
		case EFireType.InstantHit:
			InstantFire (vFireFrom, vFireDest);
			break;
		case EFireType.Projectile:
			SpawnProjectile(vFireFrom, vFireDest, fireTargetActor);
			break;
        case EFireType.Radiation:

            RadiationFire(vFireFrom, vFireDest);
            break;
        }

        // The player's own weapon vibrates; an AI character's weapon turns its owner toward the
        // shot direction.
        if( bMyWeapon ) {
			if(vibComp != null) vibComp.VibPlay(vibType);
		} else if( isAIcharWeapon ) {
			Vector3 shotDir = (vFireDest-vFireFrom).normalized;
			ownerChar.RotateAimDirection(shotDir);
		}
	}

	/// <summary>
	/// Reads the fields vFireFrom and vFireDest for its directions; the projectile gets the
	/// weapon's damage, team, spread, speed and trace target.
	/// </summary>
	private void SpawnProjectile(Vector3 start, Vector3 destination, GameActor traceTarget) {
		Vector3 spawnPos = GetBulletSpawnPosition();

        Vector3 shotDir = (vFireDest-vFireFrom).normalized;
		Vector3 fireDir = (vFireDest-spawnPos).normalized;	// 회전 방향

		Vector3 fire_direction = fireDir;
		// When the muzzle is already past the target, the projectile starts from vFireFrom along
		// the shot direction instead. Example: from (0,0,0), destination (0,0,10) and muzzle
		// (0,0,12) give directions +z and −z, a dot of −1, so it spawns at the origin heading +z.
		if(Vector3.Dot(shotDir, fireDir) < 0.0f) {
			fire_direction = shotDir;
			spawnPos = vFireFrom;
		}
		
        Quaternion wRotation = Quaternion.identity;
        wRotation = Quaternion.LookRotation(fire_direction);

        GameObject projectile = Core.Presenter.Get<ResourceManager>()
			.Spawn(projectileInfo.objPrefabName, spawnPos, wRotation);

        // A failed spawn returns before PostFire, so no round is spent.
        if (projectile == null)
        {
            return;
        }

        var cmp = projectile.GetComponent<Projectile>();

        if(cmp != null)
        {
            cmp.Initialize(false, null);
            cmp.SetBaseStatus(projectileInfo.BaseStatus);
            cmp.OwnerActor = OwnerActor;
            cmp.currentDamageInfo.CopyFrom(currentDamageInfo);

            cmp.SetInfomation(spawnPos, vFireDest, transform, fSpreadAngle, bulletSpeed, traceTarget);
            cmp.hasWeapon = true;

            cmp.SetTeam(OwnerActor.teamInfo);

            if (OwnerActor != null)
            {
                OwnerActor.NotifyShot();
                PostFire();
                if (bMyWeapon)
                {
                    Play2DSoundSF("fire");
                } else
                {
                    PlaySoundSF("fire");
                }
            }
        }
	}

    /// <summary>
    /// Marks this weapon as the attacker with no projectile, for damage applied by the raycast
    /// path.
    /// </summary>
    public override void SetupAttackerParam(ref DamageInstance inst)
    {
        inst.attackerTop = GetTopAttacker();
        inst.attackerWeapon = this;
        inst.attackerProjectile = null;
    }

    /// <summary>
    /// Spends a round and resets the timers read by IsFireHolding and IsCoolTime.
    /// </summary>
    public void PostFire()
	{
        iRemainAmmun -= 1;
        fTimeElapseLastShot = 0f;

        fTimeLastShot = Time.time;

        if (_muzzleFlashPrefab != null)
        {
            if (simpleCatrigde != null) simpleCatrigde.SetDirection(ownerChar.bHandFlip);

            if (_muzzleFlashPrefab.GetComponent<ParticleSystem>() != null)
            {
                // Stop and Clear before Play restart the flash from the beginning even if it is
                // still playing.
                _muzzleFlashPrefab.GetComponent<ParticleSystem>().Stop();
                _muzzleFlashPrefab.GetComponent<ParticleSystem>().Clear();
                _muzzleFlashPrefab.GetComponent<ParticleSystem>().Play();
            }
        }
	}


    #region< 타겟 레이..  타격 >

    /// <summary>
    /// Starts one fireDir length behind fireFrom (one unit when fireDir is normalized) and casts 2
    /// units forward against the ground layer; true means ground lies in that span.
    /// </summary>
    bool CheckAICharacterUseWeaponByWall(Vector3 fireFrom, Vector3 fireDir, out RaycastHit hitInfo) {
		Vector3 rayBack = fireFrom - fireDir;
		if(Physics.Raycast(rayBack, fireDir, out hitInfo, 2.0f, rayLevelLayerMask.value)) {
			return true;
        }
        return false;
    }
    #endregion

    /*
	 * 타겟 사격 명령 
	 */
    public Vector3 InstantFireHitPoint { get; set; }
    /// <summary>
    /// The ray length is fMaxRange, while a miss draws its tracer only to the distance between
    /// fireFrom and fireTo along the spread direction.
    /// </summary>
    public virtual void InstantFire(Vector3 fireFrom, Vector3 fireTo) {
		RaycastHit hitInfo;

        Vector3 bSpawnPos = GetBulletSpawnPosition();

        Vector3 dir = fireTo - fireFrom;
        float fMax = dir.magnitude;
        dir.Normalize();

        Vector3 fireDir = dir;
        Vector3 fireDest = Vector3.zero;

        InstantFireHitPoint = Vector3.zero;

        for (int i = 0; i < (int)iBulletPerShot; i++)
        {
            fireDir = AdjustFireDirection(dir);
            fireDest = fireFrom + fireDir * fMax;

            // With bNoDamage set every pellet is treated as a miss, so only tracers are drawn.
            if ( Physics.Raycast(fireFrom, fireDir, out hitInfo, fMaxRange, rayLayerMask.value) && !bNoDamage)
            {
                _SpawnBullet(bSpawnPos, hitInfo.point, (hitInfo.point - fireFrom).normalized);

                #region 타격한 객체 타입에 따른 처리
                // Hit-box layers resolve the receiver from the HitBox, or from the collider's
                // actor when no HitBox is present.
                if (hitInfo.collider.gameObject.layer == GameRayCheckLayer.CharacterHitBoxLayer ||
                    hitInfo.collider.gameObject.layer == GameRayCheckLayer.ProjectileHitBoxLayer)
                {
                    HitBox hitbox = hitInfo.collider.gameObject.GetComponent<HitBox>();

                    GameActor receiver = null;
                    EHitBox eHitBox = EHitBox.None;
                    string szLinkBoneName = string.Empty;
                    bool bReflect = false;
                    if (hitbox != null)
                    {
                        receiver = hitbox.OwnerActor;
                        eHitBox = hitbox.eHitBoxType;
                        szLinkBoneName = hitbox.linkbonename;

                        // A reflecting hit box spawns its material effect and passes bReflect on
                        // to ExecuteAttack.
                        if (hitbox.specialEvent.type == EHitBoxSpecialEventType.DamageReflect)
                        {
                            inGameScene.IngameEffect.SpawnEffect(hitbox.material, hitInfo.point, hitInfo.normal);

                            if (hitbox.material.name == "ShieldReflect")
                            {
                                (Core.ScenePresenter as Assets.Scripts.Scenes.InGameScene).UISound.Play("Shield_Reflect", hitInfo.point);
                            }

                            bReflect = true;
                        }
                    }
                    else
                    {
                        receiver = GameActor.toActor(hitInfo.collider.gameObject);
                    }

                    // A same-team hit skips the rest of this pellet, including the hit point
                    // update below.
                    if (IsSameTeam(receiver))
                        continue;

                    // The damage type is set on the shared damage info, so it stays Bullet for
                    // later users of it.
                    currentDamageInfo.eDamageType = EDamageType.Bullet;

                    DamageInstance outInst = null;
                    this.ExecuteAttack(receiver, currentDamageInfo, hitInfo.point, hitInfo.normal, eHitBox, hitbox, szLinkBoneName, out outInst, bReflect);
                }
                else if (hitInfo.collider.gameObject.layer == GameRayCheckLayer.LevelObjectLayer ||
                    hitInfo.collider.gameObject.layer == GameRayCheckLayer.GroundLayer)
                {
                    HitLevelObject(hitInfo.collider.gameObject, hitInfo.point, hitInfo.normal, currentDamageInfo);

                    if (hitInfo.collider.gameObject.CompareTag("InterActiveGuardObject"))
                    {
                        GameObject gameObj = hitInfo.collider.gameObject;
                        Assets.Scripts.InGame.InteractiveObject interactObject
                                    = gameObj.GetComponentInParent(typeof(Assets.Scripts.InGame.InteractiveObject)) as Assets.Scripts.InGame.InteractiveObject;
                        if (interactObject != null)
                        {
                            // For a monster-owned sniper the absolute damage is raised to 100000
                            // only for this call, then restored, so the shared damage info is left
                            // as it was.
                            var fBackup = (float)currentDamageInfo.fAbsoluteDamage_s;

                            if (OwnerActor.tag == "Monster" && this.eType == EWeaponType.Sniper)
                                currentDamageInfo.fAbsoluteDamage_s = 100000f;

                            interactObject.ExecuteAttack( OwnerActor, hitInfo.collider.gameObject, hitInfo.point, currentDamageInfo);

                            currentDamageInfo.fAbsoluteDamage_s = fBackup;
                        }
                    }
                }
                #endregion

                // Holds the last pellet's hit; stays zero when no pellet hits.
                InstantFireHitPoint = hitInfo.point;
            }
            else  // no hit
            {
                _SpawnBullet(bSpawnPos, fireDest, fireDir);
            }
        }

        // Runs once per call whatever the pellet count, so an 8-pellet shotgun blast spends one
        // round.
        PostFireAndEffect(bSpawnPos);
    }

    // 발사 각을 적절하게 조정
    public virtual Vector3 AdjustFireDirection(Vector3 baseFireDirection)
    {
        // The player's own non-shotgun weapons use the recoil-driven spread; every other weapon
        // uses the fixed status spread.
        float fAngle = fSpreadAngle;
        if (bMyWeapon && eType != EWeaponType.Shotgun)
        {
            fAngle = recoilSpreadAngle;
        }
            
        // Random pitch and yaw, each in [−angle, angle] degrees, applied in the base direction's
        // local frame; with an angle of 5 each axis can deviate up to 5 degrees, and an angle of 0
        // returns the base direction.
        Quaternion spreadRotation = Quaternion.Euler(
            UnityEngine.Random.Range(-fAngle, fAngle),
            UnityEngine.Random.Range(-fAngle, fAngle),
            0);

        Quaternion directionRotation = Quaternion.LookRotation(baseFireDirection) * spreadRotation;
        return directionRotation * Vector3.forward;
    }

    private void _SpawnBullet(Vector3 bulletFrom, Vector3 bulletTo, Vector3 fireDir) {

		// Does nothing without a loaded tracer; otherwise a pooled tracer flies from the muzzle to
		// bulletTo.
		if(bulletPrefab != null) {// bullet effect
			GameObject go = Core.Presenter.Get<ResourceManager>().Spawn(bulletPrefab.name, bulletFrom, Quaternion.identity);

            Bullet bullet = go.GetComponent<Bullet>();
            bullet.Initialize(bulletPrefab.name);
            bullet.SetBulletInfo(bulletFrom, bulletTo, Quaternion.LookRotation(fireDir), bulletSpeed);
        }
    }

    private void PostFireAndEffect(Vector3 bulletFrom)
    {
        if (bulletPrefab != null)
        {
            // 탄피 생성
            if (bCatridgeShow && cartridgeCtrl != null)
                cartridgeCtrl.CreateCartridge(cartridgeTr);

            // 고급 옵션에서 해당 연출을 실행한다.
            if (highQuality && gunLightEffect != null)
            {
                // Moves the light to the muzzle and switches it on; GunLightEffect turns it off
                // after 0.05 seconds.
                gunLightTr.position = bulletFrom;
                gunLightEffect.SetActive(true); 
                StartCoroutine(GunLightEffect());
            }
        }

        if(OwnerActor != null)
        {
            OwnerActor.NotifyShot();
            PostFire();
            if(bMyWeapon) {
                if(InFireState) {
                    // Fire runs before UpdateFire subtracts the interval, so on the first shot
                    // after StartFire the value still equals what StartFire stored and the start
                    // sound plays. Later shots loop while it exceeds 0.064 s and otherwise play
                    // the single shot sound.
                    if(remainInitFireDelay == fFireInterval) {
                        Play2DSoundPitchRandomSF("firestart", true);
                    } else if(remainInitFireDelay > 0.064f) {
                        Play2DSoundPitchRandomSF("fireloop", true);
                    } else {
                        Play2DSoundPitchRandomSF("fire", false);
                    }
                    bPlayedFireSound = true;
                }
            } else {
                PlaySoundSF("fire");
            }
        }
    }


    // 총구 앞쪽 조명 0.05초 점등
    private IEnumerator GunLightEffect()
    {
        yield return new WaitForSeconds(0.05f);
        gunLightEffect.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Falls back to vFireFrom when there is no spawn transform.
    /// </summary>
    public Vector3 GetBulletSpawnPosition() { return trFireStart != null ? trFireStart.position : vFireFrom; }

    public bool isValidShotTarget(Vector3 checkStart, Vector3 hitPosition) {
		Vector3 dir1 = (vFireDest - vFireFrom).normalized;
		Vector3 dir2 = (hitPosition - checkStart).normalized;

		// Compares unit vectors: the same direction gives 1 and passes, while a perpendicular or
		// reversed direction gives 0 or less and fails.
		return (Vector3.Dot(dir1, dir2) > 0.173 );
	}
	#endregion

	#region 탄창 관련
	public virtual bool CanFire() {
		// check remained ammo
        // 멀티의 경우 적 클라이언트는 예외 처리
        if(!Util.IsSinglePlay()
            && ownerChar != null && ownerChar.GamePlayerStatus == ePlayerStatus.Opponent)
        {
            // In multiplayer an opponent's weapon always reports it can fire, so it is never
            // limited by local ammo or cool time.
            return true;
        }

        if (iRemainAmmun <= 0)
            return false;

        // 연사 가능?
		if(eShotMode == EShotMode.SingleShot || eShotMode == EShotMode.Burst) {
			if (IsCoolTime())
				return false;
		}

		return true;
	}

	/*
	 * 쿨 타임 여부 반환 
	 */
	public bool IsCoolTime() {
		// Example: with a cool time of 1 and the last shot at 10.0, a check at 10.4 gives 0.4 < 1,
		// so cool time is still on.
		return (Time.time - fTimeLastShot < fCoolTime);
	}

	public bool IsFireHolding() {
		// Only SingleShot can hold: it is holding while firing, or within fFireReactionTime (0.3
		// by default) of its last shot.
		switch(eShotMode) {
		case EShotMode.FullAuto:
		case EShotMode.Burst:
			return false;
		case EShotMode.SingleShot:
			if(InFireState) {
				return true;
			} else {
				return (fTimeElapseLastShot < fFireReactionTime);
			} 
		}
		return false;
	}
	#endregion

	#region 무기 장전
	public virtual bool CanReload()
	{
		// Requires a magazine that is not full and some reserve left.
		if(iRemainAmmun < iAmmunRound && iAmmunReserv > 0)
		{
			return true;
		}

		return false;
	}

    #region< 재장전 처리 코드 >
    public virtual void Reload() {
        // Tops the magazine up as far as the reserve allows and takes exactly that many rounds
        // from the reserve.
        int iReload = Mathf.Min(iAmmunRound - iRemainAmmun, (int)iAmmunReserv);
        // Example: magazine 25, 7 loaded and 10 in reserve gives min(18, 10) = 10, leaving 17
        // loaded and 0 in reserve.
        iRemainAmmun = iRemainAmmun+iReload;
        iAmmunReserv = iAmmunReserv - iReload;
    }
    #endregion

    public virtual bool IsEnableAutoReload()
	{
		// True only with an empty magazine and reserve left; since an opponent's CanFire is always
		// true, its weapon never auto-reloads.
		if(!CanFire() && CanReload() && iRemainAmmun <= 0)
			return true;

		return false;
	}
	#endregion

	/* 공통 장착
	 * 장착
	 */
	public void Equip(EEquipState eState)
	{
		// Use arms the weapon; any other state sheathes it.
		if(eState == EEquipState.Use) {
			Arm();
		} else {
			Sheath();
		}
	}
	#region 스테이터스
	/// <summary>
	/// Returns a WeaponStatus so the cast in OnStatusChanged and ApplyMagazineAmmoRate succeeds.
	/// </summary>
	public override Status CreateStatus()
	{
        return new WeaponStatus();
        
    }

    public override void OnStatusChanged()
    {
        WeaponStatus status;

        status = Status as WeaponStatus;
        if (null == status)
            return;

        
        // The magazine size set here is recomputed right after by ApplyMagazineAmmoRate; the
        // loaded count iRemainAmmun is not refilled.
        iAmmunReserv    = status.AmmoMax_s;
		iAmmunRound		= status.AmmoInMagazine_s + Status.MagazineAdd_s;
		ApplyMagazineAmmoRate();
		
		eType			= status.eType;
		eShotMode		= status.eShotMode;
		iBulletPerShot	= status.BulletCountPerShot_s;
		fSpreadAngle	= status.SpreadAngle;
        fMaxRange       = status.MaxRange;
		bulletSpeed		= status.ProjectileSpeed;

		fCoolTime		= status.CoolTime;
		if(eShotMode == EShotMode.SingleShot) fCoolTime = Mathf.Max(fCoolTime, 1f);
		ChangeFireRate((float)status.FireRate_s);
		switch(eFireType) {
		case EFireType.InstantHit:
			if(eShotMode == EShotMode.SingleShot) {
				vibType = VibrationType.SnipeGun;
			} else {
				// Instant-hit weapons faster than 5 shots per second get the assault vibration and
				// slower ones the heavy vibration.
				if((float)status.FireRate_s > 5.0f) {
					vibType = VibrationType.AssultGun;
				} else {
					vibType = VibrationType.HeavyGun;
				}
			}
			break;
		case EFireType.Projectile:
			vibType = VibrationType.Rocket;
			break;
		case EFireType.Radiation:
			vibType = VibrationType.AssultGun;
			break;
		}
	}

	/*
	 * 표시용 탄창갯수 갯수, 모드 정보의 비율로 계산됨 
	 */
	void ApplyMagazineAmmoRate()
	{
		WeaponStatus status;
		status = Status as WeaponStatus;
		if(null == status) {
			return;
		}

		// Only the player's own weapon is scaled, rounded to the nearest round: 30 × 1.25 = 37.5,
		// plus 0.5 gives 38.
		iAmmunRound		= status.AmmoInMagazine_s+Status.MagazineAdd_s;

		if( bMyWeapon ) {
			float rate = GetAmmoIncreaseRate();

			if(rate > 0.0f) {
				iAmmunRound = (int)((int)iAmmunRound*rate + 0.5f);
			}
		}
	}

	/*
	 * 난이도 설정 탄약 계수 취득 
	 */
	public float GetAmmoIncreaseRate()
	{
		try {
            dfModeInfo info = Util.GetCurrModeInfo();

			// Any exception, such as a missing mode or an eType outside the table, falls through
			// to 1; a rate of 0 or less also gives 1.
			float rate = info.ammoIncreaseRate[( int )eType];
			if(rate > 0.0f) {
				return rate;
			} else {
				return 1.0f;
			}
		} catch( Exception ) {
		}

		return 1.0f;

	}

	/*
	 * 발사 속도 설정 
	 */
	public virtual void ChangeFireRate(float rate) {
		// The clamp keeps the interval finite: a rate of 0 becomes 0.01, an interval of 100 s.
		rate = Mathf.Max( 0.01f, rate );
		fFireInterval = 1 / rate;
	}

	public float reloadSpeed {
		get {
			float result = 0;
			// Sums weapon and owner reload speed, cuts it by the owner's reduce fraction, then
			// compounds each buff's percentage. Example: 2 + 1 = 3, a 0.2 reduction gives 2.4, a
			// 50% buff gives 1.2; the result is never below 0.1.
			result += hasStatus ? (float)Status.ReloadSpeed_s : 0f;
			if( OwnerActor != null && OwnerActor.hasStatus ) {
				result += (float)OwnerActor.Status.ReloadSpeed_s;

                float reduce = result * (float)OwnerActor.Status.ReloadSpeedReduce_s;
				result -= reduce;               
            }

            GameCharacter gc = OwnerActor as GameCharacter;

            if (gc != null && gc.skillManager != null && gc.skillManager.RunBuffSkills != null)
            {
                foreach (dfSkillBuff skillBuff in gc.skillManager.RunBuffSkills)
                {
                    if (skillBuff.ReloadSpeedReducePercent > 0)
                    {                       
                        result -= result * (skillBuff.ReloadSpeedReducePercent / 100f);
                    }
                }
            }

            return Mathf.Max( 0.1f, result );
		}
	}
	#endregion

    /// <summary>
    /// Empty here, so a radiation weapon fires nothing unless a subclass overrides this.
    /// </summary>
    public virtual void RadiationFire(Vector3 fireFrom, Vector3 fireTo) { }

    #region 레디에이션
    private void SpawnRadiation(Vector3 bulletfrom, Vector3 bulletTo, Vector3 fireDir) {
	}

    /// <summary>
    /// Destroys the current radiation object, if one was started, and clears the flag.
    /// </summary>
    private void StopRadiation() {
		if(bRadiationStart) {
			if(radiationCom) Destroy(radiationCom.gameObject);
			radiationCom = null;
			bRadiationStart = false;
		}
	}
	bool bRadiationStart = false;
	Radiation radiationCom = null;
	#endregion

	/*
	 * 파츠 구성 
	 */
	public void SetupWeaponParts(WeaponPart[] partArray)
	{
		// Null or empty input returns and keeps the current parts.
		if(partArray == null || partArray.Length == 0)
			return;

		// Removes the old parts' abilities before the new array replaces them, then adds the new
		// ones without duplicates and reapplies the abilities.
		if(weaponParts != null && weaponParts.Length > 0) {
			foreach(WeaponPart part in weaponParts) {

				if(part == null)
					continue;

				foreach(Ability ability in part.partAbilities) {
					if(this.actorAbilities.Contains(ability)) {
						this.actorAbilities.Remove(ability);
					}
				}
			}
		}

		weaponParts.Initialize();

		weaponParts	=	new WeaponPart[partArray.Length];
		partArray.CopyTo(weaponParts, 0);

		foreach(WeaponPart part in weaponParts) {

			if(part == null)
				continue;

			foreach(Ability ability in part.partAbilities) {
				if(!this.actorAbilities.Contains(ability)) {
					this.actorAbilities.Add(ability);
				}
			}
		}

		ApplyActorAbilities();
	}

	#region 리코일
    /// <summary>
    /// Triggers every enabled recoil slot once.
    /// </summary>
    public void RecoilOccur()
    {
		for (int i = 0; i < recoilList.Length; i++)
        {
            if (recoilList[i].enable == false)
                continue;

            recoilList[i].OccurRecoil();
        }
    }

    /// <summary>
    /// Gathers one frame of recoil: Up is negated into x, Side goes into y and Back into z, while
    /// Spread is stored in recoilSpreadAngle for AdjustFireDirection. With no enabled slot it
    /// returns a zero vector.
    /// </summary>
    public Vector3 RecoilRoutine()
    {
        Vector3 localRot = new Vector3(0f, 0f, 0f);
        float returnValue;
		for (int i = 0; i < recoilList.Length; i++)
        {
            if (recoilList[i].enable == false)
                continue;

            returnValue = recoilList[i].RecoilUpdate();

            switch (recoilList[i].recoilType)
            {
                case RecoilType.Up:
                    localRot.x = -returnValue;
                    break;
                case RecoilType.Side:
                    localRot.y = returnValue;
                    break;
                case RecoilType.Back:
                    localRot.z = returnValue;
                    break;
                case RecoilType.Spread:
                    recoilSpreadAngle = returnValue;
                    break;
            }
        }

        return localRot;
    }

	/// <summary>
	/// The value is read whether or not the Spread slot is enabled.
	/// </summary>
	public float GetMaxSpreadAngle() {
		// Reads maxIncrease from the Spread recoil entry.
		return recoilList[(int)RecoilType.Spread].recoilInfo.maxIncrease;
	}
    #endregion

    #region 무력 카테 관련
    /// <summary>
    /// Passed to the owner's move speed when the weapon is armed.
    /// </summary>
    [HideInInspector]
	public float weightRatio = 1f;
	#endregion

	/// <summary>
	/// Passed to the game camera as the scope field of view when the weapon is armed.
	/// </summary>
	[HideInInspector]
	public float snipeFov = 10f;
	public void OnSnipeScopeSound() {
		// Only the player's own weapon plays the scope sound.
		if( bMyWeapon ) {
			Play2DSoundSF( "scopezoom" );
		}
	}
}
