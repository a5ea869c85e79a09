using UnityEngine;
using System;

using Assets.Scripts.Cores;

/// <summary>
/// 부위별 데미지가 가해진 객체에 데미지를 가하는 오브젝트에 대한 구조정보
/// </summary>
public class HitBoxAttackedInfo
{
	public GameActor actorAttacker = null;
	public float fDamageAmount;		//부위별 데미지(HP)
	public float fAttackedTime;		//공격 시간
}

[System.Serializable()]
public class HitBoxHitEffectSet
{
	public GameObject HeadHitEffect = null;
	public GameObject LegHitEffect = null;
	public GameObject ArmHitEffect = null;
	public GameObject BodyHitEffect = null;
	public GameObject DefaultHitEffect = null;
}

[System.Serializable()]
public class HitBoxSpecialEvent
{
	public EHitBoxSpecialEventType type;				// 특수효과가 발생하는 부위 타입
	public float value;									// 특수효과 계산에 필요한 수치
}


/// <summary>
/// 볼륨이 잡혀있는 구조물 오브젝트. 일반적으로 GameActor의 형태로 존재한다.
/// </summary>
public class HitBox : MonoBehaviour 
{
	//본 타입
	//Type.Name = ObjectName
	public EHitBox eHitBoxType = EHitBox.None;
	public GameActor OwnerActor = null;

	public bool bWeakPoint;				// 유약 부위, 캐릭터마다 다르기 때문에 ic로 수동으로 박아준다.
	public float fWeakDamageRatio = 0;	// 약점 부위 맞았을 때의 및 뎀지 배수.
	public EWeakGroup weakGroup;		// 약점 부위 타입
	public Transform weakMarkTr;
	public GameObject weakMeshEffect;

	public PhysicMaterial material;

	public HitBoxSpecialEvent specialEvent;	//ic로 박아준다

	[HideInInspector]
	public int arrayIndex = -1;
	[HideInInspector]
	public bool bDirectProjectileHit = false;
	
	public void Awake()
	{
		// A type set in the inspector is kept; only None is derived from the object name.
		if(eHitBoxType == EHitBox.None)
		{
			eHitBoxType = ToHitBoxType(gameObject.name);
		}

		SetupOwner();
	}

	public string linkbonename
	{
		get
		{
			return transform.gameObject.name;
		}
	}

	void Update() 
	{

	}
	
	/// <summary>
	/// Order matters: the first matching substring wins, so a name holding both "Head" and "Arm"
	/// maps to Head. Names matching none become NonHumanoid.
	/// </summary>
	public static EHitBox ToHitBoxType(string objname)
	{
		if (objname.Contains("Head"))
			return EHitBox.Head;
		
		if (objname.Contains("Arm"))
			return EHitBox.Arm;
		
		if (objname.Contains("Thigh"))
			return EHitBox.Leg;
		
		if (objname.Contains("Calf"))
			return EHitBox.Leg;
		
		if (objname.Contains("Pelvis"))
			return EHitBox.Body;
		
		if (objname.Contains("Spine"))
			return EHitBox.Body;
		
		return EHitBox.NonHumanoid;
	}
	
	public void SetupOwner()
	{
		if(OwnerActor != null) return;

		// Walks up from this object to the root and takes the nearest GameActor; stays null if no
		// ancestor has one.
		for(Transform lt = transform; lt != null; lt = lt.parent)
		{
			GameActor ga = lt.gameObject.GetComponent<GameActor>();

			if(ga != null)
			{
				OwnerActor = ga;
				return;
			}
		}
	}

	/// <summary>
	/// Returns whether the original hit should still apply; a reflect always returns false.
	/// </summary>
	public bool ApplySpecialEvent(GameActor attacker, GameActor target, DamageInstance damage, bool bResult)
	{
		switch (specialEvent.type)
		{
			case EHitBoxSpecialEventType.None:
				return	bResult;
			case EHitBoxSpecialEventType.DamageReflect:	//반사
				DamageInfoStruct damageInfo = new DamageInfoStruct();
				damageInfo.eDamageType = EDamageType.Bullet;
				// Reflected amount is the incoming damage times value, e.g. 40 damage with value
				// 0.5 sends 20 back.
				damageInfo.fAbsoluteDamage_s = damage.fDamageAmount * specialEvent.value;

				var character = target as GameCharacter;
				if (character != null)
				{
					// The attacker is both the target and the source, hit at its own position.
					character.ExecuteAttackGameCharacter
						(attacker,
							damageInfo,
							attacker.position,
							Vector3.up,
							EHitBox.None,
							null,
							string.Empty,
							true);
				}

				return false;

			default:
				return bResult;
		}
	}
}
