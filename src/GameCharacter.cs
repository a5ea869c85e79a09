using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Utility;
using Assets.Scripts.InGame.Mode;
using Assets.Scripts.Scenes;
using Assets.Scripts.User;
using JsonFx.Json;
using Assets.Scripts.Quest;
using Assets.Scripts.Sound;

/// <summary>
/// The character cannot be placed as a standalone actor, and Unity keeps a CharacterController and
/// an InventoryManager on the same GameObject as this component. That is why AwakeActor can fetch
/// both with GetComponent, while the Animator and NavMeshAgent it also fetches are optional and are
/// checked for null at most of their uses in this class.
/// </summary>
[GameActorUsage(ActorPlacable.NotPlacable)]
[RequireComponent(typeof(CharacterController), typeof(InventoryManager))]
public class GameCharacter : GameActor
{
    /// <summary>
    /// 닉네임
    /// </summary>
    [HideInInspector]
    public string Nickname { get; set; }


    /// <summary>
    /// Set through BindController or ToPlayerMode, or cleared by ToAIMode when the old controller
    /// is not an AI. It can be null. Damage, death, arrival, custom animation and actor events are
    /// forwarded to it only after a null check.
    /// </summary>
    public Controller Controller { get; set; }


    /// <summary>
    /// Filled by SetInput, which accepts it only on the master copy. IsFireStateHold treats a null
    /// GameInput as if the fire button were held.
    /// </summary>
    public GameInput GameInput { get; set; }


    /// <summary>
    /// 뼈 정보
    /// </summary>
    public Animator Animator { get; set; }


    /// <summary>
    /// Cached in AwakeActor. Weapon switching, the current slot index and the shader and hide
    /// helpers that also reach the next weapon all go through this component.
    /// </summary>
    public InventoryManager InventoryManager { get; set; }

    /// <summary>
    /// 플레이어 상태 (내 플레이어, AI, 상대)
    /// </summary>
    [HideInInspector]
    public ePlayerStatus GamePlayerStatus { get; set; }

    /// <summary>
    /// 파괴 효과 프리팹
    /// </summary>
    public GameObject DestroyEffectPrefab { get; set; }

    /// <summary>
    /// 피격 효과 프리팹
    /// </summary>
    public GameObject HitEffectPrefab
    {
        // Backed by _hitEffect. _LoadEffects fills that field and registers it in a pool under its
        // name. Assigning through this setter does not register a pool and does not change
        // _despawnKey, and HitEffectBySet spawns by that key.
        get
        {
            return _hitEffect;
        }
        set
        {
            _hitEffect = value;
        }
    }

    /// <summary>
    /// 시점 위치 뼈대
    /// </summary>
    private Transform trViewPostion;
    /// <summary>
    /// Mirror of trViewPostion, used while bHandFlip is set. Both are looked up by bone name in
    /// StartActor and may stay null. In that case GetViewLocation lerps toward a zero local offset
    /// for that side.
    /// </summary>
    private Transform trViewPostionFlip;


    /// <summary>
    /// 캐릭터 이동 제어 물리 컴포넌트
    /// </summary>
    [HideInInspector]
    public CharacterController physComp;

    /// <summary>
    /// 이동 목표 웨이포인트
    /// </summary>
    [NonSerialized]
    public WayPoint waypointTo;

    /// <summary>
    /// 이동 중 혹은 이동 후 위치한 웨이포인트 (이동 시작 위치가 아님)
    /// </summary>
    [NonSerialized]
    public WayPoint waypointCurrent;

    /// <summary>
    /// 현재 웨이포인트 이동의 출발지
    /// </summary>
    [HideInInspector]
    public WayPoint originMoveStartWayPoint;

    /// <summary>
    /// Navigation Agent (경로 계산)
    /// </summary>
    [NonSerialized]
    public NavMeshAgent naviAgent;

    /// <summary>
    /// 이동 중 폭발 스킬에 의해 밀려감(에이전트 비활성화)
    /// </summary>
    [HideInInspector]
    public bool bMoveByForce;

    /// <summary>
    /// 폭발에 의해 이동 중 래그돌 상태에 진입했는지 여부
    /// </summary>
    [HideInInspector]
    public bool bRadollState;

    /// <summary>
    /// 목표 위치를 바로 바라보지 않고 자연스럽게 회전하며 바라볼때 쓰는 불값
    /// </summary>
    private bool bViewRotationTransition;

    /// <summary>
    /// 시점 회전 제한 활성화 여부
    /// </summary>
    public bool bLimitViewRotation;

    /// <summary>
    /// 현재 장착 무기
    /// </summary>
    [NonSerialized]
    public Weapon currentWeapon;

    /// <summary>
    /// 죽을때 무기 숨김 여부
    /// </summary>
    public bool bHideWeaponOnDeath;

    /// <summary>
    /// 손(떄문에) IK 사용중 여부
    /// </summary>
    bool bUsingHandIK;
    /// <summary>
    /// 손 IK 프로파일
    /// </summary>
    IKProfile[] profileIK;
    /// <summary>
    /// 손 IK 블렌딩
    /// </summary>
    [NonSerialized]
    public float fIKWeight;

    /// <summary>
    /// 헤드-온(Head-On) 스타일 전투를 위한 캐릭터의 현재 카메라
    /// </summary>
    [NonSerialized]
    public GameCamera currentCamera;

    /// <summary>
    /// AI 작동 여부
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public bool bAIControlled;


    /// <summary>
    /// 정적 공격 판정 박스 (일반공격)
    /// </summary>
    public AttackBox attackBox;


    /// <summary>
    /// 입력 잠김 여부
    /// </summary>
    [NonSerialized]
    public bool bLockInput;

    /// <summary>
    /// 입력 축 잠김 여부
    /// </summary>
    [NonSerialized]
    public bool bLockAxisInput;

    /// <summary>
    /// 죽은 상태로 넘어가는 것을 원하지 않을 때
    /// </summary>
    [HideInInspector]
    public bool bAvoidDeadState;

    /// <summary>
    /// 용병 AI 여부
    /// </summary>
    [HideInInspector]
    public bool bMercenaryAIControlled;

    /// <summary>
    /// 대기 전용 기본 시작 함수 실행 유무
    /// </summary>
    [HideInInspector]
    public bool bStartFuncExcute;

    /// <summary>
    /// 무적모드 유무
    /// </summary>
    [HideInInspector]
    public bool bGodMode;

    /// <summary>
    /// 파괴 효과 번들 이름
    /// </summary>
    public string destroyBundleName;

    /// <summary>
    /// 파괴 효과 프리팹 이름
    /// </summary>
    public string destroyPrefabName;

    /// <summary>
    /// 피격 효과 번들 이름
    /// </summary>
    public string hitEffectBundleName;

    /// <summary>
    /// 피격 효과 프리팹 이름
    /// </summary>
    public string hitEffectPrefabName;

    /// <summary>
    /// 피격 효과 프리팹
    /// </summary>
    private GameObject _hitEffect;

    /// <summary>
    /// 풀링 해제 키
    /// </summary>
    private string _despawnKey;

    /// <summary>
    /// 힐 효과
    /// </summary>
    public ParticleSystem healingEffect;

    /// <summary>
    /// 스킨 렌더러
    /// </summary>
    public SkinnedMeshRenderer[] skinRenderer;

    /// <summary>
    /// 타겟이 사망 또는 사라짐
    /// </summary>
    [HideInInspector]
    public bool bTargetLost;

    /// <summary>
    /// CameraSet 변경 불가 유무
    /// </summary>
    [HideInInspector]
    public bool bChangeCameraSetUnable;

    /// <summary>
    /// One entry per skinRenderer slot, built by InitialHitEffectShader. Only entries whose first
    /// material uses the character shader named there are enabled. HitEffectShader checks entry 0
    /// before flashing any of them.
    /// </summary>
    private s_HitEffectShaderInfo[] sHitEffectShaderInfo;
    /// <summary>
    /// Rim power written to each enabled material at the moment of a hit. HitEffectShaderExcute
    /// then raises it frame by frame back up to the material's stored RimPower.
    /// </summary>
    public float hitShaderWhiteValue;

    /// <summary>
    /// Shared shader state for debuff, flame and immunity effects. backUp holds the body's original
    /// shader, captured in InitBackupMaterial. backUpSkillShader holds a skill shader that a debuff
    /// has displaced. bActive tells SetShader and RestoreShaderSet to put the debuff shader back
    /// instead of the original.
    /// </summary>
    [Serializable]
    public struct s_DebuffShaderInfo
    {
        public Shader backUp;
        public Shader backUpSkillShader;
        public Shader debuffShader;
        public Shader debuffClockingShader;
        /// <summary>
        /// Set to Debuff by InitBackupMaterial and to Immune and then None by SwitchImmuneEffect.
        /// SetFlameDeBuff refuses to apply flame while this reads Immune and no skill shader is
        /// active. IsDeBuff also requires it to read Debuff.
        /// </summary>
        public eShaderState state;
        public Texture debuffTex;
        public Texture FlameTex;
        public float DebuffflowSpeed;
        public float strength;
        public float FlameValue;
        public bool bActive;
    }

    /// <summary>
    /// 손 방향 변경 유무
    /// </summary>
    [HideInInspector]
    public bool bHandFlip = false;

    /// <summary>
    /// 캐릭터 소유 기능
    /// </summary>
    [HideInInspector]
    public bool bCarryParent = false;
    [HideInInspector]
    public List<GameCharacter> carryChar = new List<GameCharacter>();

    /// <summary>
    /// 디버프 쉐이더 구조체
    /// </summary>
    public s_DebuffShaderInfo sDebuffSahderInfo = new s_DebuffShaderInfo();

    [HideInInspector]
    public bool humanComp;

    /// <summary>
    /// 탑승 여부
    /// </summary>
    [HideInInspector]
    public bool bBoarding;

    /// <summary>
    /// 성별
    /// </summary>
    public eSexKind eSex;

    /// <summary>
    /// 플레이어 래그돌 사용 여부
    /// </summary>
    [HideInInspector]
    public bool bPlayerRagdollEnable;

    /// <summary>
    /// 투척 중 소유자 활성 상태 검사 여부
    /// </summary>
    [HideInInspector]
    public bool bCheckOwnerActiveOnThrow;

    /// <summary>
    /// 투척 중인 수류탄
    /// </summary>
    [HideInInspector]
    public Grenade grenadeObj;

    /// <summary>
    /// 디버프 적용 전 스테이터스 백업
    /// </summary>
    [HideInInspector]
    public Status backupStatus = new Status();

    #region 관전

    /// <summary>
    /// Invincible compares real time since startup, not scaled game time, against the stamp taken
    /// by SetInvincible, so the window lasts 3 real seconds whatever Time.timeScale is. Example:
    /// stamped at 100.0, at 102.5 the elapsed 2.5 is under 3 and the result is true; at 103.1 it is
    /// false.
    /// </summary>
    protected const float _INVINCIBLE_TIME = 3.0f;
    private float _invincible;

    /// <summary>
    /// 목표가 잠시 무적인지 여부
    /// </summary>
    public bool Invincible
    {
        get
        {
            return (_INVINCIBLE_TIME > Time.realtimeSinceStartup - _invincible);
        }
    }

    /// <summary>
    /// 무적 시작
    /// </summary>
    public void SetInvincible()
    {
        // Only modes other than single play stamp a new start time. In single play the call leaves
        // the previous stamp as it was.
        if (!Util.IsSinglePlay())
            _invincible = Time.realtimeSinceStartup;
    }


    /// <summary>
    /// 추적 시간
    /// </summary>
    [HideInInspector]
    public DateTime assistTime { get; set; }

    /// <summary>
    /// 탈주(GameStart이후 처리)
    /// </summary>
    [HideInInspector]
    public bool IsEscaped { get; set; }

    /// <summary>
    /// 보복(죽인넘 기억했다가 솔로부활권 사용 체크)
    /// </summary>
    [HideInInspector]
    public uint RevengeNetId { get; set; }

    #endregion //관전

    /// <summary>
    /// 현재 타겟 대상의 이동 위치 이펙트에 대한 정의 & 호출
    /// </summary>
    public GameObject targetWaypointPrefab { get; set; }
    /// <summary>
    /// Bundle and prefab names read by _LoadEffectBundles and _LoadEffects. An empty prefab name
    /// skips that effect entirely, so targetWaypointPrefab then stays null.
    /// </summary>
    public string targetWaypointPrefabName;
    public string targetWaypointBundleName;


    /// <summary>
    /// skill 사운드 매니저
    /// </summary>
    public SkillSound dfSkillSound = default(SkillSound);
    /// <summary>
    /// Guards InitSkill so the skill manager and skill sound data are set up once per character,
    /// however many times InitSkill is called.
    /// </summary>
    bool bInitSkill = false;


    /// <summary>
    /// 이동 속도
    /// </summary>
    [HideInInspector]
    public ObscuredFloat fMoveSpeed_s = 5.0f;

    /// <summary>
    /// 회전 속도
    /// </summary>
    public float fRotationSpeed = 30.0f;

    /// <summary>
    /// Yaw축만 회전시킬 것인지 여부
    /// </summary>
    public bool bRoationYawOnly = true;

    /// <summary>
    /// 이동 벡터
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public Vector3 vVelocity = Vector3.zero;

    /// <summary>
    /// 시야 위치 오프셋 벡터
    /// </summary>
    private Vector3 vDefaultOffsetViewPosition = Vector3.zero;
    /// <summary>
    /// Bone local positions captured once in StartActor. AdjustHeightOffst adds its offset to these
    /// stored defaults rather than to the bones' current positions, so repeated calls replace the
    /// earlier adjustment instead of adding to it.
    /// </summary>
    private Vector3 vDefaultOffsetViewPositionFlip = Vector3.zero;

    /// <summary>
    /// 시점 회전 속도
    /// </summary>
    float fViewRotationSpeed = 90.0f;

    /// <summary>
    /// 회복탄을 맞으면 바로 눕거나 할때의 시점 회전으로 인한 어색함 방지용 시점 회전 속도
    /// </summary>
    float fViewRotationSpeedInTransition = 180.0f;

    /// <summary>
    /// 시점 회전
    /// </summary>
    [NonSerialized]
    public Rotator rViewRotation = Rotator.zero;

    /// <summary>
    /// 현재 회전값에서 시점 회전 각도 제한
    /// </summary>
    public RotatorConstraint rViewRotationLimit = new RotatorConstraint();

    /// <summary>
    /// 회전 목표값(Z축 변화침)
    /// </summary>
    private RotatorTarget rtDesiredDirection = new RotatorTarget();

    /// <summary>
    /// 회전 목표값(Z축 변화없음)
    /// </summary>
    [NonSerialized]
    public RotatorTarget rtDesiredViewRotation = new RotatorTarget();

    /// <summary>
    /// 현재 회전값에서 시점회전 오프셋
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public Rotator rViewOffset = Rotator.zero;

    /// <summary>
    /// 조준 회전
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public Rotator rAimRotation = Rotator.zero;

    /// <summary>
    /// 현재 회전값(본몸)에서 조준점 회전 오프셋
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public Rotator rAimOffset = Rotator.zero;


    /// <summary>
    /// 이동 방식
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public EMovingState eMovingState = EMovingState.None;


    /// <summary>
    /// 이동 방식 전파용 파라미터
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public NetStateParam movingstateParam = new NetStateParam();


    /// <summary>
    /// 이동 목적지
    /// </summary>
    [NonSerialized]
    public Vector3 movetoPoint = Vector3.zero;


    /// <summary>
    /// 현재 액션 방식
    /// </summary>
    EActionState eCurrentActionState = EActionState.None;


    /// <summary>
    /// 액션 방식 전파용 파라미터
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public NetStateParam actionstateParam = new NetStateParam();


    /// <summary>
    /// 무기 참조 목록
    /// </summary>
    [NonSerialized]
    public Weapon[] weaponSlots = new Weapon[11];

    /// <summary>
    /// 스킬 참조 목록
    /// </summary>
    [NonSerialized]
    public dfSkillManager skillManager = new dfSkillManager();

    /// <summary>
    /// 스킬 사용시 쉐이더 구조체 
    /// </summary>
    public s_SkillShaderInfo sSkillSahderInfo = new s_SkillShaderInfo();

    /// <summary>
    /// 펜타버스틴 사용시 쉐이더 구조체
    /// </summary>
    public s_PenetrateShaderInfo sPenetrateShaderInfo = new s_PenetrateShaderInfo();

    /// <summary>
    /// Scales how fast the rim flash fades. Each frame HitEffectShaderExcute adds deltaTime squared
    /// times this value. At 60 fps that is (1/60)^2 * 1000, about 0.28 per frame; at 30 fps it is
    /// about 1.11, so the fade is faster in real time at lower frame rates.
    /// </summary>
    public float hitShaderRedoValue = 1000.0f;

    /// <summary>
    /// 쉐이더 구조체
    /// </summary>
    public struct s_SkillShaderInfo
    {
        /// <summary>
        /// backUp records the first material's shader when SetShader starts. ShaderCheckTime
        /// compares currrentTime with restoreShaderTime each frame, and bStop set to true ends the
        /// effect on the next check. bActive and state are what IsCloacking, SetDeBuff and
        /// DeadState read.
        /// </summary>
        public Shader backUp;
        public float restoreShaderTime;
        public float currrentTime;
        public eShaderState state;
        public bool bActive;
        public bool bStop;
    }

    /// <summary>
    /// Per-renderer rim-flash state. color and RimPower keep the material's original values, value
    /// is the rim power currently being animated, and mat is the renderer's own material instance
    /// taken from renderer.materials.
    /// </summary>
    private struct s_HitEffectShaderInfo
    {
        public bool enable;
        public float RimPower;
        public Color color;
        public float value;
        public Material mat;
    }

    /// <summary>
    /// 펜타버스틴쉐이더 구조체
    /// </summary>
    [Serializable]
    public struct s_PenetrateShaderInfo
    {
        public Shader backUp;
        public Shader backUpSkillShader;
        public Shader penetrateShader;
        public eShaderState state;
    }

    #region 스킬/쉐이더

    /// <summary>
    /// 독 공격 받음 여부
    /// </summary>
    [HideInInspector]
    public bool bPoisonAttacked;

    /// <summary>
    /// 독 공격 시작 시간
    /// </summary>
    [HideInInspector]
    public float poisonStartTime;

    /// <summary>
    /// Only the master copy of a character accepts an input source; on other copies the call
    /// returns with nothing changed. Each bind resets the input's bClearActionButton flag to false.
    /// </summary>
    public void SetInput(GameInput inputobject)
    {
        if (IsMaster() == false)
            return;

        this.GameInput = inputobject;
        this.GameInput.bClearActionButton = false;
    }

    #endregion 스킬/쉐이더

