/*
 * Drives a camera that follows a character, running after all Update calls. Start builds three
 * profiles, and LateUpdate calls the current profile's delegate every frame. Named CameraSetting
 * presets supply distance, field of view, height offset and input speed. StartCameraTransition
 * either copies a preset at once or sets up a timed blend that UpdateCameraTransition advances at
 * the top of each LateUpdate, so the profile reads this frame's blended values. Screen shake,
 * recoil and wall raycasts adjust the computed pose, and the remaining methods toggle sniper zoom
 * UI, post effects and the audio low-pass and reverb filters, partly through coroutines that share
 * timing fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Scenes;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Utility;

public class GameCamera : MonoBehaviour
{
    public delegate void UpdateCamera();

    /// <summary>
    /// Pairs a tag with the per-frame camera function; LateUpdate invokes funcCamera of whichever
    /// profile is current.
    /// </summary>
    public class CameraProfile
    {
        public string strProfileTag;
        public UpdateCamera funcCamera;
    }

    [System.Serializable]
    public class CameraSetting
    {
        public string strTag;
        public float fDistanceFromTarget;
        public float fFov;
        public float fOffsetHeight;
        /// <summary>
        /// A CameraSetting built with new, as Awake does, starts with zero distance, FOV and
        /// height, and only this speed preset to 45.
        /// </summary>
        public float fTouchMouseSpeed = 45f;


        public void SetFrom(CameraSetting other)
        {
            strTag = other.strTag;
            fDistanceFromTarget = other.fDistanceFromTarget;
            fFov = other.fFov;
            fOffsetHeight = other.fOffsetHeight;
            fTouchMouseSpeed = other.fTouchMouseSpeed;
        }

        /// <summary>
        /// Linear blend at fRatio from param1 (0) to param2 (1); e.g. FOVs 60 and 40 at fRatio 0.25
        /// give 60*0.75 + 40*0.25 = 55. strTag is not blended, so the receiver keeps its old tag.
        /// </summary>
        public void BlendFrom(CameraSetting param1, CameraSetting param2, float fRatio)
        {
            fDistanceFromTarget = param1.fDistanceFromTarget * (1 - fRatio) + param2.fDistanceFromTarget * fRatio;
            fFov = param1.fFov * (1 - fRatio) + param2.fFov * fRatio;
            fOffsetHeight = param1.fOffsetHeight * (1 - fRatio) + param2.fOffsetHeight * fRatio;
            fTouchMouseSpeed = param1.fTouchMouseSpeed * (1 - fRatio) + param2.fTouchMouseSpeed * fRatio;
        }
    }

    /// <summary>
    /// Shake state: force is the strength at start, currentForce the value after applying the decay
    /// curve, and currentTime counts up to durationTime.
    /// </summary>
    struct CameraShake
    {
        public bool flag;
        public float durationTime;
        public float currentTime;
        public float force;
        public float currentForce;
    }

    /// <summary>
    /// Distance behind the view location used by GeneralThrirdViewCamera only.
    /// </summary>
    public float fDistFromChar = 1.5f;
    /// <summary>
    /// Local-space offset from trViewTarget, used when the target has no GameCharacter.
    /// </summary>
    public Vector3 Offset = new Vector3(0, 1.5f, 0);


    // 회전할 타겟 설정
    public GameCharacter characterTarget;
    public Transform trViewTarget;

    [HideInInspector]
    public CameraProfile[] cameraProfiles;
    [HideInInspector]
    public CameraProfile currentCameraProfile;

    [HideInInspector]
    public Camera cameraComp;


    public string strDefaultCamSet;

    public CameraSetting[] camSets;
    /// <summary>
    /// The live setting read by the profiles. It is overwritten in place by SetFrom or BlendFrom,
    /// never replaced, so it is distinct from the camSets entries and editing a camSets entry
    /// doesn't alter it.
    /// </summary>
    CameraSetting currentCamSet;
    /// <summary>
    /// Snapshot of currentCamSet when a timed transition starts; the blend runs from here to
    /// transTargetCamSet.
    /// </summary>
    CameraSetting transFromCamSet;
    CameraSetting transTargetCamSet;

    bool bInCamTransition = false;
    float fTimeCameraTransition;
    /// <summary>
    /// Seconds since the transition began; it is reset to 0 when a transition starts and when it
    /// finishes.
    /// </summary>
    float fTimeElapseTransition;

    public static float DefaulFOV = 60f;
    /// <summary>
    /// Curve sampled with the shake's elapsed fraction (0 to 1) to scale the shake force over its
    /// lifetime.
    /// </summary>
    public AnimationCurve shakeDecrease;

    CameraShake s_CameraShake;
    /// <summary>
    /// Random screen-plane offset for this frame, applied along the camera's right and up axes by
    /// the profiles; it is zeroed when the shake ends.
    /// </summary>
    Vector2 camseShakeValue = Vector2.zero;

   
    public bool IsSniperZoom
    {
        get { return bSniperZoom; }
    }
    bool bSniperZoom;

    [HideInInspector]
    public bool bAutoTarget = false;
    AutoTarget autoTarget;
    /// <summary>
    /// Recoil offset added to the camera's world x each frame in ThirdViewFloatingAim.
    /// </summary>
    float backRecoil;
    /// <summary>
    /// Extra rotation applied on top of the view direction before aiming; it stays in effect until
    /// SetRecoil receives a non-zero vector.
    /// </summary>
    Quaternion recoilRot = Quaternion.identity;

    [HideInInspector]
    public FxPro fxProComp;
    /// <summary>
    /// DOF focal length multiplier captured in Start, restored by SetFocusDOF when not attacking.
    /// </summary>
    float backUp_dofValue;
    private Option option = null;

    private AudioLowPassFilter audioLowPassFilter;
    /// <summary>
    /// Duration of the current low-pass effect; the fade coroutine uses it as a divisor.
    /// </summary>
    private float fLowPassTime = 0;
    /// <summary>
    /// Countdown of the low-pass fade. While it is above zero, SetLowPassFilter ignores new
    /// requests; the fade coroutine lowers it in 0.4 s steps and resets it to 0.
    /// </summary>
    private float fLowPassFrequencyTime = 0;
    const float fLowPassFrequencyMin = 1048.0f;
    const float fLowPassFrequencyMax = 7200.0f;
    const float fLowPassFrequencyDead = 2800.0f;    // 죽을때는 따로 필터링 한다
    /// <summary>
    /// Set by SetOnGrayScale; while true, the timed low-pass coroutines exit early and leave the
    /// filter as SetOnGrayScale configured it.
    /// </summary>
    bool bDead = false;

    private AudioReverbFilter audioReverbFilter = null;

    /// <summary>
    /// Layers hit by the wall checks; built in Awake.
    /// </summary>
    int cameraConflictLayermask;

    [HideInInspector]
    public bool bDisableUIOnAfterSnipe = false;     // 스나이퍼 셜루션 끝나고 UI를 안보이게 할것인가 여부.

    /// <summary>
    /// True only in a PvP act on the warehouse scene (set in Start); enables the indoor check in
    /// LateUpdate.
    /// </summary>
    bool bIswarehouse = false;
    /// <summary>
    /// Whether the camera was under a roof on the previous check, so ambience and reverb change
    /// only when the state flips.
    /// </summary>
    bool bIsInside = false;

    /// <summary>
    /// Action state the delayed Fire transition requires the player to still be in when its delay
    /// expires.
    /// </summary>
    private EActionState delayCamTransition_ActionState;

    //생성시 가장 먼저 호출  
    void Awake()
    {
        // These three objects are created once and then only mutated, so later SetFrom and
        // BlendFrom calls never see null.
        if (currentCamSet == null)
            currentCamSet = new CameraSetting();
        if (transFromCamSet == null)
            transFromCamSet = new CameraSetting();
        if (transTargetCamSet == null)
            transTargetCamSet = new CameraSetting();

        //cam체크
        cameraComp = GetComponent<Camera>();
        // Without a Camera, disabling this component stops LateUpdate, and the profiles never set
        // the FOV on a missing camera.
        if (cameraComp == null)
            enabled = false;

        s_CameraShake.flag = false;
        autoTarget = GetComponent<AutoTarget>();
        fxProComp = GetComponent<FxPro>();

        audioLowPassFilter = GetComponent<AudioLowPassFilter>();
        audioReverbFilter = GetComponent<AudioReverbFilter>();

        bCheckCameraByWall = true;
        // floor와 장애물 두종류에 충돌된다.
        cameraConflictLayermask = 1 << LayerMask.NameToLayer("Floor") | 1 << LayerMask.NameToLayer("LevelObject");
    }

    // Use this for initialization
    // Awake에서 GetComponent에 실패할 수 있으므로 Start로 옮김.
    void Start()
    {
        // ChangeCameraProfile uses the enum's integer value as the index here, so 0 selects
        // default, 1 the floating-aim view and 2 spectating.
        cameraProfiles = new CameraProfile[3];

        cameraProfiles[0] = new CameraProfile();
        cameraProfiles[0].strProfileTag = "default";
        cameraProfiles[0].funcCamera = GeneralThrirdViewCamera;

        cameraProfiles[1] = new CameraProfile();
        cameraProfiles[1].strProfileTag = "3rdfloatingaim";
        cameraProfiles[1].funcCamera = ThirdViewFloatingAim;

        cameraProfiles[2] = new CameraProfile();
        cameraProfiles[2].strProfileTag = "spectating";
        cameraProfiles[2].funcCamera = SpectatingCamera;

        currentCameraProfile = cameraProfiles[1];

        // If no preset matches strDefaultCamSet, currentCamSet keeps the Awake defaults: zero
        // distance and FOV, so ThirdViewFloatingAim falls to its 5-degree floor.
        for (int i = 0; i < camSets.Length; i++)
        {
            if (camSets[i].strTag == strDefaultCamSet)
            {
                currentCamSet.SetFrom(camSets[i]);
                break;
            }
        }

        option = Core.Singleton.Get<Option>();

        if (fxProComp != null)
        {
            PostEffectOptionCheck postEffectOpt = fxProComp.gameObject.GetComponent<PostEffectOptionCheck>();
            if (postEffectOpt != null)
            {
                option.SavePostEffect(option.PostEffect);
                if (Util.IsCoopModePlay() == false)
                {
                    postEffectOpt.OnEnable();
                    if (fxProComp.DOFEnabled)
                        backUp_dofValue = fxProComp.DOFParams.FocalLengthMultiplier;
                }
            }
        }

        if (option != null)
        {
            option.ApplyAimSensitivity();
            // Lower quality tiers skip the depth texture and clear to the skybox.
            if (option.GraphicQuality < Option.eGraphicQuality.qGoodEffect)
            {
                cameraComp.GetComponent<Camera>().depthTextureMode = DepthTextureMode.None;
                cameraComp.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
            }
        }

        // Only the first space-separated word of the act name is compared, e.g. an act name
        // starting with "Chapter4 " turns reverb on.
        string[] splitedActName = (Core.ScenePresenter as InGameScene).IngameManager.InGameInfo.GetLevelInfo().ActName.Split(' ');
        if (splitedActName[0] == "Chapter4")
        {
            SetReverbFilter(true);
        }
        
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        string sceneName = registry.BattleRoom.DFBattleInfo.strSceneName;
        if (splitedActName[0] == "PvP" && sceneName == "3vs3_warehouse")
        {
            bIswarehouse = true;
        }
    }

    public void SetViewTarget(Transform newTarget)
    {
        trViewTarget = newTarget;
        if (trViewTarget != null)
        {
            if (characterTarget != null)
                characterTarget.SendMessage("ReleaseCamera");
            characterTarget = trViewTarget.gameObject.GetComponent<GameCharacter>();
            if (characterTarget != null)
            {
                // 이함수에서 GameCharacter.currentCamera가 설정됨
                characterTarget.SendMessage("SetCamera", this);
            }

            InitCameraPos();
        }

    }

    // LateUpdate는 Update호출 후에 호출됨
    void LateUpdate()
    {
        // Runs before the profile so this frame's pose uses the freshly blended setting; it
        // advances even when no profile is set.
        UpdateCameraTransition(Time.deltaTime);

        if (currentCameraProfile == null)
            return;
        if (currentCameraProfile.funcCamera == null)
            return;

        // 카메라 흔들림 처리
        if (s_CameraShake.flag == true)
            ShakeCamera();

        // 카메라 프로파일에 해당되는 함수 수행
        currentCameraProfile.funcCamera();

        if (bIswarehouse)
        {
            // Casts straight up 20 units from the camera's x/z at height 1 against default-mask
            // colliders; any hit counts as being indoors.
            RaycastHit hit;
            Vector3 camera_pos = new Vector3(transform.position.x, 1, transform.position.z);
            if (Physics.Raycast(camera_pos, new Vector3(0, 1, 0), out hit, 20f))
            {
                if (bIsInside == false)
                {
                    bIsInside = true;
                    if (Core.ScenePresenter as InGameScene != null)
                        (Core.ScenePresenter as InGameScene)._AmbSound.SetFadeInAmbienceVolume(1f, 0.5f);
                    SetReverbFilter(true);
                }
            } else if (bIsInside == true)
            {
                if (Core.ScenePresenter as InGameScene != null)
                    (Core.ScenePresenter as InGameScene)._AmbSound.SetFadeInAmbienceVolume(1f, 1.0f);
                SetReverbFilter(false);
                bIsInside = false;
            }
        }
    }

    void GeneralThrirdViewCamera()
    {
        if (trViewTarget == null)
            return;

        if (characterTarget != null)
        {
            Vector3 head_Pos = characterTarget.GetViewLocation();
            Vector3 camerafocus = characterTarget.GetViewDirection();
            // Places the camera fDistFromChar units behind the view location, opposite the view
            // direction.
            Vector3 camera_pos = head_Pos + (camerafocus.normalized * fDistFromChar * -1);

            transform.position = camera_pos;
            // The shake offset uses transform.right and up before LookAt runs, i.e. the previous
            // frame's orientation.
            transform.position = transform.position + (transform.right * camseShakeValue.x + transform.up * camseShakeValue.y);
            transform.LookAt(head_Pos, Vector3.up);
        }
        else
        {
            Vector3 viewOffset = Vector3.zero;
            // With no character, Offset is rotated into the target's space: (0, 1.5, 0) puts the
            // camera 1.5 units along the target's up axis, and the camera copies the target's
            // rotation.
            viewOffset = trViewTarget.TransformDirection(Offset);
            transform.position = trViewTarget.position + viewOffset;
            transform.rotation = trViewTarget.rotation;
        }
    }

    void ThirdViewFloatingAim()
    {
        if (trViewTarget == null || characterTarget == null)
            return;

        Vector3 head_Pos = characterTarget.GetViewLocation();
        Vector3 fireDirection = characterTarget.GetViewDirection();
        // If a Floor or LevelObject collider lies between the view location and the preset
        // distance, the distance shrinks to the hit, e.g. a preset of 3 with a hit at 2 gives 2.
        float backDistance = currentCamSet.fDistanceFromTarget;
        if (bCheckCameraByWall == true && backDistance > 0)
        {
            RaycastHit hit;
            if (Physics.Raycast(head_Pos, -fireDirection, out hit, backDistance, cameraConflictLayermask))
            {
                backDistance = Vector3.Distance(head_Pos, hit.point);
            }
        }
        // Uses 90% of the distance, so the 2 above puts the camera 1.8 units back, short of the
        // surface it hit.
        Vector3 camera_pos = head_Pos + (fireDirection.normalized * backDistance * -0.9f);
        // Recoil rotates the aim direction, and the look point is taken 5 units ahead along that
        // rotated direction, so recoil tilts the view without moving the camera except for
        // backRecoil's x shift.
        Quaternion recoildirection = Quaternion.LookRotation(fireDirection) * recoilRot;
        fireDirection = recoildirection * Vector3.forward;
        camera_pos.x += backRecoil;
        transform.position = camera_pos;
        head_Pos = head_Pos + (fireDirection) * 5f;
        head_Pos += (transform.right * camseShakeValue.x + transform.up * camseShakeValue.y);
        transform.LookAt(head_Pos, Vector3.up);
        Vector3 dir = (head_Pos - camera_pos).normalized;
        // The weapon aims from the camera toward the look point, so the shot follows the on-screen
        // centre, including shake and recoil.
        characterTarget.SetWeaponTarget(camera_pos, camera_pos, dir);

        // FOV never drops below 5 degrees, even for a zero or negative preset.
        cameraComp.fieldOfView = Mathf.Max(5f, currentCamSet.fFov);
        characterTarget.AdjustHeightOffst(currentCamSet.fOffsetHeight);
    }

    void InitCameraPos()
    {
        // Snaps to the spectating pose at once, unlike SpectatingCamera, which eases toward it.
        transform.position = GetSpectatingCameraPos();
        transform.LookAt(GetSpectatingLookatPos(), Vector3.up);
    }


    void SpectatingCamera()
    {
        if (trViewTarget == null || characterTarget == null)
            return;

        Vector3 camera_pos = GetSpectatingCameraPos();
        // Inside SmoothDamp, a shorter smooth time closes the gap faster, so wall hits (2) follow
        // more tightly than open space (6), both scaled by frame time.
        float smoothTime = IsWallCollided ? 2f : 6f;
        Vector3 velocity = Vector3.zero;
        transform.position = Vector3.SmoothDamp(transform.position, camera_pos, ref velocity, Time.deltaTime * smoothTime);
        transform.LookAt(GetSpectatingLookatPos(), Vector3.up);
    }

    // 위치를 얻어온다.
    Vector3 GetSpectatingCameraPos()
    {
        // The look point is 1 unit above the character's transform position; the camera sits 3
        // units from it, opposite the character's forward, or opposite the aim direction while
        // firing or in sniper zoom, then 0.3 higher, then pulled in by the wall check.
        Vector3 look_pos = GetSpectatingLookatPos();

        // 카메라 위치
        Vector3 camera_dirPos = -characterTarget.gameObject.transform.forward;

        if (characterTarget.currentWeapon.InFireState || IsSniperZoom)
            camera_dirPos = -characterTarget.GetAimDirection();

        Vector3 camera_pos = look_pos + camera_dirPos * 3f;

        camera_pos.y += 0.3f;

        camera_pos = CollidedWallPos(camera_pos, look_pos);
        return camera_pos;
    }

    // 카메라가 응시하는 타켓 위치 얻어오기
    Vector3 GetSpectatingLookatPos()
    {
        Vector3 look_pos = characterTarget.transform.position;
        look_pos.y += 1.0f; // 캐릭 머리 높이부터로 잡는다.
        return look_pos;
    }

    // 묫에 가려지면 가까이 다가온다
    Vector3 CollidedWallPos(Vector3 pos, Vector3 lookAtPos)
    {
        if (bCheckCameraByWall == false)
            return pos;

        // The ray runs from the look point back toward the camera so that the nearest obstruction
        // to the character decides the distance.
        Vector3 s2t = lookAtPos - pos;
        float distance = s2t.magnitude;
        IsWallCollided = false;

        RaycastHit hit;
        if (Physics.Raycast(lookAtPos, -s2t, out hit, distance, cameraConflictLayermask))
        {
            distance = Vector3.Distance(lookAtPos, hit.point);
            IsWallCollided = true;
        }

        // The distance is clamped to at least 0.2, then scaled by 0.9. A 3-unit gap with a wall 1
        // unit out gives 0.9 from the look point; the closest the camera can get is 0.18.
        distance = Mathf.Max(distance, 0.2f);
        return lookAtPos + s2t.normalized * (distance * -0.9f);
    }

    /// <summary>
    /// Set by each CollidedWallPos call; SpectatingCamera reads it after GetSpectatingCameraPos has
    /// updated it.
    /// </summary>
    bool IsWallCollided { get; set; }

    // 카메라 스타일 변경 마무리
    public void UpdateCameraTransition(float timeDelta)
    {
        if (!bInCamTransition)
            return;

        fTimeElapseTransition += timeDelta;
        // e.g. 0.2 s elapsed of a 0.5 s transition gives ratio 0.4. The clamp to 1 means the frame
        // that passes the end lands exactly on the target before the flag clears.
        float fRatio = Mathf.Clamp(fTimeElapseTransition / fTimeCameraTransition, 0, 1);

        // current를 갱신한다.
        currentCamSet.BlendFrom(transFromCamSet, transTargetCamSet, fRatio);

        if (fTimeElapseTransition > fTimeCameraTransition)
        {
            bInCamTransition = false;
            fTimeElapseTransition = 0;
        }
    }

    public void SetInputSensitivityOption()
    {
        // Reads the local player's input, not the one passed to transitions; the speed is the
        // current preset's multiplied by the normal aim sensitivity option.
        GameInput gameInput = Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter.GameInput;
        if (gameInput != null)
            gameInput.SetInputSensitivity(currentCamSet.fTouchMouseSpeed * option.AimSensitivity_f);
    }

    public void StartCameraTransition(string newCameraTag, float transitionTime, GameInput input)
    {
        // Fire is delayed 0.1 s and applied only if the local player is still in the Fire action
        // state then, so a shorter press never starts the zoom. Other tags switch immediately.
        if (newCameraTag == "Fire")
        {
            delayCamTransition_ActionState = EActionState.Fire;
            StartCoroutine(_StartCameraTransition_Delay(newCameraTag, transitionTime, input, 0.1f));
        }
        else
        {
            _StartCameraTransition(newCameraTag, transitionTime, input);
        }
    }

    IEnumerator _StartCameraTransition_Delay(string newCameraTag, float transitionTime, GameInput input, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if(Core.Singleton.Get<GameRegistry>().MyPlayer != null)
        {
            CharacterHuman character = Core.Singleton.Get<GameRegistry>().MyPlayer.GameCharacter as CharacterHuman;
            if (character.eActionState == delayCamTransition_ActionState)
            {
                _StartCameraTransition(newCameraTag, transitionTime, input);
            }
        }
    }

    void _StartCameraTransition(string newCameraTag, float transitionTime, GameInput input)
    {
        // The first preset whose tag matches wins; an unknown tag changes nothing: no setting,
        // sensitivity or sniper UI.
        for (int ii = 0; ii < camSets.Length; ++ii)
        {
            if (camSets[ii].strTag == newCameraTag)
            {
                // Zero or negative time copies the preset at once and cancels any running blend;
                // the copy also brings the preset's strTag, which IsAttackCamSet reads.
                if (transitionTime <= 0)
                {
                    if (Core.Singleton.Get<Option>().autoZoom)
                    {
                        currentCamSet.SetFrom(camSets[ii]);
                    }
                    else {
                        // With autoZoom off, Fire falls back to camSets[0], so the order of the
                        // inspector array matters. The timed path blends toward camSets[0] in the
                        // same case.
                        if (newCameraTag == "Fire")
                            currentCamSet.SetFrom(camSets[0]);
                        else
                            currentCamSet.SetFrom(camSets[ii]);

                    }
                    
                    bInCamTransition = false;

                    if (input != null)
                    {
                        // Only Fire with autoZoom enabled uses the zoom-in sensitivity; every
                        // other case uses the normal one, scaled by the preset's touch speed.
                        if (newCameraTag == "Fire" && Core.Singleton.Get<Option>().autoZoom)
                        {
                            input.SetInputSensitivity(currentCamSet.fTouchMouseSpeed * option.zoomInAimSensitivity_f);
                        }
                        else
                        {
                            input.SetInputSensitivity(currentCamSet.fTouchMouseSpeed * option.AimSensitivity_f);
                        }
                    }
                }
                else
                {
                    // The blend starts from the current, possibly half-blended, values, so
                    // interrupting a transition doesn't jump.
                    transFromCamSet.SetFrom(currentCamSet);

                    if (Core.Singleton.Get<Option>().autoZoom)
                    {
                        transTargetCamSet.SetFrom(camSets[ii]);
                    }
                    else
                    {
                        if (newCameraTag == "Fire")
                            transTargetCamSet.SetFrom(camSets[0]);
                        else
                            transTargetCamSet.SetFrom(camSets[ii]);
                    }

                    fTimeCameraTransition = transitionTime;
                    fTimeElapseTransition = 0;

                    bInCamTransition = true;

                    if (input != null)
                    {
                        if (newCameraTag == "Fire" && Core.Singleton.Get<Option>().autoZoom)
                        {
                            // Sensitivity switches to the target preset's speed immediately rather
                            // than blending with the view.
                            input.SetInputSensitivity(transTargetCamSet.fTouchMouseSpeed * option.zoomInAimSensitivity_f);
                        }
                        else
                        {
                            input.SetInputSensitivity(transTargetCamSet.fTouchMouseSpeed * option.AimSensitivity_f);
                        }
                    }
                }

                if (newCameraTag == "Sniper")
                {
                    // The UI toggles only when the zoom state changes, so repeated Sniper
                    // transitions don't re-enter it.
                    if (!bSniperZoom)
                        SnipeZoomUIOnOff(true);
                }
                else
                {
                    if (bSniperZoom)
                        SnipeZoomUIOnOff(false);
                }
                break;
            }
        }
    }

    private void OnGUI()
    {
    }

    #region Camera Shake
    public void StartShakeCamera(float force, float durationTime)
    {
        // During an active shake, a new one replaces it only if it is at least as strong as the
        // decayed current force; weaker requests are ignored. The timer restarts in either case
        // that applies.
        if (s_CameraShake.flag == true)
        {
            // 흔들림 축소
            if (s_CameraShake.currentForce <= force)
            {
                s_CameraShake.force = force;
                s_CameraShake.currentForce = force;
                s_CameraShake.currentTime = 0f;
                s_CameraShake.durationTime = durationTime;
            }
        }
        else
        {
            s_CameraShake.flag = true;
            s_CameraShake.force = force;
            s_CameraShake.currentForce = force;
            s_CameraShake.currentTime = 0f;
            s_CameraShake.durationTime = durationTime;
        }
    }

    void ShakeCamera()
    {
        // If the curve returns 0.5 at this rate and force is 0.2, the offset is a random point
        // within radius 0.1.
        float rate = s_CameraShake.currentTime / s_CameraShake.durationTime;
        s_CameraShake.currentForce = s_CameraShake.force * shakeDecrease.Evaluate(rate);
        Vector2 rand = Random.insideUnitCircle * s_CameraShake.currentForce;
        camseShakeValue.x = rand.x;
        camseShakeValue.y = rand.y;

        s_CameraShake.currentTime += Time.deltaTime;

        // Time passes after sampling, so the last frame still shakes before the flag and offset
        // clear.
        if (s_CameraShake.currentTime >= s_CameraShake.durationTime)
        {
            s_CameraShake.flag = false;
            camseShakeValue = Vector2.zero;
        }
    }

    #endregion

    [HideInInspector]
    public bool bCheckCameraByWall = true;
    public bool IsAttackCamSet()
    {
        // currentCamSet's strTag changes only through SetFrom, that is Start or an instant
        // transition; blended transitions keep the tag it had before.
        if (currentCamSet.strTag == "Fire" || currentCamSet.strTag == "Sniper")
            return true;
        return false;
    }

    void SnipeZoomUIOnOff(bool flag)
    {
        // This early return also skips updating bSniperZoom, so IsSniperZoom keeps its previous
        // value.
        if (bDisableUIOnAfterSnipe)
            return;

        GameInfo gameInfo = GameEngine.instance.currentGameinfo;
        if (gameInfo != null && gameInfo.currentUI.objZoomPanel != null)
        {
            gameInfo.currentUI.objZoomPanel.SetActive(flag);
            GameUI.instance.SetGameControlVisibleForSniper(!flag);
        }
        bSniperZoom = flag;
    }

    Vector3 AutoTargeting(Vector3 vViewDir)
    {
        if (bAutoTarget && autoTarget != null)
        {
            // Returns the direction unchanged unless auto-targeting is on and the component
            // exists.
            vViewDir = autoTarget.CheckAutoRange((CharacterHuman)characterTarget, transform, vViewDir);
            return vViewDir;
        }
        return vViewDir;
    }

    public void SetRecoil(Vector3 vec)
    {
        // z becomes the x shift; a zero vector clears the shift but leaves recoilRot as it was.
        backRecoil = vec.z;
        if (vec != Vector3.zero)
            recoilRot = Quaternion.Euler(vec.x, vec.y, 0);
    }

    public void SetFocusDOF(Vector3 focusPoint, bool bAttack)
    {
        if (fxProComp == null)
            return;
        if (fxProComp.DOFEnabled == false)
            return;
        // Nothing changes when DOF is off or auto-focusing.
        if (fxProComp.DOFParams.AutoFocus == true)
            return;

        if (bAttack)
        {
            // While attacking, the focus point moves a Time.deltaTime fraction of the way per
            // call, so it eases over repeated calls rather than snapping.
            fxProComp.DOFParams.focusPoint = Vector3.Lerp(fxProComp.DOFParams.focusPoint, focusPoint, Time.deltaTime);
            fxProComp.DOFParams.FocalLengthMultiplier = 0.05f;
        }
        else
        {
            fxProComp.DOFParams.focusPoint = focusPoint;
            fxProComp.DOFParams.FocalLengthMultiplier = backUp_dofValue;
        }
    }

    public void SetGrayScale(float time)
    {
        if (fxProComp != null)
        {
            PostEffectOptionCheck postEffectOpt = fxProComp.gameObject.GetComponent<PostEffectOptionCheck>();
            if (null != postEffectOpt)
            {
                postEffectOpt.SetGrayScaleEffect(time);
            }
        }
    }

    public void SetOnGrayScale(bool bOn)
    {
        if (fxProComp != null)
        {
            PostEffectOptionCheck postEffectOpt = fxProComp.gameObject.GetComponent<PostEffectOptionCheck>();
            if (null != postEffectOpt)
            {
                postEffectOpt.SetOnGrayScaleEffect(bOn);
            }
        }

        // The dead state pins the low-pass cutoff at the fixed death frequency and turns the
        // filter on, or off when bOn is false.
        bDead = bOn;

        audioLowPassFilter.cutoffFrequency = fLowPassFrequencyDead;
        OnLowPassFilter(bOn);
    }

    public void SetReverbFilter(bool bOn)
    {
        if (audioReverbFilter != null)
        {
            audioReverbFilter.enabled = bOn;
            audioReverbFilter.reverbPreset = AudioReverbPreset.Arena;
        }
    }

    public void SetLowPassFilter(float time)
    {
        // While dead, a new request clears the duration and returns without starting the timed
        // effect.
        if (bDead)
        {
            StopCoroutine("SetLowPassFilterTime");
            fLowPassTime = 0.0f;
            return;
        }
        // A fade still counting down blocks new requests until the chain below resets the
        // countdown to 0.
        if (fLowPassFrequencyTime > 0.0f)
            return;

        fLowPassTime = time;
        if (gameObject.activeSelf)
        {
            StartCoroutine(SetLowPassFilterTime(fLowPassTime));
        }
    }

    void OnLowPassFilter(bool bOn)
    {
        if (null != audioLowPassFilter)
        {
            audioLowPassFilter.enabled = bOn;
            if (!bOn)
                fLowPassTime = 0.0f;
        }
    }

    /// <summary>
    /// Turns the filter on for time seconds while the fade chain runs alongside it; the filter is
    /// left on if the character died meanwhile.
    /// </summary>
    IEnumerator SetLowPassFilterTime(float time)
    {
        if (bDead)
            yield break;
        
        OnLowPassFilter(true);

        fLowPassFrequencyTime = fLowPassTime;
        StartCoroutine("FadeOutLowPassFilterFrequency", 0.4f);
        yield return new WaitForSeconds(time);

        if (!bDead)
            OnLowPassFilter(false);
    }

    IEnumerator FadeOutLowPassFilterFrequency(float time)
    {
        if (bDead)
            yield break;
        
        float TimeRate = (fLowPassTime - fLowPassFrequencyTime) / fLowPassTime;
        if (TimeRate < 0.3f)
            TimeRate = 0.0f;

        float fFreqency = fLowPassFrequencyMin + TimeRate * (fLowPassFrequencyMax - fLowPassFrequencyMin);

        yield return new WaitForSeconds(time);
        // Each link waits 0.4 s and subtracts it, chaining while at least 0.4 s remains. e.g. 1.0
        // goes to 0.6 (chain), then 0.2, which sets the cutoff to the maximum and resets the
        // countdown.
        fLowPassFrequencyTime -= time;

        if (bDead)
        {
            fLowPassFrequencyTime = 0.0f;
            yield break;
        }

        if (fLowPassFrequencyTime >= time)
        {
            StartCoroutine(FadeOutLowPassFilterFrequency(0.4f));
        }
        else
        {
            audioLowPassFilter.cutoffFrequency = fLowPassFrequencyMax;
            fLowPassFrequencyTime = 0.0f;
            yield break;
        }
    }

    public void SetPostEffect(bool bEnable)
    {
        if (fxProComp != null)
        {
            PostEffectOptionCheck postEffectOpt = fxProComp.gameObject.GetComponent<PostEffectOptionCheck>();

            if (null != postEffectOpt)
            {
                if (bEnable)
                    postEffectOpt.OnEnable();
                else
                    postEffectOpt.OnDisable();
            }
        }
    }

    public void RestoreFxPro(bool bFlag)
    {
        if (fxProComp != null)
        {
            // Disables the post-effect component at once; only true re-enables it, after 2 s.
            fxProComp.enabled = false;
            if (bFlag)
                StartCoroutine(SubRestoreFxPro(bFlag));
        }
    }

    IEnumerator SubRestoreFxPro(bool bFlag)
    {
        yield return new WaitForSeconds(2.0f);
        fxProComp.enabled = bFlag;
    }

    public void SetSnipeFOV(float fov)
    {
        // Edits only the stored Sniper preset. The live setting picks it up on the next transition
        // to Sniper, since currentCamSet holds its own copy.
        for (int ii = 0; ii < camSets.Length; ++ii)
        {
            if (camSets[ii].strTag == "Sniper")
            {
                camSets[ii].fFov = fov; break;
            }
        }
    }

    public void SetPostEffectMotionBlur(bool bOn)
    {
        if (fxProComp != null)
        {
            PostEffectOptionCheck postEffectOpt = fxProComp.gameObject.GetComponent<PostEffectOptionCheck>();
            if (null != postEffectOpt)
            {
                postEffectOpt.SetOnMotionBlur(bOn);
            }
        }
    }

    public void ChangeCameraProfile(eCamProfileType type)
    {
        // An index outside cameraProfiles, or a call before Start has built it, throws inside the
        // try and is swallowed, leaving the current profile unchanged.
        try
        {
            currentCameraProfile = cameraProfiles[(int)type];
        }
        catch (System.Exception)
        { }
    }
}
