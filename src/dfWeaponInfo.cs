/*
 * Describes one weapon table row and builds scene objects from it. OnLoad resolves the prefab and
 * projectile row, and it must run before Create or either lobby method can instantiate anything.
 * Create spawns a combat weapon, stamps it with ids and level, and gives it level-specific status
 * and damage from upgradeInfo, falling back to the row's own values. The lobby methods spawn
 * display copies with the Weapon component disabled. SecureInit mirrors stats into obscured
 * fields, including those of the nested level table.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class dfWeaponInfo : dfFactoryItemBase, IActorSpawnInterface
{
	public string			WeaponName;
	public string			ItemCode;
	
	/// <summary>
	/// OnLoad fills this once from the resource manager. The create methods instantiate it, so
	/// OnLoad must have run with both name fields set.
	/// </summary>
	private GameObject		objPrefab				= null;
	public string			objPrefabName;
	public string			objDirName;

	public int			iMaxCartridgeSlot;

	public dfProjectileInfo		ProjectileInfo;

	public int			gunRecordIndex;
	
	public dfWeaponLevelData	upgradeInfo;

	public EExpType			eExpType					= EExpType.None;
	/// <summary>
	/// A value of -1 means no projectile. Any other value is a GameFactory index that OnLoad and
	/// CollectBundleInfos resolve into ProjectileInfo.
	/// </summary>
	public int					iProjectileIndex			= -1;

	public float			weightRatio					= 1.0f;
	public RecoilInformation	RecoilInfo					= new RecoilInformation();

	public float			snipeFov					= 10f;
	
	/// <summary>
	/// DamageInfo and Status are the fallbacks Create uses when upgradeInfo is absent or returns
	/// null for the level.
	/// </summary>
	public DamageInfoStruct		DamageInfo					= new DamageInfoStruct();
	public WeaponStatus		Status						= new WeaponStatus();
	public GunSkillInfo		gunSkillInfo				= new GunSkillInfo();
	public int				MaxLevel					= 1;

	public dfWeaponPartInfo[]	partsInfo					= new dfWeaponPartInfo[5];
	
	/// <summary>
	/// Five Korean part labels, the same count as partsInfo's five slots.
	/// </summary>
	private static string[]	partsString					=	new string[5]{"총구","총신","조준경","총알","탄창"};
	public dfWeaponInfo()
	{
	}

	/// <summary>
	/// Loads the prefab only while it is still null and only when both objPrefabName and objDirName
	/// are set, so repeated calls reuse the first result.
	/// </summary>
	public override void OnLoad()
	{
		// prefab 생성..
		if (objPrefab == null)
			if (string.IsNullOrEmpty(objPrefabName) == false && string.IsNullOrEmpty(objDirName) == false)
				objPrefab = Core.Presenter.Get<ResourceManager>().Get(objDirName, objPrefabName, ResourceManager.ResourceCategory.Weapons, typeof(GameObject)) as GameObject;

		if( iProjectileIndex != -1 )
		{
			// The projectile row is loaded too, so Create can hand a ready ProjectileInfo to the
			// weapon.
			ProjectileInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfProjectileInfo>(iProjectileIndex);
			ProjectileInfo.OnLoad();
		}
	}
	
	/// <summary>
	/// Adds this weapon's resource directory to the shared set and recurses into the projectile
	/// row. It also assigns ProjectileInfo, so a later Create sees the projectile even without
	/// OnLoad.
	/// </summary>
	public void CollectBundleInfos(ref HashSet<string> infos)
	{
		if ( string.IsNullOrEmpty(objPrefabName) == false && string.IsNullOrEmpty(objDirName) == false && infos.Contains(objDirName) == false)
		{
			infos.Add(objDirName);
		}

		if( iProjectileIndex != -1 )
		{
			ProjectileInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfProjectileInfo>(iProjectileIndex);
			if( ProjectileInfo != null )
			{
				ProjectileInfo.CollectBundleInfos(ref infos);
			}
		}
	}

	public void CreateLobbyWeapon(Vector3 position,Quaternion rotation , Transform parent , ref GameObject objWeapon)
	{
		// Spawned at the origin because local position and rotation are applied after parenting
		// below.
		objWeapon = GameObject.Instantiate(objPrefab, Vector3.zero, Quaternion.identity) as GameObject;

		Weapon weaponInfo = objWeapon.GetComponent<Weapon>();
		// Disabling the combat Weapon and adding a LobbyWeapon makes this a display-only copy; the
		// LobbyWeapon takes the Weapon's directory and muzzle-flash names plus a reference back to
		// it.
		weaponInfo.enabled = false;

		LobbyWeapon lobbyWeapon = objWeapon.AddComponent<LobbyWeapon>();
		lobbyWeapon.dirName = weaponInfo.dirName;
		lobbyWeapon.muzzleFlashPrefabName = weaponInfo.muzzleFlashPrefabName;
		lobbyWeapon.weaponCom = weaponInfo;
		lobbyWeapon.InitialLobbyWeapon();

		// The parent is set first so the position and rotation that follow are relative to it.
		objWeapon.transform.parent = parent;
		objWeapon.transform.localPosition = position;
		objWeapon.transform.localRotation = rotation;
		objWeapon.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void CreateLobbyWeaponInven(Vector3 position, Quaternion rotation, Transform parent, ref GameObject objWeapon)
	{
		objWeapon = GameObject.Instantiate(objPrefab, position, Quaternion.identity) as GameObject;

		Weapon weaponInfo = objWeapon.GetComponent<Weapon>();
		weaponInfo.enabled = false;

		// Scale is set before parenting, and assigning transform.parent keeps world values, so 1.5
		// acts as a world scale. Under a parent uniformly scaled 2, the local scale becomes 0.75.
		objWeapon.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

		objWeapon.transform.parent = parent;
		objWeapon.transform.localRotation = Quaternion.identity;

        // eulerAngles is a world rotation, so this replaces the identity local rotation with a
        // fixed -90 degree turn about Y, whatever the parent's rotation.
        objWeapon.transform.eulerAngles = new Vector3(0f,-90f,0f);
    }

    /// <summary>
    /// 레벨을 지정하면 지정한 레벨에 맞는 옵션을 적용하여 액터를 만듭니다.
    /// </summary>
    public GameActor Create(int actorID, int ownerID, uint netID, int Level, int starPoint, Vector3 position, Quaternion rotation)
    {
        // Without a loaded prefab nothing can be spawned, so the caller gets null.
        if (objPrefab == null)
            return null;

        Weapon weaponCom = null;
        GameObject objWeapon;

        objWeapon = GameObject.Instantiate(objPrefab, position, rotation) as GameObject;
        
        if (objWeapon != null)
        {
            weaponCom = objWeapon.GetComponent<Weapon>();

            if (weaponCom == null)
            {
                // A prefab without a Weapon component is destroyed at once, so no bare object is
                // left in the scene.
                GameObject.DestroyObject(objWeapon);
                objWeapon = null;
                return null;
            }
            else
            {
                // 무기의 경우 특별하게 초기화 해 주어야 하는 이유는, 무기를 Weapon 컴포넌트에서 쓰기 때문에 외부로 꺼내주는 GameActor 의 초기화
                // 만으로는 부족하다.
                weaponCom.iActorID = actorID;
                weaponCom.iOwnerActorID = ownerID;
                weaponCom.uNetId = netID;
                weaponCom.iFactoryIndex = iFactoryIndex;
                weaponCom.iLevel = Level;
            }

			// For a level below 1 the level table returns null, and the row's own Status is used
			// instead.
			WeaponStatus Status = GetSatus( Level );

            if (Status != null)
				weaponCom.SetBaseStatus(Status);
            else
				weaponCom.SetBaseStatus( this.Status );

			// ProjectileInfo is set only after OnLoad or CollectBundleInfos has resolved an index
			// other than -1.
			if( ProjectileInfo != null )
			{
				weaponCom.iProjectileIndex = iProjectileIndex;
				weaponCom.projectileInfo = ProjectileInfo;
			}

			// Same fallback as for status: level 0 with a level table gives null, so the row's
			// DamageInfo is used.
			DamageInfoStruct damageInfo = GetDamageinfo(Level);
			
			if (damageInfo == null)
				damageInfo = this.DamageInfo;
			
			weaponCom.SetDamageInfo(damageInfo);

        	weaponCom.SetRecoilInfo( RecoilInfo );			
			
			weaponCom.weightRatio = weightRatio;
			weaponCom.snipeFov = snipeFov;
        }

        // Null if instantiation failed; otherwise the configured Weapon, returned as a GameActor.
        return weaponCom;
    }
	
	/// <summary>
	/// Returns null only when upgradeInfo exists and Level is below 1.
	/// </summary>
	public WeaponStatus	GetSatus(int Level)
	{
		if( upgradeInfo != null )
			return upgradeInfo.GetLevelStatus(Level);
		else
			return this.Status;	
	}
	
	public DamageInfoStruct GetDamageinfo( int Level)
	{
		if( upgradeInfo != null )
			return upgradeInfo.GetDamageInfo(Level);
		else
			return DamageInfo;	
	}
	
	public ActorInventoryInfo[]		GetDefaultInventory()
	{
		return null;
	}

	/// <summary>
	/// Copies each plain Status stat and the absolute damage into their obscured _s twins, so it
	/// must run after the row's data is loaded.
	/// </summary>
	public override void SecureInit()
	{
		this.Status.Health_s			= this.Status.Health;
		this.Status.MaxHealth_s			= this.Status.MaxHealth;
		this.Status.Armor_s				= this.Status.Armor;
		this.Status.DamageReduceRatio_s	= this.Status.DamageReduceRatio;
		this.Status.ElementalResist_s	= this.Status.ElementalResist;
		this.Status.Speed_s				= this.Status.Speed;
		this.Status.Critical_s			= this.Status.Critical;
		this.Status.CriticalDagmageRatio_s		= this.Status.CriticalDagmageRatio;
		this.Status.CriResist_s		= this.Status.CriResist;
		this.Status.Piercing_s			= this.Status.Piercing;
		this.Status.FinalDamageRatio_s			= this.Status.FinalDamageRatio;
		this.Status.Accuracy_s			= this.Status.Accuracy;
		this.Status.ElementalDamageProb_s		= this.Status.ElementalDamageProb;
		this.Status.FireRate_s			= this.Status.FireRate;
		this.Status.ReloadSpeed_s		= this.Status.ReloadSpeed;
		this.Status.ReloadSpeedReduce_s = this.Status.ReloadSpeedReduce;
		this.Status.ItemDamagePower_s	= this.Status.ItemDamagePower;
		this.Status.MagazineAdd_s		= this.Status.MagazineAdd;
			this.Status.SkillCoolTimeReduce_s	= this.Status.SkillCoolTimeReduce;
		this.Status.DamageAdd_s			= this.Status.DamageAdd;
		// Unlike the level table, this doesn't allocate DamageWeight_s, so that array must already
		// have three slots and DamageWeight at least three values.
		this.Status.DamageWeight_s[0]	= this.Status.DamageWeight[0];
		this.Status.DamageWeight_s[1]	= this.Status.DamageWeight[1];
		this.Status.DamageWeight_s[2]	= this.Status.DamageWeight[2];
		this.Status.BulletCountPerShot_s= this.Status.BulletCountPerShot;
		this.Status.AmmoMax_s			= this.Status.AmmoMax;
		this.Status.AmmoInMagazine_s	= this.Status.AmmoInMagazine;
		
		this.DamageInfo.fAbsoluteDamage_s		= this.DamageInfo.fAbsoluteDamage;

		// The level table rides inside the row here, so no other pass secures it.
		if (upgradeInfo != null)
			upgradeInfo.SecureInit();
	}
}