    /// <summary>
    /// Awake 대체
    /// </summary>
    public override void AwakeActor()
    {
        // The base actor setup runs first, then this class caches its components.
        base.AwakeActor();

        Animator = GetComponent<Animator>();
        // Root motion is switched off so animation clips do not move the transform; movement comes
        // from the CharacterController or the NavMeshAgent instead.
        if (Animator != null)
            Animator.applyRootMotion = false;
        InventoryManager = GetComponent<InventoryManager>();

        physComp = GetComponent<CharacterController>();
        naviAgent = GetComponent<NavMeshAgent>();
        if (naviAgent != null)
        {
            // The agent starts from the default fMoveSpeed_s. OnStatusChanged, the ChangeMoveSpeed
            // family and DebuffExcute later overwrite the agent speed directly.
            naviAgent.speed = fMoveSpeed_s;
            naviAgent.acceleration = fAcceleration;
        }

        bGodMode = false;
        IsEscaped = false;

        // Effects load in a coroutine, so DestroyEffectPrefab, _hitEffect and targetWaypointPrefab
        // can still be null during the first frames. DestroyEffect and HitEffectBySet check for
        // that before use.
        StartCoroutine(_LoadEffectBundles());

        // A SkillSound component is added in each AwakeActor; InitSkill later calls its DataSet.
        dfSkillSound = this.gameObject.AddComponent<SkillSound>();
    }

    /// <summary>
    /// 효과 번들 로드
    /// </summary>
    /// <returns></returns>
    private IEnumerator _LoadEffectBundles()
    {
        // Each bundle load is awaited before the next one starts, and _LoadEffects runs only after
        // all three have finished. Without asset bundles there is no yield, so _LoadEffects runs
        // immediately, inside the AwakeActor call.
        var rm = Core.Presenter.Get<ResourceManager>();
        if (rm.UseAssetBundle)
        {
            yield return StartCoroutine(rm.LoadAssetBundle(hitEffectBundleName));
            yield return StartCoroutine(rm.LoadAssetBundle(destroyBundleName));
            yield return StartCoroutine(rm.LoadAssetBundle(targetWaypointBundleName));
        }

        _LoadEffects();
    }


    /// <summary>
    /// 효과 리소스 로드
    /// </summary>
    private void _LoadEffects()
    {
        // 피격 효과
        if (hitEffectPrefabName.Length > 0)
        {
            // The hit effect is kept as a template and registered in the ResourceManager pool
            // under the template object's name, with 8 and 4 passed through as pool arguments.
            // That name becomes _despawnKey, which HitEffectBySet spawns from and _Deactive
            // despawns to. If loading fails the key stays unset and no pooled hit effect is shown.
            _hitEffect = Core.Presenter.Get<ResourceManager>().Get(hitEffectBundleName, hitEffectPrefabName, ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
            if (_hitEffect != null)
            {
                Core.Presenter.Get<ResourceManager>().RegistGameObjectPool(_hitEffect.name, _hitEffect, null, 8, 4);
                _despawnKey = _hitEffect.name;
            }
        }

        // 파괴 효과
        if (destroyPrefabName.Length > 0)
        {
            DestroyEffectPrefab = Core.Presenter.Get<ResourceManager>().Get(destroyBundleName, destroyPrefabName, ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
            if (DestroyEffectPrefab != null)
            {
                // The loaded object is deactivated before Instantiate so the single per-character
                // copy starts hidden. DestroyEffect later moves that copy to the character and
                // activates it.
                DestroyEffectPrefab.SetActive(false);
                DestroyEffectPrefab = Instantiate(DestroyEffectPrefab) as GameObject;
            }
        }

        // 현재 타겟 대상의 이동 위치 이펙트
        if (targetWaypointPrefabName.Length > 0)
        {
            targetWaypointPrefab = Core.Presenter.Get<ResourceManager>().Get(targetWaypointBundleName, targetWaypointPrefabName, ResourceManager.ResourceCategory.UI, typeof(GameObject)) as GameObject;
            if (targetWaypointPrefab != null)
            {
                targetWaypointPrefab.SetActive(false);
                // Same pattern as the destroy effect: one hidden instance per character, left for
                // other code to place and show.
                targetWaypointPrefab = Instantiate(targetWaypointPrefab) as GameObject;
            }
        }
    }

    /// <summary>
    /// 회전 초기화
    /// </summary>
    private void InitRotations()
    {
        // View and aim both start facing the body's current forward with world up. This means
        // rViewOffset and rAimOffset begin close to zero.
        rViewRotation.FromLookDirection(transform.forward, Vector3.up);
        rAimRotation.FromLookDirection(transform.forward, Vector3.up);
    }


    #region OXS
    /// <summary>
    /// 내 플레이어 객체 임
    /// </summary>
    /// <returns></returns>
    public override bool IsMyPlayerActor()
    {
        return (GamePlayerStatus == ePlayerStatus.Mine);
    }

    /// <summary>
    /// AI에 의해 제어됨
    /// </summary>
    /// <returns></returns>
    public override bool IsAIPlayerActor()
    {
        return (GamePlayerStatus == ePlayerStatus.AI);
    }

    /// <summary>
    /// 상대 플레이어 객체 임
    /// </summary>
    /// <returns></returns>
    public override bool IsOpponentPlayerActor()
    {
        return (GamePlayerStatus == ePlayerStatus.Opponent);
    }

    /// <summary>
    /// 서버 NPC 용병 임
    /// </summary>
    public override bool IsMercenaryPlayerActor()
    {
        // Only a MercenaryAIController whose aiControllerType is MERCENARY_AI counts. Any other
        // controller, or no controller at all, gives false.
        if (Controller is MercenaryAIController)
        {
            var mercAI = (MercenaryAIController)Controller;
            if (mercAI != null)
                return (mercAI.aiControllerType == AIControllerType.MERCENARY_AI);
        }

        return false;
    }

    /// <summary>
    /// 소환한 위성 임
    /// </summary>
    /// <returns></returns>
    public override bool IsMySummonedActor()
    {
        // A summoned actor must be on the local player's team and be driven by a
        // SummonDroneAIController. The team check runs first.
        if (IsMyPlayerTeam() == false)
            return false;

        return Controller is SummonDroneAIController;
    }

    #endregion //OXS


    

    /// <summary>
    /// 전달받은 컨트롤러를 캐릭터에게 부여함 (소유)
    /// </summary>
    /// <param name="ctrl"></param>
    public void BindController(Controller ctrl)
    {
        // 제어권을 가지고 있는 Pawn을 끊어냄
        if (Controller != null)
            Controller.UnPossess();

        // 새 Pawn은 컨트롤러에게 제어됨;  즉, 없어도 됨
        this.Controller = ctrl;
        // The old controller is told to unpossess before the field changes, so it releases this
        // character. A null argument leaves the character with no controller and nothing to
        // possess.
        if (Controller != null)
        {
            Controller.Possess(this);
        }
    }


    /// <summary>
    /// Start 대체
    /// </summary>
    protected override void StartActor()
    {
        base.StartActor();

        // Rotations are reset here, after all Awake calls, so the facing the character spawned
        // with becomes the starting view and aim.
        InitRotations();

        // 투사체 발사 장소
        trViewPostion = GetBoneTransform("ViewPosition");
        // Both view bones are found by name and either may be missing.
        trViewPostionFlip = GetBoneTransform("ViewPositionFlip");

        // 투사체 충돌 이슈 줄이기 위해 나가는 거리 지정
        rel_viewposition = this.collisionCenter;

        // rel_viewposition first takes the collision center, so GetViewLocation has a start point
        // even without a ViewPosition bone. When the bone exists, both the default offset and the
        // lerp start become its local position.
        if (trViewPostion != null)
        {
            vDefaultOffsetViewPosition = trViewPostion.localPosition;
            rel_viewposition = trViewPostion.localPosition;
        }

        if (trViewPostionFlip != null)
        {
            vDefaultOffsetViewPositionFlip = trViewPostionFlip.localPosition;
        }

        // Requesting Idle here starts the MovingIdle coroutine. In multiplayer ChangeMoving can
        // drop the request, for example before the match has started, and then the state stays
        // None.
        ChangeMoving(EMovingState.Idle, null);

        if (attackBox != null)
            attackBox.Init(this);

        // 액터 리스너 등록
        ActorEventListener.RegisterListener(EActorEvent.AI_Pause, this);
        // Subscribes to AI pause and resume events, so that OnActorEvent can set and clear
        // bLockInput.
        ActorEventListener.RegisterListener(EActorEvent.AI_Resume, this);

        //피격 쉐이더 구조체
        InitialHitEffectShader();

        // 면역 쉐이더 구조체
        InitialImmuneEffectShader();

        // 스테이터스 백업
        if (hasStatus)
            backupStatus.CopyFrom(Status);

        //Debuff 쉐이더 구조체
        InitBackupMaterial();

        // Marks that StartActor has completed for this character.
        bStartFuncExcute = true;

        if (Util.IsTrainingModePlay())
            OnTrainingSpawn();
    }


    /// <summary>
    /// Update 대체
    /// </summary>
    protected override void ActorTick(float timeDelta, float timeCurrent)
    {
        // Body and view rotation are advanced only while the character is alive, so a dead body
        // stops turning toward its last targets.
        base.ActorTick(timeDelta, timeCurrent);

        // 회전 및 시점 처리
        if (IsDead() == false)
            UpdateRotationAndView(timeDelta, timeCurrent);

        // 스킬 상태 업데이트
        if (skillManager != null)
        {
            // Skills pause together with the controller. With a controller, skills update only
            // while it is not paused; without one, they update every tick.
            if(this.Controller != null)
            {
                if (this.Controller.Pause == false)
                    skillManager.Update(timeDelta);
            }
            else
            {
                skillManager.Update(timeDelta);
            }
        }

        // In multiplayer the local player's character sends a latency ping roughly once a second
        // from here.
        OnCheckLatency(timeDelta);

        if (IsDead() && Util.IsPVPModePlay())
            OnUpdateDeadState_PvP(timeDelta);

        // Runs the countdown of a pending self-destroy scheduled by DeadProc; it returns at once
        // when no destroy is pending.
        OnDeadProc();
    }

    /// <summary>
    /// 무기 컨트롤러 소유 인덱스 확인하여 출력 (슬롯 색상 변경 용도)
    /// 에디터에서는 대기 모드에서 클릭아웃 된 상태에서 하는 경우가 몇몇 발생해서 예외 처리 발생
    /// </summary>
    /// <returns></returns>
    public int GetCurrWeaponIndex()
    {
        // Falls back to 0 when there is no InventoryManager; otherwise it returns the inventory's
        // index for currentWeapon.
        if (this.InventoryManager != null)
            return this.InventoryManager.GetInventoryIndex(currentWeapon);
        else
            return 0;
    }

    /// <summary>
    /// 플레이어 모드로 전환
    /// </summary>
    public void ToPlayerMode()
    {
        // On the master copy, the PlayerController on this object possesses the character; if
        // there is none, Controller is left unchanged. Non-master copies release any controller
        // and end with none.
        if (IsMaster())
        {
            PlayerController pc = GetComponent<PlayerController>();
            if (pc != null)
            {
                pc.Possess(this);
                this.Controller = pc;
            }
        }
        else
        {
            if (this.Controller != null)
            {
                this.Controller.UnPossess();
            }
            this.Controller = null;
        }
    }

    /// <summary>
    /// AI 모드로 전환
    /// </summary>
    public void ToAIMode()
    {
        // A controller that is not an AIController or a subclass of one is released and cleared
        // first. An existing AI controller is kept. Then the AIController component on this object
        // is asked to possess the character.
        if (this.Controller != null && !IsSameOrSubClass(typeof(AIController), this.Controller.GetType()))
        {
            this.Controller.UnPossess();
            this.Controller = null;
        }

        AIController ai = GetComponent<AIController>();
        ai.Possess(this);
    }




    /// <summary>
    /// 일인칭 슈팅에 가까운 컨트롤을 위한 친숙한 함수
    /// 기본적으로 Yaw 회전은 곧 바디회전, Pitch 회전은 시점 회전으로 ...
    /// </summary>
    /// <param name="PitchAngle"></param>
    /// <param name="YawAngle"></param>
    public virtual void RotateAxis(float PitchAngle, float YawAngle)
    {
        //Turn angle
        Rotate(0.0f, YawAngle, 0.0f, false);

        // Rotate ViewPoint
        RotateView(PitchAngle, YawAngle, 0.0f, false);

        //Rotate Aim
        RotateAim(PitchAngle, YawAngle);
    }

    /// <summary>
    /// 일인칭 슈팅에 가까운 컨트롤을 위한 친숙한 함수
    /// 조준점 회전
    /// </summary>
    /// <param name="pitchDelta"></param>
    /// <param name="yawDelta"></param>
    public virtual void RotateAim(float pitchDelta, float yawDelta)
    {
        // Changes only the aim rotator. rAimOffset is not recalculated here, unlike in RotateAimAt
        // and RotateAimDirection.
        rAimRotation.Rotate(pitchDelta, yawDelta, 0.0f);
    }

    /// <summary>
    /// 월드 좌표상의 타겟 지점을 향해 조준점 회전
    /// </summary>
    /// <param name="vTargetPosition"></param>
    public virtual void RotateAimAt(Vector3 vTargetPosition)
    {
        // Aim is measured from the smoothed eye position given by GetViewLocation, not from the
        // body origin. The aim direction therefore passes through the target as seen from the eye.
        Vector3 vAimDirection = vTargetPosition - GetViewLocation();
        vAimDirection.Normalize();

        rAimRotation.FromLookDirection(vAimDirection, Vector3.up);

        // 조준 회전, 시점 회전을 참조해서 몸의 오프셋 계산
        CalcAimOffset();
    }

    /// <summary>
    /// 조준 방향을 조준점 회전
    /// </summary>
    /// <param name="vDirection"></param>
    public virtual void RotateAimDirection(Vector3 vDirection)
    {
        // The caller supplies the direction; FromLookDirection with world up removes any roll.
        rAimRotation.FromLookDirection(vDirection, Vector3.up);

        // 조준 회전, 시점 회전을 참조해서 몸의 오프셋 계산
        CalcAimOffset();
    }


    /// <summary>
    /// 조준 회전;  캐릭터에게 부여된 조준점의 회전 정보의 '쿼터니온' 값 출력
    /// </summary>
    /// <returns></returns>
    public virtual Quaternion GetAimRotation()
    {
        return rAimRotation.toQuaterion;
    }

    /// <summary>
    /// 조준의 방향 벡터 출력 (length == 1)
    /// </summary>
    /// <returns></returns>
    public Vector3 GetAimDirection()
    {
        return rAimRotation.forward;
    }


    /// <summary>
    /// 시점 회전;  캐릭터에게 부여된 초기 시점 회전 정보의 '쿼터니온' 값 출력
    /// </summary>
    /// <returns></returns>
    public Quaternion GetViewRotation()
    {
        return rViewRotation.toQuaterion;
    }


    /// <summary>
    /// 현재 시점의 방향 벡터 출력 (length == 1)
    /// </summary>
    /// <returns></returns>
    public Vector3 GetViewDirection()
    {
        return rViewRotation.forward;
    }

    /// <summary>
    /// 시점 오프셋 보정
    /// </summary>
    /// <param name="offset"></param>
    public void AdjustHeightOffst(float offset)
    {
        // Starts from the stored default each time. Example: default (0, 1.5, 0.1) with offset 0.2
        // puts the bone at (0, 1.7, 0.1), and a later call with 0 puts it back at (0, 1.5, 0.1).
        // The flip bone is adjusted the same way.
        Vector3 Offset = vDefaultOffsetViewPosition;
        Offset.y += offset;

        if (trViewPostion != null)
        {
            trViewPostion.localPosition = Offset;
        }

        Offset = vDefaultOffsetViewPositionFlip;
        Offset.y += offset;

        if (trViewPostionFlip != null)
        {
            trViewPostionFlip.localPosition = Offset;

        }
    }

    /// <summary>
    /// Smoothed local eye offset carried between calls of GetViewLocation. Each call moves it 30%
    /// of the way toward the bone for the current hand side, so toggling bHandFlip slides the eye
    /// over several calls instead of jumping.
    /// </summary>
    Vector3 rel_viewposition = Vector3.zero;
    /// <summary>
    /// 시점 이동 포인트;  캐릭터에게 부여된 시점의 위치값 (오프셋 반영함)
    /// </summary>
    /// <returns></returns>
    public Vector3 GetViewLocation()
    {
        Vector3 vecViewOffset = Vector3.zero;

        if (bHandFlip)
        {
            if (trViewPostionFlip != null)
                vecViewOffset = trViewPostionFlip.localPosition;

        }
        else
        {
            if (trViewPostion != null)
                vecViewOffset = trViewPostion.localPosition;
        }

        #region 월드 벡터를 로컬로 바꿔 위치 보정함 (카메라 연출 출력 문제에 대한 보정)

        // Example: rel at (0.3, 1.5, 0) with target (-0.3, 1.5, 0) becomes (0.12, 1.5, 0) after
        // one call and (-0.006, 1.5, 0) after the next. The smoothing advances per call, not per
        // second.
        rel_viewposition = Vector3.Lerp(rel_viewposition, vecViewOffset, 0.3f);

        Quaternion roatateoffset = Quaternion.AngleAxis(rViewOffset.Yaw, Vector3.up);
        Quaternion viewdiection = transform.rotation;

        // The offset is first turned by the view's yaw offset from the body, then by the body's
        // rotation. The eye point therefore swings around the body as the view yaws away from it.
        Vector3 res = viewdiection * (roatateoffset * rel_viewposition);
        #endregion

        // 캐릭터의 포지션 값을 보정
        return (transform.position + res);
    }

    /// <summary>
    /// 캐릭터의 발사 조준 시점 위치 (머리 위치기준;  오프셋 반영함) ---  사격 기점 설정 용도
    /// </summary>
    /// <returns></returns>
    public override Vector3 AimFrom()
    {
        // Shots start from the same smoothed eye point used for view and aim, and calling this
        // also advances that smoothing.
        return GetViewLocation();
    }

    /// <summary>
    /// 지정 방향으로 회전
    /// </summary>
    /// <param name="newDirection"></param>
    /// <param name="up"></param>
    /// <param name="bRotateImmediate"></param>
    public void RotateTo(Vector3 newDirection, Vector3 up, bool bRotateImmediate)
    {
        // Directions with squared length under 0.001 are ignored, so asking to face the
        // character's own position changes nothing.
        if (newDirection.sqrMagnitude < 0.001f)
        {
            return;
        }


        // Yaw-only characters flatten the direction before normalising. A purely vertical
        // direction flattens to zero, and Unity's Normalize leaves it at zero.
        if (bRoationYawOnly)
        {
            newDirection.y = 0;
            newDirection.Normalize();
        }


        // While a smooth turn is running, the new direction only retargets it, even when an
        // immediate turn was asked for. Otherwise an immediate turn snaps with LookAt, and a
        // non-immediate one sets a target that UpdateRotationAndView advances each tick.
        if (rtDesiredDirection.active)
        {
            rtDesiredDirection.SetTarget(newDirection, up);
        }
        else
        {
            if (bRotateImmediate)
            {
                Vector3 newLookAtPosition = transform.position + newDirection;
                transform.LookAt(newLookAtPosition, up);
            }
            else
            {
                rtDesiredDirection.SetTarget(newDirection, up);
            }
        }
    }

    /// <summary>
    /// Each call lerps forward toward the target by Time.deltaTime * fRotationSpeed. With the
    /// default 30 at 60 fps the factor is 0.5, so half the remaining difference closes per call;
    /// Lerp clamps the factor, so 1 or more snaps. With bYangleEnable false the current forward's y
    /// is kept.
    /// </summary>
    public void RotateFaceTo(Vector3 pos, Vector3 up , bool bYangleEnable)
    {
        Vector3 newDirection;
        Vector3 currPosition = this.position;
        Vector3 LookAtDir = pos - currPosition;
        LookAtDir = Vector3.Normalize(LookAtDir);

        // The step uses Unity's frame time rather than the actor tick's timeDelta.
        float step = Time.deltaTime * fRotationSpeed;
        newDirection = LookAtDir;
        if (bYangleEnable == false)
        {
            newDirection.y = this.transform.forward.y;
            newDirection = Vector3.Normalize(newDirection);

        }
        this.transform.forward = Vector3.Lerp(this.transform.forward, newDirection, step);
    }
    /// <summary>
    /// 회전 갱신
    /// </summary>
    /// <param name="PitchDelta"></param>
    /// <param name="YawDelta"></param>
    /// <param name="RollDelta"></param>
    /// <param name="bRotateImmediate"></param>
    public void Rotate(float PitchDelta, float YawDelta, float RollDelta, bool bRotateImmediate)
    {
        // Yaw-only characters drop pitch and roll deltas before any other handling.
        if (bRoationYawOnly)
        {
            PitchDelta = 0.0f;
            RollDelta = 0.0f;
        }


        // An immediate rotation still feeds an active smooth turn instead of moving the transform,
        // so the running turn takes the deltas. With no turn running, each non-zero delta is
        // applied with transform.Rotate around transform.up, right and forward in that order.
        if (bRotateImmediate)
        {
            if (rtDesiredDirection.active)
            {
                rtDesiredDirection.RotateDelta(PitchDelta, YawDelta, RollDelta);
            }
            else
            {
                if (YawDelta != 0.0f)
                {
                    transform.Rotate(transform.up, YawDelta);
                }

                if (PitchDelta != 0.0f)
                {
                    transform.Rotate(transform.right, PitchDelta);
                }

                if (RollDelta != 0.0f)
                {
                    transform.Rotate(transform.forward, RollDelta);
                }
            }
        }
        else
        {
            if (rtDesiredDirection.active)
            {
                rtDesiredDirection.RotateDelta(PitchDelta, YawDelta, RollDelta);
            }
            else
            {
                // A non-immediate rotation with no turn running seeds the target from the current
                // facing, then applies the deltas to that target.
                rtDesiredDirection.SetTarget(transform.forward, transform.up);
                rtDesiredDirection.RotateDelta(PitchDelta, YawDelta, RollDelta);
            }
        }
    }


    /// <summary>
    /// 정지
    /// </summary>
    public void StopRotate()
    {
        // Cancels the smooth turn where it stands; the body keeps whatever facing it has reached.
        rtDesiredDirection.active = false;
    }


    /// <summary>
    /// 회전 및 시점 처리
    /// </summary>
    /// <param name="timeDelta"></param>
    /// <param name="timeCurrent"></param>
    public virtual void UpdateRotationAndView(float timeDelta, float timeCurrent)
    {
        // Rotate....
        if (rtDesiredDirection.active)
        {
            // Within the 0.5 tolerance passed to IsReached, the body snaps to the target and the
            // turn ends. Otherwise RotateVector moves forward by an amount of fRotationSpeed *
            // timeDelta; with fRotationSpeed 30 at 60 fps that is 0.5 per tick.
            if (rtDesiredDirection.IsReached(transform.forward, 0.5f))
            {
                // The direction is scaled only to give LookAt a point away from the character.
                // Zeroing y keeps yaw-only characters upright.
                Vector3 newDirection = rtDesiredDirection.toRotator.forward * 5.0f;

                if (bRoationYawOnly)
                {
                    newDirection.y = 0.0f;
                }


                transform.LookAt(transform.position + newDirection, Vector3.up);
                rtDesiredDirection.active = false;
            }
            else
            {
                Vector3 currDirection = rtDesiredDirection.RotateVector(transform.forward, fRotationSpeed * timeDelta);

                if (bRoationYawOnly)
                {
                    currDirection.y = 0.0f;
                }

                transform.LookAt(transform.position + currDirection * 5.0f, Vector3.up);
            }
        }

        // Calc Clamp of view rotation
        if (bLimitViewRotation)
        {
            // With view limits on, the view target is re-clamped every tick against the body's
            // current rotation, so turning the body moves the allowed view range with it. If no
            // view target is active, one is built from the clamped current view.
            if (rtDesiredViewRotation.active)
            {
                Vector3 clampedDirection = ClampViewDirection(transform.rotation.eulerAngles, rtDesiredViewRotation.toRotator, rViewRotationLimit);

                rtDesiredViewRotation.SetTarget(clampedDirection, Vector3.up);
            }
            else
            {
                Vector3 clampedDirection = ClampViewDirection(transform.rotation.eulerAngles, rViewRotation, rViewRotationLimit);

                rtDesiredViewRotation.SetTarget(clampedDirection, Vector3.up);
            }
        }


        // Rotate View....
        if (rtDesiredViewRotation.active)
        {
            if (rtDesiredViewRotation.IsReached(rViewRotation, 0.5f))
            {
                rViewRotation = rtDesiredViewRotation.toRotator;

                rtDesiredViewRotation.active = false;
                bViewRotationTransition = false;
            }
            else
            {
                // View speed grows with the remaining angle. For the local player the rate is t *
                // angle. For other characters the angle is divided by 20 and squared first.
                // Example: with t 90 and 40 remaining, the local rate is 3600 per second, the
                // remote rate 90 * 4 = 360, and with 10 remaining the remote rate is 90 * 0.25 =
                // 22.5.
                float t = bViewRotationTransition ? fViewRotationSpeedInTransition : fViewRotationSpeed;
                float fAddOnSpeed = rtDesiredViewRotation.rDesired.Angle(rViewRotation);
                if (!IsMyPlayerActor())
                {
                    fAddOnSpeed /= 20.0f;
                    fAddOnSpeed *= fAddOnSpeed;
                }
                rtDesiredViewRotation.RotateRotator(ref rViewRotation, (t * fAddOnSpeed) * timeDelta);
            }
        }


        // Update offset of view to body
        rViewOffset.FromEuler(CalcOffsetFrom(transform.rotation.eulerAngles, rViewRotation));

    }

    /// <summary>
    /// 기준 오일러와 대상 로테이터를 참조해서 오일러 오프셋 출력
    /// </summary>
    /// <param name="eulerRefence"></param>
    /// <param name="rTarget"></param>
    /// <returns></returns>
    public Vector3 CalcOffsetFrom(Vector3 eulerRefence, Rotator rTarget)
    {
        // A raw Euler difference can wrap past 180 (for example 10 minus 350 gives -340), which is
        // why the result goes through NomalizeEuler before it is used as an offset.
        Vector3 delatat = rTarget.toQuaterion.eulerAngles - eulerRefence;
        NomalizeEuler(ref delatat);

        return delatat;
    }

    /// <summary>
    /// 뷰 회전 방향값 Clamp
    /// </summary>
    /// <param name="eulerRefence"></param>
    /// <param name="rTarget"></param>
    /// <param name="constraint"></param>
    /// <returns></returns>
    public Vector3 ClampViewDirection(Vector3 eulerRefence, Rotator rTarget, RotatorConstraint constraint)
    {
        // Builds a clamped direction starting from the body's flattened forward. Yaw outside
        // YawMin..YawMax is replaced by exactly that limit measured from the body forward; inside
        // the limits, the target's own flattened forward is used. Pitch is then applied about the
        // horizontal axis, as the limit when exceeded or as the target's Pitch otherwise. Callers
        // feed the returned direction to SetTarget or FromLookDirection.
        Vector3 delatat = rTarget.toQuaterion.eulerAngles - eulerRefence;
        NomalizeEuler(ref delatat);
        Vector3 clampedForward = transform.forward;

        // Handle Yaw


        clampedForward.y = 0;
        clampedForward.Normalize();
        // Example: with YawMax 60, a yaw difference of 90 gives the body forward turned 60 around
        // world up, while a difference of 30 keeps the target's flattened forward unchanged.
        if (delatat.y > constraint.YawMax)
        {
            Quaternion rotateToMax = Quaternion.AngleAxis(constraint.YawMax, Vector3.up);
            clampedForward = rotateToMax * clampedForward;
        }
        else if (delatat.y < constraint.YawMin)
        {
            Quaternion rotateToMin = Quaternion.AngleAxis(constraint.YawMin, Vector3.up);
            clampedForward = rotateToMin * clampedForward;
        }
        else
        {
            clampedForward = rTarget.forward;
            clampedForward.y = 0;
            clampedForward.Normalize();
        }


        // Handle Pitch
        if ((delatat.x > constraint.PitchMax))
        {


            // Cross(up, forward) is the horizontal right axis for pitching. A limit is applied as
            // an absolute pitch from the horizontal forward, not as an offset from the current
            // view pitch.
            Vector3 rotateAxis = Vector3.Cross(Vector3.up, clampedForward);
            Quaternion rotateToMax = Quaternion.AngleAxis(constraint.PitchMax, rotateAxis);
            clampedForward = rotateToMax * clampedForward;
        }
        else if ((delatat.x < constraint.PitchMin))
        {

            Vector3 rotateAxis = Vector3.Cross(Vector3.up, clampedForward);
            Quaternion rotateToMin = Quaternion.AngleAxis(constraint.PitchMin, rotateAxis);
            clampedForward = rotateToMin * clampedForward;
        }
        else
        {
            Vector3 rotateAxis = Vector3.Cross(Vector3.up, clampedForward);
            Quaternion rotateOriginal = Quaternion.AngleAxis(rTarget.Pitch, rotateAxis);
            clampedForward = rotateOriginal * clampedForward;
        }

        return clampedForward;
    }

    /// <summary>
    /// 조준점과 시점 회전 동일화
    /// </summary>
    public void SyncAimToView()
    {
        // AI-controlled characters keep their own aim. For others, aim is copied from the view and
        // the body-relative aim offset is refreshed.
        if (bAIControlled == false)
        {
            rAimRotation = rViewRotation;
            CalcAimOffset();
        }
    }


    /// <summary>
    /// 컨트롤러를 통하지 않고 조준점 오프셋을 업데이트할 수는 없을까?
    /// </summary>
    public void CalcAimOffset()
    {
        // Only the pitch and yaw of the difference are stored; the roll of rAimOffset keeps its
        // previous value.
        Vector3 eulerRefence = transform.rotation.eulerAngles;

        Vector3 eulerTarget = rAimRotation.toQuaterion.eulerAngles;

        Vector3 delatat = eulerTarget - eulerRefence;

        NomalizeEuler(ref delatat);


        rAimOffset.Pitch = delatat.x;
        rAimOffset.Yaw = delatat.y;
    }

    /// <summary>
    /// 시점 회전
    /// </summary>
    /// <param name="PitchDelta"></param>
    /// <param name="YawDelta"></param>
    /// <param name="RollDelta"></param>
    /// <param name="bRotateImmediate"></param>
    public void RotateView(float PitchDelta, float YawDelta, float RollDelta, bool bRotateImmediate)
    {
        // View input is ignored while a transition started by RotateViewLookAt with bTransitionUse
        // is running. UpdateRotationAndView clears the flag when the target is reached.
        if (bViewRotationTransition)
            return;

        if (rtDesiredViewRotation.active)
        {
            rtDesiredViewRotation.RotateDelta(PitchDelta, YawDelta, RollDelta);
        }
        else if (bRotateImmediate)
        {
            // An immediate rotation under limits rebuilds the view from the clamped direction, and
            // FromLookDirection with world up removes any roll.
            rViewRotation.Rotate(PitchDelta, YawDelta, RollDelta);
            if (bLimitViewRotation)
            {
                Vector3 clampedDirection = ClampViewDirection(transform.rotation.eulerAngles, rViewRotation, rViewRotationLimit);

                rViewRotation.FromLookDirection(clampedDirection, Vector3.up);
            }
        }
        else
        {
            // A non-immediate rotation copies the current view into the target and applies the
            // deltas there, leaving the per-tick movement to UpdateRotationAndView.
            rtDesiredViewRotation.SetTarget(rViewRotation);
            rtDesiredViewRotation.RotateDelta(PitchDelta, YawDelta, RollDelta);
        }
    }


    /// <summary>
    /// 목표 위치를 바라보도록
    /// </summary>
    /// <param name="vTargetPosition"></param>
    /// <param name="bRotateImmediate"></param>
    /// <param name="bTransitionUse"></param>
    public void RotateViewLookAt(Vector3 vTargetPosition, bool bRotateImmediate, bool bTransitionUse)
    {
        // Targets closer than about 0.32 units to the eye (squared distance under 0.1) are
        // ignored, leaving the view and the transition flag unchanged.
        Vector3 vNewDirection = vTargetPosition - GetViewLocation();

        if (vNewDirection.sqrMagnitude < 0.1f)
            return;

        if (bLimitViewRotation)
        {
            rtDesiredViewRotation.SetTarget(vNewDirection.normalized, Vector3.up);
            Vector3 clampedDirection = ClampViewDirection(transform.rotation.eulerAngles, rtDesiredViewRotation.toRotator, rViewRotationLimit);

            rtDesiredViewRotation.SetTarget(clampedDirection, Vector3.up);
        }
        else
        {
            rtDesiredViewRotation.SetTarget(vNewDirection.normalized, Vector3.up);
        }

        if (bRotateImmediate)
        {
            // An immediate look passes a step of 360 to RotateRotator and then deactivates the
            // target, so no per-tick turning follows.
            rtDesiredViewRotation.RotateRotator(ref rViewRotation, 360.0f);
            rtDesiredViewRotation.active = false;
        }

        // The flag selects the faster transition speed in UpdateRotationAndView and blocks
        // RotateView input until an active target is reached.
        bViewRotationTransition = bTransitionUse;
    }


    /// <summary>
    /// 시점 회전을 몸의 회전과 동일하게 맞춤
    /// </summary>
    public void SyncViewToRotation()
    {
        // Keeps the current view pitch but takes yaw from the body. The body forward is pitched by
        // rViewRotation.Pitch around the body's right axis, and the result becomes the view.
        Vector3 vForwardObject = transform.forward;
        Vector3 vRightObject = transform.right;

        Quaternion qAfterPitchRot = Quaternion.AngleAxis(rViewRotation.Pitch, vRightObject);
        vForwardObject = qAfterPitchRot * vForwardObject;

        rViewRotation.FromLookDirection(vForwardObject, Vector3.up);
    }


    public virtual EActionState CurrentActionEnum
    {
        get
        {
            return eCurrentActionState;
        }
    }

    /// <summary>
    /// Packet layout: net id, then the state as a byte. When param is given, it is followed by the
    /// target actor id (0 when there is none), vecVar1, rotVar1 and floatVar1. Without param only
    /// the id and the state are written.
    /// </summary>
    private void _SendMoveState(EMovingState eState, NetStateParam param)
    {
        var net = Core.Singleton.Get<GameNet>();
        Packet sendPacket = net.TCP.GetPacketForSend();

        sendPacket.Write(uNetId);
        sendPacket.Write((byte)eState);

        if (param != null)
        {
            int actorId = 0;

            if (param.actorVar1 != null)
                actorId = param.actorVar1.iActorID;

            sendPacket.Write(actorId);
            sendPacket.Write(param.vecVar1);
            sendPacket.Write(param.rotVar1);
            sendPacket.Write(param.floatVar1);
        }

        net.TCP.SendPacket(PACKET_TYPE.ACTOR_MOVING_STATE);

        // 웨이포인트 이동이 아니면 타겟 웨이포인트 표시 끔
        var human = this as CharacterHuman;
        // Any state other than waypoint movement hides a human's target-waypoint marker. This
        // happens after sending and before the local state change.
        if (human != null && eState != EMovingState.MoveWayPoint)
            human.SetShowTargetWaypoint(false);
    }

    /// <summary>
    /// 상태를 전파해서 실행
    /// </summary>
    /// <param name="state"></param>
    /// <param name="param"></param>
    public void ChangeMovingByNet(EMovingState state, NetStateParam param)
    {
        // Applies a state received from the network. It skips the duplicate check and does not
        // call _SendMoveState, so the state is not sent back out.
        _ChangeMoving(state, param);
    }
    /// <summary>
    /// 상태 바꾸기;  네트워크 액터들에게 메시지 전파 처리는 여기서 함
    /// </summary>
    /// <param name="eNewstate"></param>
    public void ChangeMoving(EMovingState eNewstate, NetStateParam param = null)
    {
        // Dev, training and offline play apply the state locally. A repeat of the current state is
        // dropped, except MoveWayPoint, which is re-entered so a new waypoint target takes effect.
        if (Util.IsGameEngineDev() || Util.IsTrainingModePlay() || Util.IsNotConnectPlay())
        {
            if (eMovingState == eNewstate && eMovingState != EMovingState.MoveWayPoint)
                return;

            _ChangeMoving(eNewstate, param);
        }

        else if (Util.IsMultiPlay() && !Util.IsNotConnectPlay())
        {
            // In a connected multiplayer game nothing changes until the match has started.
            if (Core.Singleton.Get<GameRegistry>().IsMultiGamePlayStart == false)
                return;

            // 이동 상태를 전파해야 할 건, 타켓 플레이어의 경우만임
            if (GamePlayerStatus == ePlayerStatus.Mine)
            {
                // The local player's own character sends first and then applies, so peers and the
                // local copy enter the same state.
                _SendMoveState(eNewstate, param);
                _ChangeMoving(eNewstate, param);
            }
            // 아바타 또는 적군은 호스트만 보냄
            else if (GamePlayerStatus == ePlayerStatus.AI)
            {
                // AI objects tagged player (compared in lower case) change only on the host and
                // only off the AIAlly team, and they broadcast when they do. Other AI objects off
                // AIAlly change locally without sending.
                if (this.gameObject.tag.ToLower() == "player")
                {
                    if (GetTeamID() != (int)GameConfig.Team.AIAlly && Core.Singleton.Get<GameRegistry>().IsHost())
                    {
                        _SendMoveState(eNewstate, param);
                        _ChangeMoving(eNewstate, param);
                    }
                }
                else
                {
                    if (GetTeamID() != (int)GameConfig.Team.AIAlly)
                        _ChangeMoving(eNewstate, param);
                }
            }
            else if (GamePlayerStatus == ePlayerStatus.Opponent)
            {
                // Opponent characters apply the state locally without sending anything.
                _ChangeMoving(eNewstate, param);
            }

            // In co-op, AIAlly characters change here. For AI-status characters the branches above
            // exclude AIAlly, so this is the only place their state is applied.
            if (Util.IsCoopModePlay() && GetTeamID() == (int) GameConfig.Team.AIAlly)
            {
                _ChangeMoving(eNewstate, param);
            }
        }
    }

    /// <summary>
    /// 이동 상태 바꾸기
    /// </summary>
    /// <param name="eNewstate"></param>
    private void _ChangeMoving(EMovingState eNewstate, NetStateParam param)
    {
        // In multiplayer, a remote or AI character whose Animator is disabled is brought back
        // through playerRagdollComp.Resurrect before the new state is entered. Only CharacterHuman
        // characters can do this.
        if (Util.IsMultiPlay())
        {
            // 대상 플레이어에게는 로컬 모드로 조종만 시키자
            if (IsOpponentPlayerActor() || IsAIPlayerActor())
            {
                if (Animator != null && !Animator.enabled)
                {
                    var character = this as CharacterHuman;
                    if (character != null)
                    {
                        character.playerRagdollComp.Resurrect();
                    }
                }
            }
        }

        // The exit hook receives the old state and the enter hook the new one, both before any
        // state coroutine starts; subclasses override them.
        OnExitMoveState(eMovingState);


        eMovingState = eNewstate;

        OnEnterMovingState(eMovingState, param);

        switch (eNewstate)
        {
            case EMovingState.Idle:
                // The Idle, CoverMove and MoveToLocation coroutines loop while eMovingState keeps
                // their value, so assigning a new state ends the previous loop on its next frame.
                StartCoroutine(MovingIdle());
                break;

            case EMovingState.MoveWayPoint:
                // MoveWayPoint needs param, because the waypoint comes from actorVar1. Hand flip
                // is cleared and the weapon reattached to the normal arm bone before the subclass
                // movement runs.
                waypointTo = (WayPoint)param.actorVar1;
                if (waypointTo != null)
                {
                    bHandFlip = false;
                    SetWeaponHandType();
                    MovingWayPointExcute();
                }
                break;

            case EMovingState.CoverMove:
                StartCoroutine(MovingCover());
                break;

            case EMovingState.Dead:
                DeadState();
                break;

            case EMovingState.MoveToLocation:

                // The destination is read from param.vecVar1, which MoveToLocation fills.
                StartCoroutine(MovingToLocation(param.vecVar1));
                break;
        }
    }

    public virtual void MovingWayPointExcute()
    {
    }

    public virtual void SetCoverType()
    {
    }

    /// <summary>
    /// 새로운 모드에 들어갔을 때
    /// </summary>
    /// <param name="eState"></param>
    public virtual void OnEnterMovingState(EMovingState eState, NetStateParam param)
    {

    }

    /// <summary>
    /// 이전 모드에서 나갔을 때
    /// </summary>
    /// <param name="eState"></param>
    public virtual void OnExitMoveState(EMovingState eState)
    {

    }




    /// <summary>
    /// 웨이포인트 이동
    /// </summary>
    /// <param name="wp"></param>
    public void MoveTo(WayPoint wp)
    {
        if (wp == null)
            return;
        // Reuses the shared movingstateParam, so its other fields keep whatever values earlier
        // moves left in them.
        movingstateParam.actorVar1 = wp;
        ChangeMoving(EMovingState.MoveWayPoint, movingstateParam);
    }

    /// <summary>
    /// 특정 위치
    /// </summary>
    /// <param name="destination"></param>
    public void MoveToLocation(Vector3 destination)
    {
        // While already moving to a location, only the agent destination is updated: no state
        // change and no network message. Otherwise the status speed and the destination go into
        // the shared param and a state change is requested.
        if (eMovingState == EMovingState.MoveToLocation)
        {
            if (naviAgent != null && naviAgent.enabled)
                naviAgent.SetDestination(destination);
        }
        else
        {
            movingstateParam.floatVar1 = Status.Speed_s;
            movingstateParam.vecVar1 = destination;
            ChangeMoving(EMovingState.MoveToLocation, movingstateParam);
        }
    }


    /// <summary>
    /// 현재 (true값으로 활성) 상태가 이동 중임?
    /// </summary>
    /// <returns></returns>
    public bool IsMoving()
    {
        if (eMovingState == EMovingState.MoveWayPoint || eMovingState == EMovingState.MoveToLocation)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Idle 상태
    /// </summary>
    /// <returns></returns>
    public EMovingState DecideIdleMoving(WayPoint wp)
    {
        // Maps a waypoint to a resting state: a CoverPoint or a subclass of it gives CoverMove;
        // anything else, or null, gives Idle.
        if (wp == null)
            return EMovingState.Idle;

        // 엄폐 상태임
        if (wp.IsSameOrSubClass(typeof(CoverPoint)))
        {
            return EMovingState.CoverMove;
        }

        return EMovingState.Idle;
    }

    public void StopMove()
    {
        // Stops only when the agent has a path, and vVelocity is cleared only in that case.
        if (naviAgent != null && naviAgent.hasPath)
        {
            naviAgent.Stop(true);
            vVelocity = Vector3.zero;
        }
    }

    public void ToIdleMove()
    {
    }

    public virtual IEnumerator MovingIdle()
    {
        // 이동 중 멈춰라
        StopMove();

        // 상태가 변경될 때까지 대기
        while (eMovingState == EMovingState.Idle)
        {
            // Checks the state once per frame and ends as soon as it is no longer Idle.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Moves srcValue toward targetValue by at most MaxDelta without overshooting. Example: 5
    /// toward 2 with step 2 gives 3, then 2, and then stays at 2.
    /// </summary>
    void FloatToward(ref float srcValue, float targetValue, float MaxDelta)
    {
        if (srcValue > targetValue)
        {
            srcValue = srcValue - MaxDelta;
            if (srcValue < targetValue)
                srcValue = targetValue;
        }
        else if (srcValue < targetValue)
        {
            srcValue = srcValue + MaxDelta;
            if (srcValue > targetValue)
                srcValue = targetValue;
        }
    }

    public virtual IEnumerator MovingToLocation(Vector3 destinationPosition)
    {
        movetoPoint = destinationPosition;
        Vector3 facedir = movetoPoint - this.transform.position;
        facedir.Normalize();


        // The current rotation speed is saved and restored when the loop ends, because the agent
        // branch may replace it for this move.
        float defaultRotationSpeed = fRotationSpeed;


        // 목적지로 이동함
        if (naviAgent != null && naviAgent.enabled)
        {
            bool res = naviAgent.SetDestination(movetoPoint);
            if (!res)
            {
                // If the agent rejects the destination, the coroutine ends with the state still
                // MoveToLocation and fRotationSpeed unchanged.
                yield break;
            }
            else if (naviAgent.updateRotation == false)
            {
                // 목적지까지 이동시간 계산
                NavMeshPath path = new NavMeshPath();
                // When the agent does not rotate the character itself, the turn rate is set so
                // that facing the destination takes about as long as the walk: total
                // corner-to-corner path length divided by agent speed. Example: a 10-unit path at
                // speed 5 takes 2 seconds, so a 90 difference gives fRotationSpeed 45.
                float allpathLength = 0.0f;
                if (naviAgent.CalculatePath(movetoPoint, path))
                {
                    for (int i = 0; i < path.corners.Length - 1; i++)
                    {
                        allpathLength += (path.corners[i + 1] - path.corners[i]).magnitude;
                    }
                }

                // The tiny addend keeps an agent speed of 0 from dividing by zero.
                float expectedTimeArrive = allpathLength / (naviAgent.speed + 0.000001f);
                float facedeltaangle = Vector3.Angle(facedir, transform.forward);
                fRotationSpeed = facedeltaangle / expectedTimeArrive;
            }
        }


        // Each frame copies the agent's velocity into vVelocity. On arrival, OnArrive notifies the
        // skill manager and the controller, and then Idle is requested. Without an agent, arrival
        // means being within 0.1 units of the point; this loop does not move the character itself.
        while (eMovingState == EMovingState.MoveToLocation)
        {
            if (naviAgent != null)
            {
                if (naviAgent.enabled)
                {
                    vVelocity = naviAgent.velocity;

                    if (IsNavAgentReach(naviAgent))
                    {
                        // 도착처리
                        OnArrive();

                        // 멈춰서기
                        ChangeMoving(EMovingState.Idle, null);
                        // The break is needed because ChangeMoving can drop the request, for
                        // example before a multiplayer match starts, which would leave the state
                        // unchanged and keep the loop running.
                        break;
                    }
                }
            }
            else
            {
                if ((gameObject.transform.position - movetoPoint).magnitude < 0.1f)
                {
                    ChangeMoving(EMovingState.Idle, null);
                    break;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        // Reached after arrival or after the state changes elsewhere, so the default rotation
        // speed comes back in both cases.
        fRotationSpeed = defaultRotationSpeed;
    }

    /// <summary>
    /// 도착 했는가
    /// </summary>
    /// <returns></returns>
    public bool IsNavAgentReach(NavMeshAgent agent)
    {
        // Arrived means no path calculation pending, remaining distance within stoppingDistance,
        // and either no path or zero velocity. A missing or disabled agent is reported as not
        // arrived.
        if (agent == null || agent.enabled == false)
            return false;

        if (!agent.pathPending)
        {
            if (agent.remainingDistance <= agent.stoppingDistance)
            {
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0.0f)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsNavAgentReach()
    {
        return IsNavAgentReach(naviAgent);
    }

    /// <summary>
    /// 목표 지점까지 남은 거리
    /// </summary>
    /// <returns></returns>
    public float NaviAgentRemainDistance()
    {
        // Returns 0 when there is no enabled agent, which reads the same as having arrived.
        if (naviAgent == null)
            return 0.0f;

        if (!naviAgent.enabled)
            return 0.0f;

        return naviAgent.remainingDistance;
    }

    public virtual IEnumerator MovingCover()
    {
        // Without a current waypoint the state stays CoverMove but no coroutine waits on it.
        if (waypointCurrent == null)
            yield break;

        // 상태가 변경될 때까지 대기
        while (eMovingState == EMovingState.CoverMove)
        {
            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// 파괴 효과 출력
    /// </summary>
    public override void DestroyEffect()
    {
        // Reuses the single hidden instance created in _LoadEffects and moves it to this
        // character. It was instantiated without a parent, so it is not destroyed with the
        // character.
        if (null != DestroyEffectPrefab)
        {
            DestroyEffectPrefab.transform.position = this.position;
            DestroyEffectPrefab.transform.rotation = this.rotation;
            DestroyEffectPrefab.SetActive(true);
        }
    }

    /// <summary>
    /// Sends a Dead actor event to listeners first, with this character as sender. It then cancels
    /// any running skill, sets the Animator's Dead flag unless bAvoidDeadState is set, tells the
    /// controller, hides the weapon if asked, stops hand IK and restores body shaders if a skill
    /// shader is active.
    /// </summary>
    public void DeadState()
    {
        // job 발생 시킴
        ActorEvent newEvent = new ActorEvent(EActorEvent.Dead);
        newEvent.senderActor = this;
        ActorEventListener.OnActorEvent(newEvent);

        // 스킬 전부 취소 ^^
        if (skillManager.IsInSkillState)
            skillManager.ForceSkillEnd();

        if (bAvoidDeadState == false)
        {
            if (Animator != null)
            {
                Animator.SetBool("Dead", true);
            }
        }

        // 컨트롤러 처리
        if (this.Controller != null)
        {
            this.Controller.OnCharacterDead();
        }

        if (bHideWeaponOnDeath && currentWeapon != null)
        {
            currentWeapon.SetHide(true);
        }
        // Hand IK is turned off so OnAnimatorIK stops pinning the hands to the weapon.
        bUsingHandIK = false;

        if (sSkillSahderInfo.bActive)
            RestoreShaderSet();
    }

#region 데미지

    /// <summary>
    /// 캐릭터간 공격 처리
    /// </summary>
    /// <param name="target">대상</param>
    /// <param name="damageinfo">정보</param>
    /// <param name="vHitPosition">타격 위치</param>
    /// <param name="vHitNormal">타격 방향(노멀)</param>
    /// <param name="bIgnoreStats">반호 설정 무시 유무</param>
    public bool ExecuteAttackGameCharacter(GameActor target, DamageInfoStruct damageinfo, Vector3 vHitPosition, Vector3 vHitNormal, EHitBox ehitbox, HitBox hitboxcomp, string bonename, bool bIgnoreStats = false)
    {
        // A dead attacker cannot attack. ExecuteAttack produces dmgInstance, and a false result
        // stops before any hit processing.
        if (IsDead())
        {
            return false;
        }

        DamageInstance dmgInstance = null;

        // 공격을 실행
        if (ExecuteAttack(target, damageinfo, vHitPosition, vHitNormal, ehitbox, hitboxcomp, bonename, out dmgInstance, bIgnoreStats) == false)
        {
            return false;
        }

        // 타격 대상이 캐릭터라면? ---- > 이 부분 GameCharacter 외에는 로직이 나누어질 필요 있음
        if (target is ObjectCharacter)
        {
            // Each branch only chooses the generic type passed to _ProcessAttacked. Once
            // ExecuteAttack has succeeded, true is returned whether or not any branch matched.
            ObjectCharacter objTarget = target as ObjectCharacter;

            _ProcessAttacked(this, objTarget, dmgInstance);
        }
        else if (target is MechCharacter)
        {
            MechCharacter mechTarget = target as MechCharacter;

            _ProcessAttacked(this, mechTarget, dmgInstance);
        }
        else if (target is GameCharacter || target is CharacterBot)
        {
            GameCharacter charTarget = target as GameCharacter;

            _ProcessAttacked(this, charTarget, dmgInstance);
        }

        return true;
    }


    /// <summary>
    /// 타격 처리
    /// </summary>
    /// <param name="attacked"></param>
    private void _ProcessAttacked<T>(GameCharacter owner, T attacked, DamageInstance damage) where T : GameActor
    {
        // In engine-dev play, a non-master target only simulates the hit while a master target
        // takes it through OnAttacked. Every other mode hands off to the multiplayer path.
        if (Util.IsGameEngineDev())
        {
            if (attacked.IsMaster() == false)
                attacked.AttackedSimulated(damage);
            else
                attacked.OnAttacked(owner, damage, false);
        }
        else
        {
            _ProcessAttacked_MultiPlay(owner, attacked, damage);
        }
    }

    /// <summary>
    /// God mode and already-dead targets ignore the hit completely: no base damage handling, no
    /// death processing, no controller notice.
    /// </summary>
    public override void OnAttacked(GameActor attacker, DamageInstance dmgInstance, bool bNetWork = false)
    {
        // 준 데미지 처리를 통해 옵져버 대상으로 등록됨(차후 전파 설계 필요)
        if (bGodMode)
        {
            return;
        }

        // 죽은 상태이면 리턴;
        bool wasDead = IsDead();
        if (wasDead)
        {
            return;
        }

        base.OnAttacked(attacker, dmgInstance, bNetWork);

        // Death is detected by comparing before and after the base damage handling, so
        // _ProcessDeadStatus runs once, on the killing hit only.
        bool isDead = !wasDead && IsDead();
        if (isDead)
        {
            _ProcessDeadStatus(attacker, dmgInstance);
        }

        // Only the master copy tells its controller, passing attacker.GetTopAttacker() rather than
        // the direct attacker.
        if (Controller != null && IsMaster())
        {
            // 공격을 받았음을 컨트롤러에게 알림
            Controller.OnCharacterAttacked(attacker.GetTopAttacker(), dmgInstance);
        }
    }

    /// <summary>
    /// Same flow as OnAttacked, but damage is applied through the base parasite handler.
    /// </summary>
    public override void OnAttackedParasite(GameActor attacker, DamageInstance dmgInstance, bool bNetWork = false)
    {
        // 준 데미지 처리를 통해 옵져버 대상으로 등록됨(차후 전파 설계 필요)
        if (bGodMode)
        {
            return;
        }

        // 죽은 상태이면 리턴;
        bool wasDead = IsDead();
        if (wasDead)
        {
            return;
        }

        base.OnAttackedParasite(attacker, dmgInstance, bNetWork);

        bool isDead = !wasDead && IsDead();
        if (isDead)
        {
            _ProcessDeadStatus(attacker, dmgInstance);
        }

        if (Controller != null && IsMaster())
        {
            // 공격을 받았음을 컨트롤러에게 알림
            Controller.OnCharacterAttacked(attacker.GetTopAttacker(), dmgInstance);
        }
    }

    // 팀전만 적용함
    private void WriteAttackResult(GameActor attacker)
    {
        // Records a result only when the attacker is on the local player's team and this character
        // is not.
        int myTeam = Core.Singleton.Get<GameRegistry>().MyPlayer.TeamID;
        if (attacker.TeamID != myTeam || TeamID == myTeam)
        {
            return;
        }

        for (int i = 0; i < GameEngine.instance.currentGameinfo.teamInfos.Length; i++)
        {
            TeamInfo t = GameEngine.instance.currentGameinfo.teamInfos[myTeam];
            if (t.iTeamID == myTeam)
            {
                t.WriteAttackTeamResult(iFactoryIndex);
                break;
            }
        }
    }

    protected void _ProcessDeadStatus(GameActor attacker, DamageInstance dmgInstance)
    {
        // 애니메이션이 꺼져 있는 상태일 경우 강제로 켜줌
        if (Animator != null && Animator.enabled == false)
        {
            // The death animation needs the Animator, so it is switched back on if something had
            // disabled it.
            Animator.enabled = true;
        }

        // Engine-dev and offline play resolve the death locally here: remember the killer, run
        // _ProcessDead and record the team result. Other modes skip these three steps in this
        // method.
        if (Util.IsGameEngineDev() || Util.IsNotConnectPlay())
        {
            // 자신이 죽었을 경우 공격자를 기억해 둠
            attakerOfKill = attacker;

            _ProcessDead(attacker);

            WriteAttackResult(attacker);
        }

        if (this is CharacterHuman)
            CharacterHuman.LastVictim = this;

        // All combo, kill-mark, report and spectating work below needs a known attacker.
        if (attacker != null)
        {
            int comboCount = 0;
            // The combo UI and count apply when the killer is the local player, a mercenary, a
            // friend or the local player's summon; otherwise comboCount stays 0.
            if (attacker.IsMyPlayerActor() || attacker.IsMercenaryPlayerActor() || attacker.IsFriendActor() || attacker.IsMySummonedActor())
            {
                GameUI.instance.ShowComboUI(true);

                comboCount = Util.GetComboCount();
            }

            CharacterHuman newAttacker = attacker as CharacterHuman;
            if (newAttacker != null && newAttacker.IsMyPlayerActor())
            {
                // 데스매치에서 이겼을때
                bool isDeadMatchCounter = false;
                // Killing the character stored in RevengeNetId marks a revenge kill. The stored id
                // is cleared on any kill by the local player.
                if (newAttacker.RevengeNetId == uNetId)
                    isDeadMatchCounter = true;

                newAttacker.RevengeNetId = 0;

                // Only Grenade damage counts as a skill kill, both for the kill mark and for the
                // Skill_Kill report.
                bool isSkillKilled = (dmgInstance.eDamageType == EDamageType.Grenade);

                GameUI.instance.KillMarkActivate(dmgInstance.eDamageType, dmgInstance.eHitBoxAttacked, comboCount, isDeadMatchCounter, isSkillKilled, false);

                // A headshot needs Bullet or Rocket damage landing on the Head hitbox.
                bool bHeadshot = (dmgInstance.eDamageType == EDamageType.Bullet || dmgInstance.eDamageType == EDamageType.Rocket) && dmgInstance.eHitBoxAttacked == EHitBox.Head;

                if (bHeadshot)
                {
                    // 헤드샷
                    attacker.Play2DSoundSF("HeadShot");
                    attacker.Play2DSoundSF("HeadShotBlood");

                    // Range(0, 100) returns 0 to 99, and 50 of those values are even, so the voice
                    // line plays on about half of headshots.
                    int randvalue = UnityEngine.Random.Range(0, 100);
                    if (randvalue % 2 == 0)
                        attacker.Play2DSoundSF("HeadShotVoice");


                    // Quest ### KillCount, HeadShotCount ### 
                    if (Util.IsGameEngineDev() == false)
                    {
                        MissionCore.instance.InputData(new Quest_CheckValueData(ENewCondition.HeadShotCount, 1, Util.GetGameTypeIndex(), eMissionLayer.IGNORE_LAYER),
                                                       new Quest_CheckValueData(ENewCondition.KillCount, 1, Util.GetGameTypeIndex(), eMissionLayer.IGNORE_LAYER));
                    }

                    Core.Singleton.Get<GameRegistry>().gunScoreReport.SetValue(GameUI.instance.iCurrentWeaponIndex, eData.headShot, 1, eData.kill, 1);
                }

                else
                {
                    (Core.ScenePresenter as InGameScene).UISound.Play("PlayerKill", UISound.Trigger.Custom);

                    // Quest ### KillCount ### 
                    if (Util.IsGameEngineDev() == false)
                    {
                        MissionCore.instance.InputData(new Quest_CheckValueData(ENewCondition.KillCount, 1, Util.GetGameTypeIndex(), eMissionLayer.IGNORE_LAYER));
                    }

                    Core.Singleton.Get<GameRegistry>().gunScoreReport.SetValue(GameUI.instance.iCurrentWeaponIndex, eData.kill, 1);
                }


                // 유탄(Rifle Grenade), RPG-7(Rocket) , 테슬라건 (전기효과)
                try
                {
                    // The gun skill gauge grows on bullet, rocket and object-explosion kills. Any
                    // exception here is caught so the reports below still run.
                    if (dmgInstance.eDamageType == EDamageType.Bullet || dmgInstance.eDamageType == EDamageType.Rocket || dmgInstance.eDamageType == EDamageType.ObjectExplosion)
                    {
                        if (null != newAttacker.gunSkillManager)
                            newAttacker.gunSkillManager.IncreaseGunSkillGage(GunSkillManager.GageType.Kill);
                    }
                }
                catch
                {
                    //nothing..
                }

                GameReport report = Core.Singleton.Get<GameRegistry>().MyPlayer.Report;
                if (report != null)
                {
                    report.SetReport(dfAchievements.eType.Combo, comboCount);

                    if (bHeadshot)
                        report.SetReport(dfAchievements.eType.Headshot, 1);

                    // eActorRole is the victim's role, so kill and streak achievements count only
                    // for victims in the Player role.
                    if (eActorRole == ActorRole.Player)
                    {
                        report.SetReport(dfAchievements.eType.Kill, 1);
                        report.SetReport(dfAchievements.eType.Continueous_Kill, 1);

                        if (isSkillKilled)
                            report.SetReport(dfAchievements.eType.Skill_Kill, 1);
                    }

                    // Slot 0 and slot 1 map to the two gun kill reports; any other index adds
                    // neither.
                    int gunSlot = newAttacker.GetCurrWeaponIndex();
                    if (gunSlot == 0)
                        report.SetReport(dfAchievements.eType.GunA_Kill, 1);
                    else if (gunSlot == 1)
                        report.SetReport(dfAchievements.eType.GunB_Kill, 1);
                }

                if (Util.IsTrainingModePlay())
                {
                    inGameScene.SetTrainingDeathEvent();

                    OnTrainingDeadEvent();
                }
            }

            if (newAttacker != null)
            {
                CharacterHuman.LastKiller = newAttacker;
            }

            if (Util.IsNotConnectPlay())
            {
                NotConnectActorDeadInfo(attacker, dmgInstance);
            }

            //관전
            var gameScene = Core.ScenePresenter as InGameScene;
            // 상대방에 의해 죽음
            if (newAttacker != null && !newAttacker.IsMyPlayerActor() && IsMyPlayerActor())
            {
                // When another character kills the local player, the killer's net id is kept for
                // revenge and spectating starts.
                RevengeNetId = newAttacker.uNetId;

                if (gameScene != null)
                {
                    gameScene.GameMode.StartSpectating();
                }
            }

            // 자기 외에 다른 사람이 죽음
            if (!IsMyPlayerActor())
            {
                // Any death other than the local player's asks the game mode to check the next
                // spectating target.
                if (gameScene != null)
                {
                    gameScene.GameMode.CheckNextSpectating();
                }
            }

        }


        // A grenade still held by a dying thrower is cleared, hidden and released, and the throw
        // check is switched off.
        if (bCheckOwnerActiveOnThrow)
        {
            if (grenadeObj != null)
            {
                grenadeObj.ClearProjectile();
                grenadeObj.gameObject.SetActive(false);
                grenadeObj = null;
            }
            bCheckOwnerActiveOnThrow = false;
        }
    }

    /// <summary>
    /// 매치메이킹 없는 단일 플레이 일 경우
    /// </summary>
    /// <param name="attacker"></param>
    public void NotConnectActorDeadInfo(GameActor attacker, DamageInstance dmgInstance)
    {
        // Offline scoring. The killer's kill count goes up by one. Team play credits the other
        // team of a victim on team 0 or 1, and a killer reaching exactly 15 kills ends the match,
        // as a win when that killer is the local player and a loss otherwise. Example: going from
        // 14 to 15 ends it.
        var atkCharacter = attacker as CharacterHuman;
        if (atkCharacter != null)
            atkCharacter.kill++;

        //킬&스코어
        GameUI.instance.UIWnd_KillInfo(attacker.uNetId, uNetId, dmgInstance.eHitBoxAttacked == EHitBox.Head);

        if (Util.IsIndividualPlay())
            GameUI.instance.UIWnd_SetScore(0, 0);
        else if (Util.IsTeamPlay())
        {
            // Team ids other than 0 and 1 add no score.
            if (GetTeamID() == 0) GameEngine.instance.currentGameinfo.teamInfos[1].TeamScore++;
            else if (GetTeamID() == 1) GameEngine.instance.currentGameinfo.teamInfos[0].TeamScore++;

            GameUI.instance.UIWnd_SetScore(GameEngine.instance.currentGameinfo.teamInfos[0].TeamScore, GameEngine.instance.currentGameinfo.teamInfos[1].TeamScore);
        }

        //승패처리
        var gameScene = Core.ScenePresenter as InGameScene;
        if (gameScene != null)
        {
            var _character = this as CharacterHuman;
            if (_character != null && atkCharacter != null && atkCharacter.kill == 15)
            {
                if (attacker.IsMyPlayerActor())
                {
                    gameScene.GameMode._GameEnd(eResult.Win);
                    gameScene.GameMode.GameEnd(eResult.Win, true, false, false);
                }
                else
                {
                    gameScene.GameMode._GameEnd(eResult.Lose);
                    gameScene.GameMode.GameEnd(eResult.Lose, true, false, false);
                }

                // After the match end calls, all AI is paused and the local player's input is
                // disabled before the end effect and the result page.
                Util.PauseAllAI();
                Util.EnableMyPlayerInput(false);

                GameUI.instance.OnGameEnd_PlayEffect(null, Vector3.zero, 3f, false);
                GameUI.instance.ShowResultPage(true, true);
            }
        }
    }

    public void OnTrainingSpawn()
    {
    }

    public void OnTrainingDeadEvent()
    {
        var pivotDummy = GetComponent<TrainingDummyStandingRotation>();
        if (pivotDummy != null)
            pivotDummy.FallBackward(true);
    }

    public void OnUpdateDeadState_PvP(float timeDelta)
    {

    }

    /// <summary>
    /// 부활까지 남은 시간
    /// </summary>
    /// <returns></returns>
    public float GetResurrectRemainTime()
    {
        // Counts down 5 seconds of real time from _Resurrect_StartTime. Example: died at 100, at
        // 103.5 it returns 1.5, and from 105 on it returns 0. Before any death the start is
        // float.MaxValue, so the result is a huge positive value.
        float timeDelta = Time.realtimeSinceStartup - _Resurrect_StartTime;
        float remainTime = 5.0f - timeDelta;
        return Mathf.Max(remainTime, 0.0f);
    }

    /// <summary>
    /// 부활 대기 시작 시간
    /// </summary>
    protected float _Resurrect_StartTime = float.MaxValue;

    /// <summary>
    /// 무기 무게에 의한 이동 속도 감소량
    /// </summary>
    private float curWeaponWeightMoveSpeed = 0.0f;

    /// <summary>
    /// 체력 회복
    /// </summary>
    private void _SendHpRecover(float curHealth)
    {
        // Packet layout: net id, then the current health as a float.
        var net = Core.Singleton.Get<GameNet>();
        Packet sendPacket = net.TCP.GetPacketForSend();
        sendPacket.Write(uNetId);
        sendPacket.Write(curHealth);

        net.TCP.SendPacket(PACKET_TYPE.HP_RECOVER);
    }

    /// <summary>
    /// 죽었을 때 (파괴 이펙트 연출 대기 ^^; 을 위해 사용)
    /// </summary>
    public void _ProcessDead(GameActor attacker = null)
    {
        // 사망 상태 강제 처리!!!
        if (fHealth_s > 0.0f)
            fHealth_s = 0.0f;

        // 플레이어 타켓 캐릭터가 죽은 경우 캐릭터별 ePlayerDeadType 골라줘야 함 (플레이어 래그돌 분기 처리)
        SetPlayerDeadType();

        // 바로 래그돌로 약화 시키고 페이드 처리하면서 부활 처리하자
        ChangeMoving(EMovingState.Dead, null);

        // A self-destroy is scheduled through DeadProc, and OnDeadProc counts it down each tick.
        if (bAutoDestroyOnDead)
        {
            DeadProc(fAutoDestroyDelayTime);
        }

        // The local player's camera switches to grayscale while dead.
        if (IsMyPlayerActor() && null != currentCamera)
        {
            currentCamera.SetOnGrayScale(true);
            PlaySoundSF("Respawn");
        }

        // 부활 처리를 위해 대기!!
        _Resurrect_StartTime = Time.realtimeSinceStartup;

        //일단 테스트 코드로
        if (Util.IsNotConnectPlay())
        {
            // Offline play respawns this character after 5 seconds. In connected play only the
            // local player's character gets the resurrect timer (except in demolition mode), and
            // only engine-dev play also schedules the 5-second respawn; otherwise no respawn is
            // scheduled here.
            StartCoroutine(ResurrectTest(5f));
        }
        else if (IsMyPlayerActor())
        {
            if (Util.IsDemolitionModePlay() == false)
                GameUI.instance.SetGameUI_ShowResurrectTimer();

            // 게임 엔진에서 테스트 용으로 임시 설정하는 부활 코드임
            if (Util.IsGameEngineDev())
            {
                StartCoroutine(ResurrectTest(5f));
            }
        }
    }

    private IEnumerator ResurrectTest(float waitTime)
    {
        // Offline, a start point is chosen from this character's room player: a random team start
        // in team play, a safe-zone start otherwise. That team's start is passed to Resurrect. In
        // other modes Resurrect gets no start point.
        yield return new WaitForSeconds(waitTime);

        var human = this as CharacterHuman;

        if (Util.IsNotConnectPlay())
        {
            // The local character is only checked to exist; the spawn point is chosen for this
            // character's own uNetId.
            var character = Core.Singleton.Get<GameRegistry>().MyCharacter as CharacterHuman;
            if (character != null)
            {
                var player = Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayer(uNetId);
                byte startIndex = 0;
                int teamId = player.TeamID;
                if (Util.IsTeamPlay())
                {
                    startIndex = human.FindPlayerStartIndex_Team_Random(player);
                }
                else
                {
                    startIndex = human.FindPlayerStartIndex_FFA_Safezone(player);
                }

                PlayerStart start = GameEngine.instance.currentGameinfo.teamInfos[teamId].GetPlayerStart(startIndex);
                human.Resurrect(start, false);
            }
        }
        else
        {
            human.Resurrect(null, false);
        }

    }

    /// <summary>
    /// 플레이어 타켓 캐릭터가 죽은 경우 캐릭터별 ePlayerDeadType 골라줘야 함 (플레이어 래그돌 분기 처리)
    /// </summary>
    public virtual void SetPlayerDeadType()
    {

    }

    /// <summary>
    ///  파괴 이펙트 연출 대기 ^^; 을 위해 사용)
    /// </summary>
    /// <param name="waitTime"></param>
    /// <returns></returns>
    private IEnumerator ActiveDisable(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // 그냥 비활성화 해버림
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 죽었을 때 (파괴 이펙트 연출 대기 ^^; 을 위해 사용)
    /// </summary>
    private float deadProcWaitTime;
    private float deadProcAccumTime;
    private bool startDeadProc = false;
    /// <summary>
    /// A second call while a countdown is pending is ignored, so the first delay wins.
    /// </summary>
    public void DeadProc(float waitTime)
    {
        if (startDeadProc)
            return;

        deadProcWaitTime = waitTime;
        deadProcAccumTime = 0;

        startDeadProc = true;
    }

    /// <summary>
    /// 죽었을 때 (파괴 이펙트 연출 대기 ^^; 을 위해 사용)
    /// </summary>
    public void OnDeadProc()
    {
        if (startDeadProc == false)
            return;

        // Uses Time.deltaTime rather than the timeDelta given to ActorTick. Example: a 2-second
        // wait at 60 fps destroys on about the 121st tick, once the running total passes 2.
        deadProcAccumTime += Time.deltaTime;
        if(deadProcWaitTime < deadProcAccumTime)
        {
            // 파괴 이펙트
            DestroyEffect();

            // 그냥 파괴 해버림
            Destroy(this.gameObject);

            // 데스 프록 취소
            deadProcAccumTime = 0;
            // Both counters are reset after Destroy is requested.
            startDeadProc = false;
        }
    }

#endregion

    /// <summary>
    /// 스킬 타격 지점 검사 요청
    /// </summary>
    /// <param name="attacked"></param>
    /// <param name="hitBoxType"></param>
    public override void NotifyAttackBoxTouched(GameActor attacked, EHitBox hitBoxType)
    {
        // Forwards the touched hitbox straight to the skill manager.
        skillManager.NotifyAttackBox(attacked, hitBoxType);
    }

    #region > EventCallBack <

    /// <summary>
    /// 무기 타겟 정보 변경
    /// </summary>
    /// <param name="aimfrom"></param>
    /// <param name="aimTo"></param>
    public virtual void SetWeaponTarget(Vector3 aimfrom, Vector3 aimTo, Vector3 direction)
    {
        if (currentWeapon != null)
        {
            currentWeapon.vFireFrom = aimfrom;
            currentWeapon.vFireDest = aimTo;
        }
    }


    /// <summary>
    /// 무기 타겟 정보 변경
    /// </summary>
    /// <param name="direction"></param>
    public virtual void SetWeaponDirection(Vector3 direction)
    {
        if (currentWeapon != null)
        {
            currentWeapon.vFireFrom = currentWeapon.GetBulletSpawnPosition();
            // The fire line starts at the muzzle and ends fMaxRange along direction. If direction
            // is not unit length, the end point scales with its length.
            currentWeapon.vFireDest = currentWeapon.vFireFrom + direction * currentWeapon.fMaxRange;
        }
    }

    /// <summary>
    /// 타겟 위치를 향해서 발사
    /// </summary>
    /// <param name="shotTarget"></param>
    public virtual void SetWeaponTargetPosition(Vector3 shotTarget)
    {
        if (currentWeapon != null)
        {
            currentWeapon.vFireFrom = currentWeapon.GetBulletSpawnPosition();
            // The muzzle-to-target vector is normalised, so the end point lies at full weapon
            // range along that line rather than at the target itself.
            currentWeapon.vFireDest = currentWeapon.vFireFrom + (shotTarget - currentWeapon.vFireFrom).normalized * currentWeapon.fMaxRange;
        }
    }

    /// <summary>
    /// 키 입력값
    /// </summary>
    /// <param name="eCommand"></param>
    /// <param name="commandValue"></param>
    public virtual void OnInput(EInputCommand eCommand, InputValue commandValue)
    {
        // Input is dropped while the character is dead, input is locked, the value is null, or a
        // skill is running. Each check only returns, so their order does not change the result.
        if (IsDead())
            return;

        if (bLockInput)
            return;

        if (commandValue == null) return;

        if (skillManager != null && skillManager.IsInSkillState)
            return;

        switch (eCommand)
        {
            // 공통 입력 처리
            case EInputCommand.AxisRotation:
                if (!bLockAxisInput)
                {
                    // Axis x drives yaw and axis y drives pitch.
                    RotateAxis(commandValue.vAxis.y, commandValue.vAxis.x);
                }
                break;
            case EInputCommand.CoverToggle:
                ToggleCover();
                break;
            case EInputCommand.SkillUse:
                {
                    if (hasSkills == true)
                    {
                        if (!skillManager.IsInSkillState)
                        {
                            // The slot number from the input is passed straight to
                            // CheckAndStartSkill.
                            var skilltablenum = commandValue.iValue; // commandValue.iValue는 1,2,3,4
                            skillManager.CheckAndStartSkill(skilltablenum, false, null);
                        }
                    }
                }
                break;
        }
    }


    /// <summary>
    /// 엄페 토글
    /// </summary>
    public void ToggleCover()
    {
        // In cover, this returns to Idle. In Idle, it heads to the closest tagged waypoint within
        // 5 units. In any other state nothing happens.
        if (eMovingState == EMovingState.CoverMove)
        {
            ChangeMoving(EMovingState.Idle, null);
        }
        else if (eMovingState == EMovingState.Idle)
        {
            WayPoint wp = FindClosestWayPoint(5.0f);
            if (wp != null)
                MoveTo(wp);
        }
    }

    /// <summary>
    /// 가까운 WayPoint 찾기
    /// </summary>
    /// <param name="radius"></param>
    /// <returns></returns>
    public WayPoint FindClosestWayPoint(float radius)
    {
        // Scans every active object tagged WayPoint on each call. Points beyond radius, or without
        // a WayPoint component, are skipped. The starting distance of 9999 also caps how far a
        // match can be.
        GameObject[] targets = GameObject.FindGameObjectsWithTag("WayPoint");
        float min_dist = 9999.0f;
        WayPoint wayClosest = null;

        for (int i = 0; i < targets.Length; i++)
        {
            float dist = Vector3.Distance(transform.position, targets[i].transform.position);
            if (dist > radius)
                continue;

            WayPoint wp = targets[i].GetComponent<WayPoint>();
            if (wp == null)
                continue;

            if (dist < min_dist)
            {
                min_dist = dist;
                wayClosest = wp;
            }
        }

        return wayClosest;
    }

    /// <summary>
    /// 지속 발사 여부
    /// </summary>
    /// <returns></returns>
    public bool IsFireStateHold()
    {
        // A weapon already holding fire counts as held. Otherwise a weapon that cannot fire is not
        // held, and with no GameInput a weapon that can fire counts as held.
        if (currentWeapon.IsFireHolding())
            return true;
        if (currentWeapon.CanFire() == false)
            return false;

        if (GameInput == null)
            return true;
        return GameInput.GetButton(EInputCommand.Fire1);
    }

    /// <summary>
    /// 무기 인벤에 소유자 설정~
    /// </summary>
    /// <param name="weaponobj"></param>
    public virtual void SetCurrentWeapon(Weapon weaponobj)
    {
        // A weapon with IK profiles turns hand IK on at full weight and keeps its profiles for
        // OnAnimatorIK; a weapon without them turns IK off.
        currentWeapon = weaponobj;
        if (weaponobj != null)
        {
            if (currentWeapon.weaponIK != null && currentWeapon.weaponIK.Length > 0)
            {
                bUsingHandIK = true;
                profileIK = currentWeapon.weaponIK;
                SetIKEnable(true);
            }
            else
            {
                bUsingHandIK = false;
                profileIK = null;
                SetIKEnable(false);
            }
        }
    }

    /// <summary>
    /// 현재 무기 바꿀 수 있는지 그런 의문시
    /// </summary>
    /// <returns>바꾸기 전에 여기 들려~</returns>
    public bool CanChangeWeapon()
    {
        // Without an inventory the answer is no. In single play, team-0 characters other than the
        // local player also cannot switch; everything else is decided by the inventory.
        if (InventoryManager == null)
            return false;

        // 싱글일 경우 팀1의 타플레이어는 무기 변경 불가능하구로.
        if (Util.IsSinglePlay() && TeamID == 0 && !IsMyPlayerActor())
        {
            return false;
        }

        if (InventoryManager.CanChangeWeapon(currentWeapon))
            return true;

        return false;
    }

    /// <summary>
    /// 무기 바꾸기
    /// </summary>
    /// <returns>바꾸었으면 true</returns>
    public bool ChangeWeapon()
    {
        if (InventoryManager != null && InventoryManager.ChangeWeapon(currentWeapon))
        {
            // UI refresh after a successful switch. While spectating, switches by other characters
            // update the watched-player slots; otherwise only the local player's own switch
            // updates its slots.
            if (SpectatingHelper.IsSpectating)
            {
                if (!IsMyPlayerActor())
                {
                    GameUI.instance.ChangeWeaponSlot_TargetPlayer(this); //My Player 의 무기 표시를 위해.
                }
            }
            else if (IsMyPlayerActor())
            {
                GameUI.instance.ChangeWeaponSlot_MyPlayer(this);
            }

            return true;
        }

        return false;
    }
    #endregion


    /// <summary>
    /// 하체/상체 각도 차에 의한 상체 Stretch 제한 값
    /// </summary>
    /// <returns></returns>
    public virtual bool IsUpperAnimBlendTransition()
    {
        return false;
    }

    /// <summary>
    /// 상체 애니메이션 블렌딩;  엄폐 중 전환 연출시 사용
    /// </summary>
    /// <param name="bOn"></param>
    /// <param name="bApplyImmediate"></param>
    public virtual void UpperAnimBlend(bool bOn, bool bApplyImmediate = true)
    {
    }

    #region 무기 제어
    
    /// <summary>
    /// 무기 슬롯에 무기 설정
    /// </summary>
    /// <param name="weap"></param>
    public void SetWeapon(EWeaponSlot slot, Weapon weap)
    {
        if (slot == EWeaponSlot.None)
            return;

        // The slot enum value is used directly as the index into weaponSlots, which has 11
        // entries; None is rejected before indexing.
        int iSlotIndex = (int)slot;
        weaponSlots[iSlotIndex] = weap;
    }

    /// <summary>
    /// 무기 타겟 정보 변경
    /// </summary>
    public void SetWeaponTarget(EWeaponSlot slot, Vector3 aimfrom, Vector3 aimTo, Vector3 direction)
    {
        if (slot == EWeaponSlot.None)
            return;

        Weapon weap = weaponSlots[(int)slot];
        if (weap != null)
        {
            weap.vFireFrom = aimfrom;
            weap.vFireDest = aimTo;
        }
    }

    /// <summary>
    /// 무기 타겟 정보 변경
    /// </summary>
    public void SetWeaponTarget(EWeaponSlot slot, Vector3 aimTo)
    {
        if (slot == EWeaponSlot.None)
            return;

        Weapon weap = weaponSlots[(int)slot];
        if (weap != null)
        {
            weap.vFireFrom = weap.GetBulletSpawnPosition();
            // Starts at the muzzle and ends exactly at aimTo, unlike the overloads that extend the
            // line to full weapon range.
            weap.vFireDest = aimTo;
        }
    }

    /// <summary>
    /// 무기 공이 날아 가는방향
    /// </summary>
    public void SetWeaponTargetWeaponDir(EWeaponSlot slot)
    {
        if (slot == EWeaponSlot.None)
            return;

        Weapon weap = weaponSlots[(int)slot];
        if (weap != null)
        {
            weap.vFireFrom = weap.GetBulletSpawnPosition();
            // Fires straight along the weapon's own forward for its full range.
            weap.vFireDest = weap.vFireFrom + weap.forward * weap.fMaxRange;
        }
    }


    /// <summary>
    /// 무기 슬롯에서 장착된 무기 획득
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public Weapon GetWeapon(EWeaponSlot slot)
    {
        if (slot == EWeaponSlot.None)
            return null;
        try
        {
            // An enum value outside the array is caught and reported as no weapon.
            return weaponSlots[(int)slot];
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// 발사 시작;  매 프레임 갱신 필요시 다른 함수를 사용함 (발사 방법에 따라 다름)
    /// </summary>
    public bool StartFire(EWeaponSlot slot)
    {
        if (slot == EWeaponSlot.None)
            return false;

        Weapon weap = weaponSlots[(int)slot];
        if (weap != null)
        {
            return weap.StartFire();
        }
        return false;
    }

    /// <summary>
    /// 발사 정지;  데이터 상태 초기화
    /// </summary>
    public void StopFire(EWeaponSlot slot)
    {
        if (slot == EWeaponSlot.None)
            return;

        Weapon weap = weaponSlots[(int)slot];
        if (weap != null)
        {
            // Stops only a weapon for which CanFire returns true. StopFireAll calls StopFire on
            // every filled slot without that check.
            if (weap.CanFire())
                weap.StopFire();
        }
    }

    /// <summary>
    /// 발사 정지;  데이터 상태 초기화... 보험차원에서 코딩 추가
    /// </summary>
    public void StopFireAll()
    {
        for(int i=0; i<weaponSlots.Length; i++)
        {
            if (weaponSlots[i] != null)
                weaponSlots[i].StopFire();
        }
    }

    /// <summary>
    /// 무기 숨김을 제어
    /// </summary>
    /// <param name="bHide"></param>
    public void HideWeapon(EWeaponSlot slot, bool bHide)
    {
        if (slot == EWeaponSlot.None)
            return;

        Weapon weap = weaponSlots[(int)slot];
        if (weap != null)
        {
            weap.SetHide(bHide);
        }
    }

    #endregion

    #region IK

    /// <summary>
    /// IK 활성화
    /// </summary>
    /// <param name="bEnable"></param>
    public void SetIKEnable(bool bEnable)
    {
        // The IK weight is all or nothing: 1 when enabled, 0 when not.
        fIKWeight = bEnable ? 1.0f : 0.0f;
    }
    #endregion


    #region 헤드온 카메라 관련

    /// <summary>
    /// 헤드 카메라 할당 해제
    /// </summary>
    public void ReleaseCamera()
    {
        currentCamera = null;
    }

    /// <summary>
    /// 캐릭터와 헤드온 카메라를 연결 시킴
    /// </summary>
    /// <param name="gamecamobject"></param>
    public void SetCamera(GameCamera gamecamobject)
    {
        currentCamera = gamecamobject;
    }

//==============================
// 카메라 연출
//==============================
	
    /// <summary>
    /// 카메라 셋 변경 (변경 불가 상태면 무시)
    /// </summary>
    /// <param name="strTag"></param>
    /// <param name="fTransitionTime"></param>
    public void ChangeCameraSet( string strTag, float fTransitionTime = 0f, GameInput GameInput = null)
    {
        // Ignored while bChangeCameraSetUnable is set or when no camera is attached.
        if (bChangeCameraSetUnable)
            return;

        if (null != currentCamera)
            currentCamera.StartCameraTransition(strTag, fTransitionTime, GameInput);
    }
#endregion

    #region 이벤트 처리
    /// <summary>
    /// 외부 이벤트 처리
    /// </summary>
    /// <param name="eventfromactor"></param>
    public override void OnActorEvent(ActorEvent eventfromactor)
    {
        if (eventfromactor == null) return;

        base.OnActorEvent(eventfromactor);

        switch (eventfromactor.eEventID)
        {
            case EActorEvent.MoveTo:
                {
                    // 웨이포인트
                    if (eventfromactor.actorVar1 != null && eventfromactor.actorVar1.IsSameOrSubClass(typeof(WayPoint)))
                    {
                        // A WayPoint actor in actorVar1 starts waypoint movement; otherwise
                        // vectorVar1 is used as a location.
                        MoveTo((WayPoint)eventfromactor.actorVar1);
                    }
                    else
                    {
                        MoveToLocation(eventfromactor.vectorVar1);
                    }
                }
                break;
            case EActorEvent.AI_Pause:
                // AI pause and resume lock and unlock input, matching the listeners registered in
                // StartActor.
                bLockInput = true;
                break;
            case EActorEvent.AI_Resume:
                bLockInput = false;
                break;
            case EActorEvent.DeActivate:
                {
                    this.gameObject.SetActive(false);
                }
                break;
            case EActorEvent.Dead:
                {
                    // A Dead event kills this character only when sent by a GameTrigger. The event
                    // DeadState broadcasts has a character as sender, so it does not come back
                    // through this branch.
                    if (eventfromactor.senderActor is GameTrigger)
                        _ProcessDead();
                }
                break;
            case EActorEvent.Destroy:
                {
                    Destroy(this.gameObject);
                }
                break;
        }

        // 컨트롤러에게도 전달해줌
        if (this.Controller != null)
            this.Controller.OnActorEvent(eventfromactor);

        // The event then also goes to the controller and to the skill manager, including events
        // already handled above.
        skillManager.OnActorEvent(eventfromactor);
    }


    /// <summary>
    /// 타격 통보
    /// </summary>
    /// <param name="dmgInstance"></param>
    /// <param name="bCritical"></param>
    /// <param name="bDamageTxt"></param>
    /// <param name="bWeakPoint"></param>
    public override void HitEffect(DamageInstance dmgInstance, bool bCritical, bool bDamageTxt, bool bWeakPoint)
    {
        if (dmgInstance == null)
        {
            return;
        }

        // 공통 이펙트 & 데미지 출력 처리
        base.HitEffect(dmgInstance, bCritical, bDamageTxt, bWeakPoint);

        // The pooled hit effect is used for hits that are not weak points, and for weak-point hits
        // whose hitbox has no material when a pool key exists. All other hits let the scene spawn
        // the effect for the hitbox material.
        bool bNoMaterial = false;

        if (!bWeakPoint)
        {
            bNoMaterial = true;
        }
        else if (dmgInstance.hitBox.material == null && (_despawnKey != null && _despawnKey.Length > 0))
        {
            bNoMaterial = true;
        }

        // 이펙트 사운드 출력 처리
        if (bNoMaterial)
        {
            HitEffectBySet(dmgInstance);
        }
        else
        {
            inGameScene.IngameEffect.SpawnEffect(dmgInstance.hitBox.material, dmgInstance.vHitPosition,
                                      dmgInstance.vHitNormal);
        }
        // The rim flash is requested for every hit that reaches this point, after the particle
        // effect.
        HitEffectShader(bWeakPoint);
    }

    /// <summary>
    /// 피격 효과
    /// </summary>
    /// <param name="dmgInstance"></param>
    private void HitEffectBySet(DamageInstance dmgInstance)
    {
        Quaternion rot = Quaternion.identity;
        // A hit normal with squared length under 0.1 leaves the rotation at identity.
        if (dmgInstance.vHitNormal.sqrMagnitude > 0.1f)
        {
            rot = Quaternion.LookRotation(dmgInstance.vHitNormal);
        }

        if (_despawnKey == null || _despawnKey.Length <= 0)
            return;

        GameObject go = Core.Presenter.Get<ResourceManager>().Spawn(_despawnKey, dmgInstance.vHitPosition, rot);
        // Each spawned effect goes back to the pool after its ParticleSystem duration, through
        // _Deactive.
        StartCoroutine(_Deactive(go.GetComponent<ParticleSystem>().duration, go));
    }


    /// <summary>
    /// 효과 비활성화
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="go"></param>
    /// <returns></returns>
    private IEnumerator _Deactive(float waitTime, GameObject go)
    {
        yield return new WaitForSeconds(waitTime);
        Core.Presenter.Get<ResourceManager>().Despawn(_despawnKey, go);
    }
    #endregion


    /// <summary>
    /// 순간 이동
    /// </summary>
    /// <param name="newposition"></param>
    public void Warp(Vector3 newposition)
    {
        // With an agent, the path is cleared and the agent warps; a disabled agent leaves the
        // character where it is. Only characters without an agent have their transform set
        // directly.
        if (naviAgent != null)
        {
            if (naviAgent.enabled)
            {
                naviAgent.ResetPath();
                naviAgent.Warp(newposition);
            }
        }
        else
        {
            transform.position = newposition;
        }
    }

    /// <summary>
    /// 스테이터스 변경시 이동 속도 갱신
    /// </summary>
    public override void OnStatusChanged()
    {
        // Takes Status.Speed_s as it is for both move and agent speed, without subtracting
        // curWeaponWeightMoveSpeed as ChangeMoveSpeed and RestoreMoveSpeed do.
        if (!hasStatus)
            return;

        fMoveSpeed_s = Status.Speed_s;
        if (naviAgent != null && naviAgent.enabled)
            naviAgent.speed = fMoveSpeed_s;
    }

    /// <summary>
    /// 스킬 추가
    /// </summary>
    public void AddSkill(int skillIndex, bool bIsGunSkill, int skillLevel = -1, long ISN = -1L)
    {
        // The skill is looked up by factory index and added as given; the item count and ISN
        // passed on are -1 and -1L.
        skillManager.AddSkill(Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillIndex), bIsGunSkill, skillLevel, -1, -1L);
    }

    /// <summary>
    /// 스킬 목록 추가
    /// </summary>
    public void AddSkills(int[] skillIndexArray, int skillLevel = -1, int[] itemCounts = null, long[] ISNs = null)
    {
        // An unknown index gets a placeholder dfSkillInfo(true) instead of being skipped.
        // itemCounts and ISNs are read at the same index i, so they must be at least as long as
        // skillIndexArray.
        for (int i = 0; i < skillIndexArray.Length; i++)
        {
            dfSkillInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillIndexArray[i]);
            if (info == null)
                info = new dfSkillInfo(true);

            if (itemCounts != null && ISNs != null)
                skillManager.AddSkill(info, false, skillLevel, itemCounts[i], ISNs[i]);
            else if (itemCounts != null)
                skillManager.AddSkill(info, false, skillLevel, itemCounts[i], -1L);
            else
                skillManager.AddSkill(info, false, skillLevel, -1, -1L);
        }
    }

    public virtual void AddGunSkills(WeaponInven[] weaponInven)
    {
    }

    public void SetSkillLevel(int SkillFactoryIndex, int SkillLevel)
    {
        skillManager.SetSkillLevel(SkillFactoryIndex, SkillLevel);
    }

    /// <summary>
    /// 스킬 초기화 (한번만)
    /// </summary>
    public void InitSkill()
    {
        // Runs once per character; later calls return immediately.
        if (bInitSkill)
            return;

        skillManager.InitSkillManager(this);
        if (dfSkillSound != null)
            dfSkillSound.DataSet();

        bInitSkill = true;
    }

    public bool hasSkills
    {
        get
        {
            // True when the manager exists and holds at least one normal skill or one gun skill.
            return skillManager != null && (skillManager.skillCount > 0 || skillManager.gunSkillCount > 0);
        }
    }

    public void ClearSkills()
    {
        skillManager.Destroy();
    }

    /// <summary>
    /// 스킬 대상 (AI만)
    /// </summary>
    /// <returns></returns>
    public virtual GameActor GetSkillTarget()
    {
        // Only AI-controlled characters that have a controller report a target; everyone else gets
        // null.
        if (bAIControlled)
        {
            if (this.Controller != null)
                return this.Controller.GetTargetEnemy();
        }

        return null;
    }

    /// <summary>
    /// 이동 속도 변경
    /// </summary>
    /// <param name="addSpeed"></param>
    public void ChangeMoveSpeed(float addSpeed)
    {
        // Speed is rebuilt from status each time rather than added to the current value. Example:
        // status 5, weapon weight 0.5 and addSpeed 1 give 5.5, and calling again with 1 still
        // gives 5.5.
        fMoveSpeed_s = (float)Status.Speed_s - curWeaponWeightMoveSpeed;
        fMoveSpeed_s = fMoveSpeed_s + addSpeed;
        if (naviAgent != null && naviAgent.enabled)
            naviAgent.speed = fMoveSpeed_s;
    }

    /// <summary>
    /// 이동 속도 복구
    /// </summary>
    public void RestoreMoveSpeed()
    {
        fMoveSpeed_s = (float)Status.Speed_s - curWeaponWeightMoveSpeed;
        if (naviAgent != null && naviAgent.enabled)
            naviAgent.speed = fMoveSpeed_s;
    }

    /// <summary>
    /// 무기 무게에 따른 이동 속도 변경
    /// </summary>
    /// <param name="weightRatio"></param>
    public void ChangeMoveSpeedWeaponValue(float weightRatio)
    {
        // Example: status 5 with weightRatio 1.2 gives 3.8. A negative result becomes 0.1, while
        // exactly 0 stays 0. The agent gets the same speed, and the weight is remembered for
        // ChangeMoveSpeed and RestoreMoveSpeed.
        fMoveSpeed_s = (float)Status.Speed_s - weightRatio;
        if (fMoveSpeed_s < 0.0f)
            fMoveSpeed_s = 0.1f;

        if (naviAgent != null && naviAgent.enabled)
            naviAgent.speed = fMoveSpeed_s;

        curWeaponWeightMoveSpeed = weightRatio;
    }

    /// <summary>
    /// 회복 처리 및 힐 효과
    /// </summary>
    public void Healing()
    {
        // In PvP, the local player's character, or an AI character on the host, reports its
        // current health. The heal particle is then shown if one is assigned.
        if (Util.IsPVPModePlay())
        {
            if (GamePlayerStatus == ePlayerStatus.Mine)
                _SendHpRecover(fHealth_s);
            else if (GamePlayerStatus == ePlayerStatus.AI && Util.IsHost())
                _SendHpRecover(fHealth_s);
        }

        if (healingEffect == null)
            return;

        healingEffect.gameObject.SetActive(true);
        // Each heal starts its own timer, so with overlapping heals the earliest timer to finish
        // hides the shared effect.
        StartCoroutine(StopHealingEffect(healingEffect.duration));
    }

    private IEnumerator StopHealingEffect(float effectTime)
    {
        yield return new WaitForSeconds(effectTime);
        healingEffect.gameObject.SetActive(false);
    }


    /// <summary>
    /// 스킬 시전 후 추가로 연결된 기술 처리
    /// </summary>
    public virtual void OnAnimEvent(string eventparam)
    {
        // Animation events reach the skill manager only while a skill is running.
        if (skillManager.IsInSkillState == true)
            skillManager.OnAnimEvent(eventparam);
    }

    /// <summary>
    /// 애니메이션 이벤트 (발자국 소리 등)
    /// </summary>
    /// <param name="eventname"></param>
    public virtual void OnSoundEvent(string eventname)
    {
        // Boss footsteps (tag Boss or boss on the Animator's object) play in 3D only when
        // MoveDirection is exactly 0. The local player's footsteps play as 2D sounds, and everyone
        // else's as 3D.
        if (eventname == "FootStep")
        {
            if (Animator.tag == "Boss" || Animator.tag == "boss")
            {
                float moveDir = Animator.GetFloat("MoveDirection");

                if (moveDir == 0)
                    this.PlaySoundSF(eventname);
                return;
            }

            else if (IsMyPlayerActor())
            {
                this.Play2DSoundSF(eventname);
                return;
            }

            else
            {
                this.PlaySoundSF(eventname);
                return;
            }
        }

        else
        {
            // The Damage sound is skipped while 2D sound is muted. This check applies to every
            // character, including those whose sounds play in 3D.
            if (eventname == "Damage" && _soundManager._2DSoundMute == true)
                return;

            if (eventname == "Dead")
            {
                this.StopSoundSF("Idle");
            }


            if (IsMyPlayerActor())
            {
                this.Play2DSoundSF(eventname);
            }
            else
            {
                this.PlaySoundSF(eventname);
            }
        }
    }

    /// <summary>
    /// 스킬 사운드 이벤트
    /// </summary>
    /// <param name="eventname"></param>
    public virtual void OnSkillSoundEvent(string eventname)
    {
        if (skillManager.IsInSkillState == true)
            skillManager.OnSkillSoundEvent(eventname);
    }

    public void OnArrive()
    {
        // The skill manager hears about arrival only during a skill; the controller is told
        // whenever it exists.
        if (skillManager.IsInSkillState == true)
        {
            skillManager.OnActorEvent(new ActorEvent(EActorEvent.Arrived));
        }

        if (this.Controller != null)
        {
            this.Controller.OnArrived();
        }
    }

    /// <summary>
    /// IK 처리 예
    /// </summary>
    /// <param name="layerIndex"></param>
    void OnAnimatorIK(int layerIndex)
    {
        // Unity calls this during the Animator IK pass. Each profile pins its IK goal's position
        // and rotation to the target transform at fIKWeight, using the flip goal and target while
        // bHandFlip is set. Profiles without a target on the current side are skipped.
        if (!bUsingHandIK)
            return;

        for (int i = 0; i < profileIK.Length; i++)
        {
            if (bHandFlip)
            {
                if (profileIK[i].trIKTargetFlip == null)
                    continue;

                Animator.SetIKPosition(profileIK[i].eIKGoalFlip, profileIK[i].trIKTargetFlip.position);
                Animator.SetIKPositionWeight(profileIK[i].eIKGoalFlip, fIKWeight);

                Animator.SetIKRotation(profileIK[i].eIKGoalFlip, profileIK[i].trIKTargetFlip.rotation);
                Animator.SetIKRotationWeight(profileIK[i].eIKGoalFlip, fIKWeight);
            }
            else
            {
                if (profileIK[i].trIKTarget == null)
                    continue;

                Animator.SetIKPosition(profileIK[i].eIKGoal, profileIK[i].trIKTarget.position);
                Animator.SetIKPositionWeight(profileIK[i].eIKGoal, fIKWeight);

                Animator.SetIKRotation(profileIK[i].eIKGoal, profileIK[i].trIKTarget.rotation);
                Animator.SetIKRotationWeight(profileIK[i].eIKGoal, fIKWeight);
            }
        }
    }

    /// <summary>
    /// 해당 캐릭터의 손의 방향 위치를 나타낸 뼈대에 무기를 붙이는 함수
    /// </summary>
    public void SetWeaponHandType()
    {
        // Attaches the current weapon to the arm bone for the current hand side. An empty bone
        // name leaves the weapon where it is.
        if (currentWeapon != null)
        {
            if (bHandFlip)
            {
                if (currentWeapon.strBoneName_OnArmFlip != string.Empty)
                {
                    currentWeapon.AttachTo(this.gameObject, currentWeapon.strBoneName_OnArmFlip);
                }
            }
            else
            {
                if (currentWeapon.strBoneName_OnArm != string.Empty)
                {
                    currentWeapon.AttachTo(this.gameObject, currentWeapon.strBoneName_OnArm);
                }
            }
        }
    }

    /// <summary>
    /// 액터 소멸시 
    /// </summary>
    protected override void OnActorDestroy()
    {
        // The skill manager is torn down together with the actor.
        base.OnActorDestroy();

        if (skillManager != null)
            skillManager.Destroy();
    }

    /// <summary>
    /// 스킬 타겟 좌표 얻기
    /// </summary>
    /// <param name="SkillRange"></param>
    /// <returns></returns>
    public Vector3 GetSkillTargetPosition(float SkillRange)
    {
        // Mercenary AI aims at its enemy's controller head transform when there is one, otherwise
        // at the enemy's aim target. Other AI aims at the enemy's aim target. Everyone else, and
        // AI without an enemy, raycasts from the eye along the aim direction up to SkillRange.
        if (bMercenaryAIControlled)
        {
            GameActor targetEnemy = this.Controller.GetTargetEnemy();
            if (targetEnemy != null)
            {
                GameCharacter targetGc = (GameCharacter)targetEnemy;

                if (targetGc.Controller.headObjectTr != null)
                    return targetGc.Controller.headObjectTr.position;

                return targetGc.GetAimTarget(-1);
            }
        }
        else if (bAIControlled)
        {
			GameActor targetEnemy = this.Controller.GetTargetEnemy();
			if (targetEnemy != null)
			{
                return targetEnemy.GetAimTarget(-1);
			}
        }

		Vector3 vecStart = GetViewLocation();
        Vector3 vecFoward = GetAimDirection();
        RaycastHit hitTarget;

        // A hit on the character hitbox layer returns the collider's bounds center; other hits
        // return the exact hit point. A miss, or having no current weapon, returns the point at
        // full range.
        if (currentWeapon != null && Physics.Raycast(vecStart, vecFoward, out hitTarget, SkillRange, currentWeapon.rayLayerMask.value))
        {
            if (hitTarget.collider.gameObject.layer == GameRayCheckLayer.CharacterHitBoxLayer)
                return hitTarget.collider.bounds.center;
            else
                return hitTarget.point;

        }
        else
        {
            return vecStart + vecFoward * SkillRange;
        }
    }

    /// <summary>
    /// 엄폐물 찾기
    /// </summary>
    /// <returns></returns>
    public Vector3 GetTagetSkillCoverNode(bool bRandom, bool bOnlyPlayerUse = false)
    {
        // For a human target the reference point is its current waypoint, or its starting waypoint
        // while it moves between waypoints. Non-human targets give their own position. No target,
        // or no waypoint, gives Vector3.zero.
        GameActor targetEnemy = this.Controller.GetTargetEnemy();
        if (targetEnemy == null)
        {
            return Vector3.zero;
        }

        if (targetEnemy is CharacterHuman)
        {
            CharacterHuman targetGc = (CharacterHuman)targetEnemy;
            if (targetGc != null)
            {
                WayPoint wpPoint = targetGc.waypointCurrent;

                if (targetGc.eMovingState == EMovingState.MoveWayPoint)
                    wpPoint = targetGc.originMoveStartWayPoint;

                if (wpPoint != null)
                {
                    if (bRandom)
                    {
                        int randValue = UnityEngine.Random.Range(0, 10);
                        // Range(0, 10) returns 0 to 9 and only 8 passes the test, so one draw in
                        // ten returns a random waypoint from wpPoint.
                        if (7 < randValue && randValue < 9) // 현재 전투 엄폐물에서 10%의 확률로 다른 엄폐물 참조 좌표 출력하도록 설정함
                        {
                            WayPoint randWaypoint = wpPoint.GetRandomWayPoint(bOnlyPlayerUse);
                            if (randWaypoint != null)
                            {
                                // 참조 노드 갱신
                                return randWaypoint.position;
                            }
                        }
                    }

                    // 타겟이 웨이 포인트 이동 중이이면 이동 웨이 포인트 가까운 기존 엄폐물인지 다음 엄폐물인지 체크
                    if (targetGc.eMovingState == EMovingState.MoveWayPoint)
                    {
                        // A target in transit is assigned to whichever end is nearer: the
                        // destination waypoint when it is closer than the start.
                        float delaOriginMoveStartWayPoint = 0f;
                        delaOriginMoveStartWayPoint = Vector3.Distance(targetGc.position, wpPoint.position);
                        if (targetGc.waypointTo != null && delaOriginMoveStartWayPoint > Vector3.Distance(targetGc.position, targetGc.waypointTo.position))
                            return targetGc.waypointTo.position;
                    }

                    return wpPoint.position;
                }
            }
        }
        else
        {
            return targetEnemy.position;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// 스킬 정보 서버로 전송
    /// </summary>
    public void SendSkillInfo(uint useSkillCharNetID, int skillFactoryIndex, SkillParam param)
    {
        // Layout: caster id and skill index. When param is given it is followed by its flag, three
        // actor ids (0 for null), three ints, three floats, five vectors and five quaternions.
        // CalcFlag runs before valueFlag is written.
        var net = Core.Singleton.Get<GameNet>();
        Packet sendPacket = net.TCP.GetPacketForSend();

        sendPacket.Write(useSkillCharNetID);
        sendPacket.Write(skillFactoryIndex);

        if (param != null)
        {
            param.CalcFlag();
            sendPacket.Write(param.valueFlag);

            // 보내야 하는 값들
            if (param.actorVar1 != null)
                sendPacket.Write(param.actorVar1.iActorID);
            else
                sendPacket.Write(0);

            if (param.actorVar2 != null)
                sendPacket.Write(param.actorVar2.iActorID);
            else
                sendPacket.Write(0);

            if (param.actorVar3 != null)
                sendPacket.Write(param.actorVar3.iActorID);
            else
                sendPacket.Write(0);


            sendPacket.Write(param.intVar1);
            sendPacket.Write(param.intVar2);
            sendPacket.Write(param.intVar3);

            sendPacket.Write(param.floatVar1);
            sendPacket.Write(param.floatVar2);
            sendPacket.Write(param.floatVar3);

            for (int i = 0; i != 5; ++i)
                sendPacket.Write(param.vectorVar[i]);

            for (int i = 0; i != 5; ++i)
                sendPacket.Write(param.quatVar[i]);
        }

        net.TCP.SendPacket(PACKET_TYPE.SKILL_TO_ACTOR);
    }

    public void SendMonsterSkillInfo(int skillFactoryIndex, bool bStartForce, SkillParam param)
    {
        var net = Core.Singleton.Get<GameNet>();
        Packet sendPacket = net.TCP.GetPacketForSend();

        // Sent as a PROTOCOL_TYPE packet, with the actor id and the SKILL_LIST sub-type written in
        // front of the same skill payload that SendSkillInfo writes.
        sendPacket.Write((uint)iActorID);
        sendPacket.Write((ushort)PACKET_TYPE.SKILL_LIST);

        sendPacket.Write(skillFactoryIndex);

        if (param != null)
        {
            param.CalcFlag();
            sendPacket.Write(param.valueFlag);

            // 보내야 하는 값들
            if (param.actorVar1 != null)
                sendPacket.Write(param.actorVar1.iActorID);
            else
                sendPacket.Write(0);

            if (param.actorVar2 != null)
                sendPacket.Write(param.actorVar2.iActorID);
            else
                sendPacket.Write(0);

            if (param.actorVar3 != null)
                sendPacket.Write(param.actorVar3.iActorID);
            else
                sendPacket.Write(0);


            sendPacket.Write(param.intVar1);
            sendPacket.Write(param.intVar2);
            sendPacket.Write(param.intVar3);

            sendPacket.Write(param.floatVar1);
            sendPacket.Write(param.floatVar2);
            sendPacket.Write(param.floatVar3);

            for (int i = 0; i != 5; ++i)
                sendPacket.Write(param.vectorVar[i]);

            for (int i = 0; i != 5; ++i)
                sendPacket.Write(param.quatVar[i]);
        }

        net.TCP.SendPacket(PACKET_TYPE.PROTOCOL_TYPE);
    }

    /// <summary>
    /// 핑 체크(TCP)
    /// </summary>
    [HideInInspector]
    public float LatencyCheckAccumTime = 0.0f;
    [HideInInspector]
    public int InGameNetworkLatency;
    /// <summary>
    /// Only the local player's character pings, and only in multiplayer. Example: ticks of 0.016
    /// pass 1.0 after 63 ticks, and the counter resets to 0, dropping the leftover.
    /// </summary>
    public void OnCheckLatency(float timeDelta)
    {
        if (!Util.IsMultiPlay())
            return;

        if (!IsMyPlayerActor())
            return;

        LatencyCheckAccumTime += timeDelta;
        if (LatencyCheckAccumTime > 1.0f)
        {
            CheckMyInGameNetworkLatency();
            LatencyCheckAccumTime = 0.0f;
        }
    }

    /// <summary>
    /// 핑체크
    /// </summary>
    public void CheckMyInGameNetworkLatency()
    {
        // The ping packet has no payload; CheckLatency_Begin starts the timing after it is sent.
        if (IsMyPlayerActor())
        {
            var net = Core.Singleton.Get<GameNet>();
            Packet sendPacket = net.TCP.GetPacketForSend();
            //스팸 막기 위해 0바이트
            net.TCP.SendPacket(PACKET_TYPE.ACTOR_CHECK_LATENCY);
            net.CheckLatency_Begin();
        }
    }

    /// <summary>
    /// 내 핑 정보를 전송
    /// </summary>
    public void SendMyInGameNetworkLatency()
    {
        // Escaped players stop reporting. The packet carries the net id, the PING_REQUEST
        // sub-type, the id again and the current latency, and that latency is also kept in
        // InGameNetworkLatency.
        if (IsEscaped)
            return;

        if (IsMyPlayerActor())
        {
            var net = Core.Singleton.Get<GameNet>();
            Packet sendPacket = net.TCP.GetPacketForSend();

            sendPacket.Write(uNetId);
            sendPacket.Write((ushort)PACKET_TYPE.PING_REQUEST);
            sendPacket.Write(uNetId);
            sendPacket.Write(Core.Singleton.Get<GameNet>().Latency);

            net.TCP.SendPacket(PACKET_TYPE.PROTOCOL_TYPE);
            InGameNetworkLatency = Core.Singleton.Get<GameNet>().Latency;
        }
    }

    /// <summary>
    /// 즉시 부활 요청 전송
    /// </summary>
    public void OnSend_ImmediateResurrect()
    {
        if (Util.IsPVPModePlay() == false)
            return;

        if (IsMyPlayerActor())
        {
            var net = Core.Singleton.Get<GameNet>();
            Packet sendPacket = net.TCP.GetPacketForSend();

            sendPacket.Write(uNetId);
            // Only in PvP and only for the local player. The request carries the net id, the
            // sub-type and the net id again.
            sendPacket.Write((byte)PACKET_TYPE.RESURRECT_AUTO_BY_SOLODEAD);
            sendPacket.Write(uNetId);

            net.TCP.SendPacket(PACKET_TYPE.PROTOCOL_TYPE);
        }
    }

    /// <summary>
    /// OnAnimEvent 로 사용자 커스텀한 스킬 뿐만이 아닌 Idle 2 같은 연출 모션에도 이벤트 처리를 해 줄 경우
    /// 충돌 발생 할 수 있기에 별도의 사용자 커스텀 스킬모션 전용 Anim 이벤트 함수 생성
    /// </summary>
    /// <param name="eventName"></param>
    public virtual void OnCustomAnimEvent(string eventName)
    {
        // Custom skill-motion events go only to the controller, kept apart from OnAnimEvent.
        if (this.Controller != null)
            this.Controller.OnCustomAnimEvent(eventName);
    }

    /// <summary>
    /// 게임 캐릭터 쉐이더 구조체
    /// </summary>
    /// <param name="newShader"></param>
    /// <param name="duration"></param>
    public void SetShader(Shader newShader, float duration, eShaderState state)
    {
        // Works on the first material of the first skinned renderer only; an empty array or a null
        // first renderer ends the call with nothing changed.
        if (skinRenderer.Length==0)
        {
            return;
        }

        if (skinRenderer[0] == null)
            return;

        // The current shader is saved into sSkillSahderInfo before any change is made.
        sSkillSahderInfo.backUp = skinRenderer[0].materials[0].shader;

        // Cloaking while a debuff is active uses the debuff-cloak shader and saves the requested
        // shader in the debuff struct. A null shader with BodyArmor turns on the human's outline
        // instead of replacing the shader. Every other case puts the new shader on.
        if (state == eShaderState.Clocking && sDebuffSahderInfo.bActive == true)
        {
            skinRenderer[0].materials[0].shader = sDebuffSahderInfo.debuffClockingShader;
            sDebuffSahderInfo.backUpSkillShader = newShader;
        }
        else if(newShader == null && state == eShaderState.BodyArmor)
        {
            var human = this as CharacterHuman;

            if (human != null)
                human.SetOutlineBodyArmorShader(true);
        }
        else
        {
            skinRenderer[0].materials[0].shader = newShader;
        }

        if (state == eShaderState.Clocking)
        {
            if (IsMyPlayerTeam())
            {
                // Cloak transparency depends on team: 0.5 for the local player's team, 0.1 for
                // everyone else.
                skinRenderer[0].materials[0].SetFloat("_TransVal", 0.5f);
            }
            else
            {
                skinRenderer[0].materials[0].SetFloat("_TransVal", 0.1f);
            }
        }

        // The timer fields are reset and ShaderCheckTime is started; each call starts another
        // timer coroutine.
        sSkillSahderInfo.restoreShaderTime = duration;
        sSkillSahderInfo.state = state;
        sSkillSahderInfo.currrentTime = 0.0f;
        sSkillSahderInfo.bActive = true;
        sSkillSahderInfo.bStop = false;

        StartCoroutine(ShaderCheckTime());

        SetShaderAllWeapon(newShader);
    }

    /// <summary>
    /// 게임 캐릭터 쉐이더 설정
    /// </summary>
    private void RestoreShaderSet()
    {
        // Goes back to the debuff shader while a debuff is active, otherwise to the original
        // shader captured by InitBackupMaterial, and then resets the weapon shaders.
        if (sDebuffSahderInfo.bActive == true)
        {
            skinRenderer[0].materials[0].shader = sDebuffSahderInfo.debuffShader;
        }
        else
        {
            skinRenderer[0].materials[0].shader = sDebuffSahderInfo.backUp;
        }

        sSkillSahderInfo.bActive = false;

        ResetShaderAllWeapon();
    }

    /// <summary>
    /// 장착한 무기 쉐이더 설정
    /// </summary>
    /// <param name="newShader"></param>
    private void SetShaderAllWeapon(Shader newShader)
    {
        // Besides the current weapon, the inventory's next weapon changes too, unless it is marked
        // hidden when not in use.
        if (currentWeapon != null)
        {
            currentWeapon.SetShader(newShader);
        }

        if (InventoryManager != null)
        {
            var nWeapon = InventoryManager.FindNextWeapon(currentWeapon);

            if (nWeapon != null && nWeapon.bHideNotUse == false)
            {
                nWeapon.SetShader(newShader);
            }
        }
    }

    /// <summary>
    /// 장착한 무기 쉐이더 리셋
    /// </summary>
    private void ResetShaderAllWeapon()
    {
        if (currentWeapon != null)
        {
            currentWeapon.ResetShader();
        }

        if (InventoryManager != null)
        {
            var nWeapon = InventoryManager.FindNextWeapon(currentWeapon);

            if (nWeapon != null && nWeapon.bHideNotUse == false)
            {
                nWeapon.ResetShader();
            }
        }
    }

    private void SetHideAllWeapon(bool bFlag)
    {
        if (currentWeapon != null)
        {
            currentWeapon.SetHide(bFlag);
        }

        if (InventoryManager != null)
        {
            var nWeapon = InventoryManager.FindNextWeapon(currentWeapon);

            if (nWeapon != null && nWeapon.bHideNotUse == false)
            {
                nWeapon.SetHide(bFlag);
            }
        }
    }

    /// <summary>
    /// 쉐이더 시간 체크
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShaderCheckTime()
    {
        // Each frame checks bStop first and then expiry. Example: a duration of 3 restores on the
        // first frame after about 3 seconds of accumulated deltaTime.
        while (true)
        {
            if (sSkillSahderInfo.bStop == true)
            {
                RestoreShaderSet();
                yield break;
            }
            else if (sSkillSahderInfo.currrentTime >= sSkillSahderInfo.restoreShaderTime)
            {
                RestoreShaderSet();
                yield break;
            }
            else
            {
                sSkillSahderInfo.currrentTime += Time.deltaTime;
            }
            yield return null;
        }
    }

    public override bool IsCloacking()
    {
        return (sSkillSahderInfo.bActive && sSkillSahderInfo.state == eShaderState.Clocking);
    }

    public bool IsDeBuff()
    {
        // True only when a debuff is active and the state reads Debuff; while the immunity blink
        // runs the state reads Immune, so this gives false then.
        return (sDebuffSahderInfo.bActive && sDebuffSahderInfo.state == eShaderState.Debuff);
    }


    /// <summary>
    /// 피격 효과
    /// </summary>
    private void InitialHitEffectShader()
    {
        if (skinRenderer.Length == 0)
        {
            return;
        }

        // One entry per renderer. Null renderers, and those whose first material does not use the
        // named character shader, stay disabled. Reading renderer.materials gives each renderer
        // its own material instances, so a flash does not change other characters sharing the
        // material.
        sHitEffectShaderInfo = new s_HitEffectShaderInfo[skinRenderer.Length];
        for (int i = 0; i < sHitEffectShaderInfo.Length; i++)
        {
            sHitEffectShaderInfo[i].enable = false;

            if (skinRenderer[i] == null)
                continue;

            Shader shader = skinRenderer[i].materials[0].shader;
            if (shader == null)
            {
                continue;
            }

            if (shader.name == "usf/CharacterShader")
            {
                sHitEffectShaderInfo[i].mat = skinRenderer[i].materials[0];
                sHitEffectShaderInfo[i].color = sHitEffectShaderInfo[i].mat.GetColor("_RimColor");
                sHitEffectShaderInfo[i].RimPower = sHitEffectShaderInfo[i].mat.GetFloat("_RimPower");
                sHitEffectShaderInfo[i].value = hitShaderWhiteValue;
                sHitEffectShaderInfo[i].enable = true;
            }
        }
    }

    public void HitEffectShader(bool bWeakPoint)
    {
        // HitEffectShader() 가 불리기 전에 HitEffectShader는 초기화 되기 때문에 그 상황에 대한 에러문 추가
        if (null == sHitEffectShaderInfo)
        {
            return;
        }

        if (sHitEffectShaderInfo.Length == 0)
        {
            return;
        }

        // Entry 0 gates the whole flash, so if the first renderer is not eligible no renderer
        // flashes.
        if (!sHitEffectShaderInfo[0].enable)
        {
            return;
        }

        // Bosses flash only on weak-point hits.
        if (gameObject.CompareTag("Boss") == true)
        {
            if (bWeakPoint == false)
                return;
        }

        // The running fade is stopped by name and started again, so repeated hits restart from
        // white instead of stacking fades.
        StopCoroutine("HitEffectShaderExcute");

        for (int i = 0; i < sHitEffectShaderInfo.Length; i++)
        {
            if (!sHitEffectShaderInfo[i].enable)
                continue;

            // Rim power drops to hitShaderWhiteValue and the rim colour goes to white.
            sHitEffectShaderInfo[i].value = hitShaderWhiteValue;
            sHitEffectShaderInfo[i].mat.SetFloat("_RimPower", sHitEffectShaderInfo[i].value);
            sHitEffectShaderInfo[i].mat.SetColor("_RimColor", new Color(1f, 1f, 1f, 1f));
        }
        StartCoroutine("HitEffectShaderExcute");
    }

    private IEnumerator HitEffectShaderExcute()
    {
        while (true)
        {
            // The first enabled entry to reach its stored RimPower ends the fade for all entries,
            // which then snap to their own RimPower and original colour.
            float value = Time.deltaTime * Time.deltaTime * hitShaderRedoValue;
            bool bStop = false;

            for (int i = 0; i < sHitEffectShaderInfo.Length; i++)
            {
                if (!sHitEffectShaderInfo[i].enable)
                    continue;

                sHitEffectShaderInfo[i].value += value;

                if (sHitEffectShaderInfo[i].value >= sHitEffectShaderInfo[i].RimPower)
                {
                    bStop = true;
                    sHitEffectShaderInfo[i].value = sHitEffectShaderInfo[i].RimPower;
                }

                sHitEffectShaderInfo[i].mat.SetFloat("_RimPower", sHitEffectShaderInfo[i].value);
            }

            if (bStop)
            {
                for (int i = 0; i < sHitEffectShaderInfo.Length; i++)
                {
                    if (!sHitEffectShaderInfo[i].enable)
                        continue;

                    sHitEffectShaderInfo[i].mat.SetFloat("_RimPower", sHitEffectShaderInfo[i].RimPower);
                    sHitEffectShaderInfo[i].mat.SetColor("_RimColor", sHitEffectShaderInfo[i].color);
                }

                yield break;
            }

            yield return null;
        }
    }

    public void SendActor_PTP_MovingState(EMovingState state, NetStateParam param)
    {

    }

    public void SendActor_PTP_Action(EActionState state, NetStateParam param)
    {

    }

    public void SendActor_PTP_Skill(int skillindex, SkillParam param)
    {

    }

    /// <summary>
    /// Aim 동기화를 위한 부분
    /// </summary>
    /// <param name="pitch"></param>
    /// <param name="yaw"></param>
    /// <param name="fireTargetPos"></param>
    public void SyncFireInfo(Vector2 aimOffset, Vector3 fireTargetPos, float pitch, float yaw, bool bSnipeStartFire)
    {
        // Remote aim update: the fire line runs from the muzzle to the sent target, sniper fire
        // starts if flagged, the view target is set from aimOffset, and the aim offset takes pitch
        // and yaw directly.
        if (currentWeapon != null)
        {
            currentWeapon.vFireFrom = currentWeapon.GetBulletSpawnPosition();
            currentWeapon.vFireDest = fireTargetPos;

            if (bSnipeStartFire)
            {
                currentWeapon.StartFire();
            }
        }

        // aimOffset x and y become the Euler x and y of the view target, with z 0.
        rtDesiredViewRotation.SetTargetEuler(new Vector3(aimOffset.x, aimOffset.y, 0.0f));
        rAimOffset.Pitch = pitch;
        rAimOffset.Yaw = yaw;
    }

    /// <summary>
    /// 투척 동기화를 위한 부분
    /// </summary>
    /// <param name="skillFactoryIndex"></param>
    /// <param name="targetPos"></param>
    public void SyncThrowInfo(int skillFactoryIndex, Vector3 targetPos)
    {
        // Only remote non-AI copies simulate a received throw; the local player's character and AI
        // characters skip it.
        if (!Util.IsMultiPlay())
            return;

        // 자신이 플레이 하는 건 시뮬레이션 하지 않음
        if (IsMyPlayerActor() || IsAIPlayerActor())
            return;

        if (skillManager != null)
        {
            skillManager.ThrowSkillbyMultiPlayNotice(skillFactoryIndex, targetPos);
        }
    }

    /// <summary>
    /// 네트워크를 통한 스킬 사용
    /// </summary>
    /// <param name="skillFactoryIndex"></param>
    /// <param name="skillParam"></param>
    public void OnHandle_P2P_UseSkill(int skillFactoryIndex, SkillParam skillParam)
    {
        // Ignored on the master copy; other copies start the skill with true and the received
        // parameters.
        if (IsMaster())
            return;

        skillManager.StartSkillbySkillFactoryIndex(skillFactoryIndex, true, skillParam);
    }

    /// <summary>
    /// Animator Speed 갱신
    /// </summary>
    /// <param name="speed"></param>
    public virtual void SetAnimatorSpeed(float speed)
    {
        if (Animator != null)
        {
            Animator.speed = speed;
        }
    }

    /// <summary>
    /// Entries without an instanced UI are skipped.
    /// </summary>
    public void EnableTraceUI(bool bFlag)
    {
        if (myTraceUI == null)
            return;

        for (int i = 0; i < myTraceUI.Length; i++)
        {
            if (myTraceUI[i].uiInstanced == null)
                continue;

            myTraceUI[i].uiInstanced.SetActive(bFlag);
        }
    }

    /// <summary>
    /// 면역 쉐이더 구조체
    /// </summary>
    /// <returns></returns>
    private Shader _ImmuneShader;
    public void InitialImmuneEffectShader()
    {
        // Looks the shader up by name; Shader.Find returns null when that shader is not included
        // in the build.
        _ImmuneShader = Shader.Find("Mobile/Alpha/Fog On Alpha Blended");
    }

    /// <summary>
    /// 면역 쉐이더
    /// </summary>
    /// <param name="time"></param>
    public void SetImmuneEffect(float time)
    {
        StartCoroutine(SwitchImmuneEffect(time, true));
    }

    /// <summary>
    /// 면역 쉐이터 변경
    /// </summary>
    /// <param name="Time"></param>
    /// <param name="bOn"></param>
    /// <returns></returns>
    private IEnumerator SwitchImmuneEffect(float Time, bool bOn)
    {
        // Blinks the body: each step toggles visibility, waits 0.2 s and, while time remains,
        // starts a new coroutine with the opposite state and 0.2 less. Example with 0.5: hide,
        // show at 0.3, hide at 0.1, show at -0.1, then the last step shows it again and resets the
        // state to None.
        float WaitTime = 0.2f;
        bool bSwitch =  OnImmuneShader(bOn);
        sDebuffSahderInfo.state = eShaderState.Immune;

        // Each blink step sets the Run animator flag again if bMoveByForce is set and Run is off.
        CheckMoveAnimationWhenResurrect();

        yield return new WaitForSeconds(WaitTime);

        if (Time > 0.0f)
        {
            StartCoroutine(SwitchImmuneEffect(Time - WaitTime, !bSwitch));
        }
        else
        {
            sDebuffSahderInfo.state = eShaderState.None;
            OnImmuneShader(false);
        }
    }

    private void CheckMoveAnimationWhenResurrect()
    {
        if (bMoveByForce == true)
        {
            if (Animator.GetBool("Run") == false)
            {
                Animator.SetBool("Run", true);
            }
        }
    }

    /// <summary>
    /// Toggles the first renderer and the weapons rather than a shader; returns true when they are
    /// hidden.
    /// </summary>
    private bool OnImmuneShader(bool bEnable)
    {
        // shader
        if (bEnable == true)
        {
            skinRenderer[0].enabled = false;
            SetHideAllWeapon(true);
            return true;
        }
        else
        {
            skinRenderer[0].enabled = true;
            SetHideAllWeapon(false);
            return false;
        }
    }

    /// <summary>
    /// 스킬을 이용한 특정 상태이상 효과 (랙돌 등)
    /// </summary>
    /// <param name="debuff"></param>
    public override void SpecialBuffExcute(DeBuffSpecial debuff)
    {
        // A debuff with both rates at 0 is ignored. While one debuff runs, later ones are dropped
        // rather than queued or stacked.
        if (debuff.debuffMovingRate == 0 && debuff.debuffOffenceRate == 0)
        {
            return;
        }

        if (!bDebuffing)
        {
            bDebuffing = true;
            StartCoroutine(DebuffExcute(debuff));

            if (IsMyPlayerActor())
                SetDeBuff(true);
        }
    }

    private bool bDebuffing = false;
    private IEnumerator DebuffExcute(DeBuffSpecial debuff)
    {
        // Move speed and agent speed are multiplied by debuffMovingRate and later restored from
        // these backups. Example: rate 0.5 on speed 6 gives 3 for the duration.
        float backupSpeed = 0.0f;
        float backupNaviSpeed = 0.0f;
        if (debuff.debuffMovingRate != 0)
        {
            backupSpeed = fMoveSpeed_s;
            if (naviAgent != null)
            {
                backupNaviSpeed = naviAgent.speed;
            }

            fMoveSpeed_s *= debuff.debuffMovingRate;
            if (naviAgent != null)
            {
                naviAgent.speed *= debuff.debuffMovingRate;
            }
        }

        // 공격력 감소;  
        if (hasStatus && debuff.debuffOffenceRate != 0f)
        {
            for (int i = 0; i < 3; i++)
            {
                // Each of the three damage weights becomes 1000 times the offence rate (0.7 gives
                // 700). They are restored later from backupStatus, the copy taken in StartActor.
                Status.DamageWeight_s[i] = (int)(1000 * debuff.debuffOffenceRate);
            }
        }

        float timeInc = 0;
        while (true)
        {
            // Ends on death, or once accumulated deltaTime passes durationTime.
            timeInc += Time.deltaTime;

            // 이속 처리;
            if (IsDead() || timeInc > debuff.durationTime)
            {
                if (debuff.debuffMovingRate != 0)
                {
                    fMoveSpeed_s = backupSpeed;
                    if (naviAgent != null)
                    {
                        naviAgent.speed = backupNaviSpeed;
                    }
                }

                // 공격력 감소 복구;  버프가 다르기에 DamageWeight_s에서 검사하지 않고 실제 공란에서 보이는 것을 복구시킴
                if (hasStatus && debuff.debuffOffenceRate != 0f)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Status.DamageWeight_s[i] = backupStatus.DamageWeight_s[i];
                    }
                }

                bDebuffing = false;

                if (IsMyPlayerActor())
                    SetDeBuff(false);

                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 이 캐릭터에서 시선이 타겟 캐릭터의 bone.Root 까지 라인 트레이스 시도시 차폐물이 있는가? 확인하는
    /// </summary>
    /// <param name="target">타겟 캐릭터</param>
    /// <returns>참이면 차폐물 존재, 거짓이면 차폐물 없음</returns>
    public bool CheckRaycastHitOnWall(GameCharacter target)
    {
        try
        {
            // Casts from 1.4 units along the character's up above its position to the target's aim
            // point, against the ground layer mask only. Any exception counts as blocked.
            Vector3 begin = this.position + (this.transform.up * 1.4f);
            Vector3 end = target.GetAimTarget(1) - begin;

            float len = end.magnitude;
            end.Normalize();

            return Physics.Raycast(begin, end, len, GameRayCheckLayer.GroundLayerMask);
        }
        catch
        {
            return true;
        }
    }
    private void InitBackupMaterial()
    {
        if (skinRenderer.Length == 0)
        {
            return;
        }

        if (skinRenderer[0] == null)
            return;

        // Captures the original body shader as the restore point for debuff and skill shader
        // changes. The state starts as Debuff but bActive is false, so IsDeBuff is false until
        // SetDeBuff(true).
        sDebuffSahderInfo.backUp = skinRenderer[0].materials[0].shader;
        sDebuffSahderInfo.state = eShaderState.Debuff;
        sDebuffSahderInfo.bActive = false;

    }

    public void SetDeBuff(bool On)
    {
        if (skinRenderer.Length == 0)
        {
            return;
        }

        if (skinRenderer[0] == null)
            return;

        if (On)
        {
            // With a skill shader active, that shader is saved for restore, and only a cloak
            // switches to the debuff-cloak shader. Otherwise the debuff shader goes on. The debuff
            // texture, strength and flow are set in both cases.
            if (sSkillSahderInfo.bActive == true)
            {
                sDebuffSahderInfo.backUpSkillShader = skinRenderer[0].materials[0].shader;
                if (IsCloacking())
                    skinRenderer[0].materials[0].shader = sDebuffSahderInfo.debuffClockingShader;
            }
            else
            {
                skinRenderer[0].materials[0].shader = sDebuffSahderInfo.debuffShader;
            }

            skinRenderer[0].materials[0].SetTexture("_DebuffTex", sDebuffSahderInfo.debuffTex);
            skinRenderer[0].materials[0].SetFloat("_DebuffValue", sDebuffSahderInfo.strength);
            skinRenderer[0].materials[0].SetFloat("_Flow", sDebuffSahderInfo.DebuffflowSpeed);

            sDebuffSahderInfo.bActive = true;
        }

        else
        {
            // Turning off restores the saved skill shader if a skill is still active, otherwise
            // the original shader.
            if (sSkillSahderInfo.bActive == true)
            {
                skinRenderer[0].materials[0].shader = sDebuffSahderInfo.backUpSkillShader;
            }
            else
            {
                skinRenderer[0].materials[0].shader = sDebuffSahderInfo.backUp;
            }

            sDebuffSahderInfo.bActive = false;
        }
    }

    public void SetFlameDeBuff(bool On)
    {
        if (skinRenderer.Length == 0)
        {
            return;
        }

        if (skinRenderer[0] == null)
            return;

        if (On)
        {
            if (sSkillSahderInfo.bActive == true)
            {
                sDebuffSahderInfo.backUpSkillShader = skinRenderer[0].materials[0].shader;
                if (IsCloacking())
                    skinRenderer[0].materials[0].shader = sDebuffSahderInfo.debuffClockingShader;
            }
            else
            {
                // While immune and no skill shader is active, flame is not applied at all and
                // bActive keeps its value.
                if (sDebuffSahderInfo.state == eShaderState.Immune)
                {
                    return;
                }
                skinRenderer[0].materials[0].shader = sDebuffSahderInfo.debuffShader;
            }

            skinRenderer[0].materials[0].SetTexture("_DebuffTex", sDebuffSahderInfo.FlameTex);
            skinRenderer[0].materials[0].SetFloat("_FlameValue", sDebuffSahderInfo.FlameValue);
            // Flame uses a fixed flow of -50 instead of DebuffflowSpeed.
            skinRenderer[0].materials[0].SetFloat("_Flow", -50f);

            sDebuffSahderInfo.bActive = true;
        }

        else
        {
            // Turning off first sets _FlameValue on the material to 0, then swaps the shader back.
            skinRenderer[0].materials[0].SetFloat("_FlameValue", 0f);
            if (sSkillSahderInfo.bActive == true)
            {
                skinRenderer[0].materials[0].shader = sDebuffSahderInfo.backUpSkillShader;
            }
            else
            {
                skinRenderer[0].materials[0].shader = sDebuffSahderInfo.backUp;
            }

            sDebuffSahderInfo.bActive = false;
        }
    }

    public void SetPenetrateShader(bool bOn)
    {
    }
}
