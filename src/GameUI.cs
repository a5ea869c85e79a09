/*
 * Drives the in-game HUD as a MonoBehaviour that other game code reaches through the static
 * instance. Awake binds child widgets, registers every UIWndBase window under it by type, and
 * resets timers and cached values. Update checks Escape for pause, then each frame advances the
 * resurrection timer, gun skill gauge, skill cooldowns, item box text, kill mark lifetime and
 * attacker arrow. Game code pushes HP, score, weapon, skill and result data through public
 * methods, and switches groups of widgets for sniper zoom, cutscenes, spectating and game end.
 * Pause runs through PauseBtnClick into OpenPauseState or ClosePauseState, which pair Core.Process
 * pause and resume with GamePause. Window calls go through GetUIWnd, so a window that is not
 * registered or not in use turns its wrapper into a no-op.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using Assets.Scripts.Scenes;
using Assets.Scripts.Cores;
using Assets.Scripts.Sound;
using Assets.Scripts.Utility;
using Assets.Scripts.User;
using Assets.Scripts.InGame.Mode;



/// <summary>
/// ! @brief
/// 인게임 UI.
/// </summary>
public class GameUI : MonoBehaviour
{
	/// <summary>
	/// Widgets of one consumable skill slot, set in the inspector, plus runtime state. Because this
	/// is a struct, the code always changes it in place through uiSkillSlot[i]; a change made to a
	/// local copy would not reach the array.
	/// </summary>
	[System.Serializable]
	public struct SkillSlot
	{
		public GameObject objSlot;
		public UISprite uiSkillImage;
		public UISprite uiSkillCount;
		public UILabel uiSkillCountEx;
		public UIButton uiSkillBtn;
		public UISprite uiSkillCooltime;

		/// <summary>
		/// Item serial number of the skill shown in the slot; 0 means empty. SetSkillCount and
		/// StartSkillCooltime find slots by matching this value.
		/// </summary>
		[HideInInspector]
		public long skillISN;
		/// <summary>
		/// Share of the full cooldown fill removed per second, set to 1 / cooltime; a 4 s cooldown
		/// gives 0.25.
		/// </summary>
		[HideInInspector]
		public float skillCooltimeRatio;

		/// <summary>
		/// Resets the slot to its empty look, disables the button, hides the cooldown overlay and
		/// zeroes the serial and rate so lookups no longer match it.
		/// </summary>
		public void Clear()
		{
			uiSkillImage.spriteName = string.Empty;
			uiSkillCount.spriteName = "28_0";
			uiSkillCountEx.text = "+0";
			uiSkillBtn.isEnabled = false;
			uiSkillCooltime.gameObject.SetActive(false);
			
			skillISN = 0;
			skillCooltimeRatio = 0f;
		}
	}

	/// <summary>
	/// Gun skill button whose child controls are found by name under mainGO; Init must run before
	/// UpdateGunSkillUI reads these fields.
	/// </summary>
	[System.Serializable]
	public class UI_GunSkillSlot : ControlHelper
	{
		[HideInInspector]
		public UISprite skillIcon;
		[HideInInspector]
		public UIButton btn_Normal;
		[HideInInspector]
		public GameObject skillReady;
		[HideInInspector]
		public UISprite skillGage;

		public override void Init()
		{
			// Any exception is swallowed, so fields bound before a failing lookup keep their
			// values and the ones after it stay null.
			try
			{
				skillIcon = GetUIControl<UISprite>(mainGO, "Icon");
				btn_Normal = mainGO.GetComponent<UIButton>();
				skillReady = GetUIGameObject(mainGO, "Skill_Ready");
				skillGage = GetUIControl<UISprite>(mainGO, "Skill_Gage");
			}
			catch
			{

			}
		}
	} // class UI_GunSkillSlot

	/// <summary>
	/// Pairs a damage type with an optional hit effect object; the constructor is used only to
	/// build the default table with empty objects.
	/// </summary>
	[System.Serializable]
	public class HitEffectStruct
	{
		public EDamageType type;
		public GameObject HitEffectObject;
		public HitEffectStruct(EDamageType defaultType)
		{
			type = defaultType;
		}
	}

	/// <summary>
	/// On-screen arrow that turns toward the character that last hit the local player.
	/// </summary>
	[System.Serializable]
	public class UI_AttackerDirMark : ControlHelper
	{
		[HideInInspector]
		private TweenHelper tweenHelper;
		[HideInInspector]
		private GameCharacter attacker;

		public override void Init()
		{
			try
			{
				// The TweenHelper may be missing; Play checks for null before restarting it.
				tweenHelper = mainGO.GetComponent<TweenHelper>();
			}
			catch
			{
			}

			// Starts hidden; GameUI.Update refreshes the arrow only while it is active.
			mainGO.SetActive(false);
		}

		public void Play(GameCharacter attacker)
		{
			// A null attacker is ignored, so the arrow keeps its previous state.
			if (attacker == null)
				return;

			this.attacker = attacker;
			mainGO.SetActive(true);

			if (tweenHelper != null)
				tweenHelper.Reset();

			// Turns the arrow at once so it points the right way on the frame it appears, not one
			// frame later.
			Update();
		}

		/// <summary>
		/// Projects the camera forward and the direction to the attacker onto the ground plane,
		/// maps world X/Z to UI X/Y, and rotates from one to the other. Example: camera facing +Z
		/// gives fromDir (0,1,0); attacker on +X gives toDir (1,0,0); the result is -90 degrees
		/// about Z, so the arrow points right.
		/// </summary>
		public void Update()
		{
			GameCharacter myCharacter = Core.Singleton.Get<GameRegistry>().MyCharacter;
			// Hides the arrow when the local character is dead or has no camera, because there is
			// no view direction to measure from.
			if (myCharacter.IsDead() || myCharacter.currentCamera == null)
			{
				mainGO.SetActive(false);
				return;
			}

			Vector3 camForward = myCharacter.currentCamera.transform.forward.normalized;
			Vector3 toAttacker = (attacker.transform.position - myCharacter.transform.position).normalized;

			// The world Z goes into the UI Y component and height is dropped, so an attacker above
			// or below does not tilt the arrow.
			Vector3 fromDir = new Vector3(camForward.x, camForward.z, 0f);
			fromDir.Normalize();
			Vector3 toDir = new Vector3(toAttacker.x, toAttacker.z, 0f);
			toDir.Normalize();

			mainGO.transform.rotation = Quaternion.FromToRotation(fromDir, toDir);
		}
	} // class UI_AttackerDirMark

	/// <summary>
	/// Set by the first GameUI to run Awake; later instances never replace it.
	/// </summary>
	public static GameUI instance = null;

	public static UIRoot UiRoot;

	// 기존 UI와 별도로 Zoom시 모든 UI 정리용 Panel 2개를 사용함.
	public GameObject objMainPanel;		// 일반.
	public GameObject objZoomPanel;		// Zoom용.
	public GameObject[] objHideOnSniperZoom;	// Zoom시 HIDE 해야하는 UI들.
	public UICamera GameCam;

	/// <summary>
	/// Touch controller whose buttons the visibility methods switch on and off.
	/// </summary>
	public ControlType controller;

	/// <summary>
	/// The skill methods index entries 0 and 1 directly, so at least two slots must be assigned.
	/// </summary>
	public SkillSlot[] uiSkillSlot;
	public UI_GunSkillSlot uiGunSkillSlot;

	[HideInInspector]
	public int iSelectWeaponIndex = 0;
	/// <summary>
	/// Entry 0 always shows the weapon in hand; the ChangeWeaponSlot methods swap which stored
	/// weapon goes into entries 0 and 1.
	/// </summary>
	public InGameWeaponSlot[] uiWeaponSlot;
	public UIButton uiChangeWeapon = null;	// Note : ChangeWeapon Button.
	public UIButton uiGunSlotB = null;		// Note : 2번째 슬롯 Button.
	public UIButton uiReloadBtn = null;		// Note : Reload Button.
	public UIButton uiFastBack = null;		// Note : FastBack Button.
	/// <summary>
	/// Finger IDs registered through AddFingerID. Add does not check for an existing entry and
	/// Remove takes out only the first match, so calls must come in pairs.
	/// </summary>
	private List<int> pressIDList = null;

	#region Pause

	public GameObject objPausePanel;
	/// <summary>
	/// True between OpenPauseState and ClosePauseState; ExitBtnClick_UserQuit can also force it to
	/// true.
	/// </summary>
	private bool bGamePause = false;

	#endregion

	#region Effects

	public GameObject objHitEffect;
	/// <summary>
	/// One entry per damage type with no object set; ShowDamagedEffect falls back to objHitEffect
	/// for any entry whose object stays null.
	/// </summary>
	public HitEffectStruct[] HitEffectObjects = new HitEffectStruct[]
	{
		new HitEffectStruct(EDamageType.Bullet),
		new HitEffectStruct(EDamageType.Radiant),
		new HitEffectStruct(EDamageType.Grenade),
		new HitEffectStruct(EDamageType.Rocket),
		new HitEffectStruct(EDamageType.ObjectExplosion),
		new HitEffectStruct(EDamageType.MeleeImpact),
	};

	public GameObject objCombo;
	public GameObject objKillMark;
	/// <summary>
	/// The two kill mark sprites and tween are filled in Awake from objKillMark and its child named
	/// "Sprite".
	/// </summary>
	private UISprite killMark_Sprite1;
	private UISprite killMark_Sprite2;
	private TweenHelper killMark_TwinHelper;

	/// <summary>
	/// Seconds a kill mark stays visible.
	/// </summary>
	private const float KILLMARK_EFFECT_LIFETIME = 1.5f;
	/// <summary>
	/// Counts up only while the mark is visible. A higher-priority mark that replaces a visible one
	/// does not reset it, so it gets only the time left.
	/// </summary>
	private float killMarkTime = 0;

	public GameObject objMsgBoard;

	/// <summary>
	/// Priority of the kill mark now shown; it goes back to None when the mark expires, so the next
	/// kill of any priority shows.
	/// </summary>
	[HideInInspector]
	public EKillMarkPriority prevKillMarkPriority = EKillMarkPriority.None;
	/// <summary>
	/// The values are compared as numbers and are also built into the sprite name as
	/// "Mark_&lt;value&gt;", so HeadShot selects "Mark_30". Renumbering changes which sprite is
	/// loaded.
	/// </summary>
	public enum EKillMarkPriority
	{
		None = 0,
		Assist = 10,
		NormalKill = 20,
		HeadShot = 30,
		Explosion = 40,
		Skillshot = 50,
		Revenge = 60,
		Combo2 = 70,
		Combo3 = 80,
		Combo4 = 90,
		Combo5 = 100,
	}
	#endregion	// Effects

	public GameObject objWeaponTab;
	public GameObject objSkill;
	public GameObject objAim;
	public GameObject objDroneAim;
	public GameObject objAimGuide;			// Pc 앞에서 touch 반응 지점을 보여주기 위해 타겟 hint 제공.
	public GameObject objAimGuide_IdlePosition;

	public GameObject objDynamic;			// Dynamic UI. Command Post, Building, PowerController.
	public GameObject objGunSkillEffect;	// Gun Skill Effect

	public GameObject objFunctional;		// Functional UI.(Gas, Gascan, Resurrection, Info, RotateCamera)
	public GameObject objResurrectTimer;
	public UILabel uiResurrect_Txt = null;
	public GameObject objResurrect_Bt = null;

	public GameObject objTutorial;

	// 속도 향상에 의한 Cover 막힘 현상시 Cover 버튼 하나로 돌아올 수 있도록 처리.
	public GameObject objCover = null;
	public UIButton uiCoverBtn = null;

	[HideInInspector]
	public int iCurrentWeaponIndex = 0;

	// Attacker Mark
	public UI_AttackerDirMark uiAttackerDirMark;

	public GameObject objGoMark;


	#region Resurrect

	/// <summary>
	/// While true, UpdateResurrectTimerUI polls the local character's resurrection time.
	/// </summary>
	private bool bShowResurrectTimer = false;
	/// <summary>
	/// Countdown to the next poll; it is reset to 1 after each poll, so the timer text changes at
	/// most once per second.
	/// </summary>
	private float updateResurrectTimer_Dealy = 0f;
	/// <summary>
	/// Localized prefix for the timer text with a trailing space, cached in InitResurrectTimerUI.
	/// </summary>
	private string revival_text = string.Empty;

	#endregion	// Resurrect

	// 클릭 관련 에러 관련 Clear Obj.
	public GameObject ClearObj = null;

	#region PauseState Off/On

	/// <summary>
	/// When true, PauseBtnClick does nothing, whether it comes from Escape or the pause button.
	/// </summary>
	[HideInInspector]
	public bool bDisablePause = false;

	#endregion	// Pause State off/on

	#region ItemBox

	private bool isUpdateGameItemBoxEffectText = false;//아이템박스 갯수 관련 연출 진행중
	private float GameItemBoxEffectTextAccumTime = 0.0f;//한계치 검사에 사용하는 누적시간

	public UILabel GameItemBoxEffectText;//아이템박스 갯수를 표시하는 Label

	#endregion

	#region Voice

	[System.Serializable]
	public class VoiceObject
	{
		public GameObject voiecObject;
		public UILabel voiceName;
	}
	/// <summary>
	/// Five voice indicator slots; VoiecOnOff fills the first inactive slot and clears the first
	/// one matching a nickname.
	/// </summary>
	public VoiceObject[] m_voiceObj = new VoiceObject[5];

	#endregion	// Voice

	#region Cached

	/// <summary>
	/// Gauge value last drawn by UpdateGunSkillUI. It is reset to a large value so the next frame
	/// redraws, unless the gauge happens to equal that value.
	/// </summary>
	private float preGunSkillGage = 100000000f;

	#endregion

	#region UIWnd

	/// <summary>
	/// Filled once by InitUIWnd in Awake; GetUIWnd reads it.
	/// </summary>
	private Dictionary<eUIWndType, UIWndBase> uiWndList = new Dictionary<eUIWndType, UIWndBase>();

	public struct WeaponSlotData
	{
		public string strWeaponName;
		public int iWeaponImage;
	}
	/// <summary>
	/// Weapon name and image stored per EWeaponSlot as SetWeaponSlot set them, whichever weapon is
	/// in hand; the swap methods read from here.
	/// </summary>
	private WeaponSlotData[] weaponSlotData = new WeaponSlotData[2];
	#endregion

	/// <summary>
	/// InitUIWnd runs first, so window wrappers work once Awake ends. objTutorial and controller
	/// are used without null checks and must be assigned.
	/// </summary>
	void Awake()
	{
		// The first instance wins; a second GameUI still sets itself up but is never the static
		// instance.
		if (instance == null)
			instance = this;

		UiRoot = gameObject.GetComponent<UIRoot>();

		InitUIWnd();

		if (uiAttackerDirMark != null)
			uiAttackerDirMark.Init();
		
		objTutorial.SetActive(false);
		controller.gameObject.SetActive(true);

		// 터치 관련 에러시 반응 안함.
		pressIDList = new List<int>();

		if (objPausePanel != null)
			objPausePanel.SetActive(false);

		if (objKillMark != null)
		{
			killMark_Sprite1 = objKillMark.GetComponent<UISprite>();
			killMark_TwinHelper = objKillMark.GetComponent<TweenHelper>();
			// When objKillMark is set it must have a child named "Sprite", or this line throws.
			var subObject = objKillMark.transform.Find("Sprite").gameObject;
			killMark_Sprite2 = subObject.GetComponent<UISprite>();
		}

		if (uiGunSkillSlot != null)
			uiGunSkillSlot.Init();
		// Forces the gun skill slot to redraw on the first Update.
		preGunSkillGage = 100000000f;

		InitAimUIPosition();
		InitResurrectTimerUI();

		InitChangeWeaponSlot();

		if(ClearObj != null)
			ClearObj.SetActive(false);

		if (GameItemBoxEffectText != null)
			GameItemBoxEffectText.gameObject.SetActive(false);

		// 패키지 프로모션 구매 유도 판단자
		SFManager sfm = Core.Presenter.Get<SFManager>();
		// Resets the promotion marker each time the HUD starts; ShowResultPage later records it
		// through RecodePromotionID.
		sfm.promotionID = -1;
	}

	/// <summary>
	/// Per-frame work: the Escape pause check first, then the timers and effects below, in order.
	/// </summary>
	void Update()
	{
		// The aim guide is hidden at the start of every frame, and nothing else in this class
		// turns it back on.
		objAimGuide.SetActive(false);

		// 게임일 때 특정 조건 충족하면 Pause.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape acts only while a game info exists. It is blocked while player input is
			// locked or cutscene input is off, and also while a cutscene is playing when a
			// CutSceneControl exists.
			GameInfo gameInfo = GameEngine.instance.currentGameinfo;
			if (gameInfo)
			{
				Player myPlayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
				CharacterHuman cs = ((CharacterHuman)myPlayer.GameCharacter);
				if(CutSceneControl.instance != null)
				{
					if (!cs.bLockInput && !cs.bCutsceneInputDisable && !CutSceneControl.instance.IsCutscenePlaying())
					{
						PauseBtnClick();
					}				
				}
				else
				{
					if (!cs.bLockInput && !cs.bCutsceneInputDisable)
					{
						PauseBtnClick();
					}
				}
			}
		}

		// The per-frame updates run before the kill mark check; each returns early when it has
		// nothing to do.
		UpdateResurrectTimerUI();
		UpdateGunSkillUI();
		UpdateSkillCooltime();
		UpdateGameItemBoxEffectText();

		// Example: at 60 fps the mark hides after about 90 frames, past 1.5 s. Its priority then
		// resets so any kill can show a mark again.
		if (objKillMark.activeSelf == true)
		{
			killMarkTime += Time.deltaTime;
			if (killMarkTime > KILLMARK_EFFECT_LIFETIME)
			{
				killMarkTime = 0f;
				prevKillMarkPriority = EKillMarkPriority.None;
				objKillMark.SetActive(false);
			}
		}

		// UI on screen arrow.
		if (uiAttackerDirMark.mainGO.activeSelf == true)
		{
			// The arrow is re-aimed only while visible; uiAttackerDirMark must be assigned, since
			// this line does not check for null.
			uiAttackerDirMark.Update();
		}
	}

	/// <summary>
	/// Sets up the local player and its score report, then starts the timer window with the given
	/// play time. It needs the window table that Awake builds.
	/// </summary>
	public void Initialize(float playTime)
	{
		Player myPlayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
		myPlayer.Init();
		Core.Singleton.Get<GameRegistry>().gunScoreReport.Init(myPlayer);
		UIWnd_SetTime(playTime);
	}

	public bool CheckID(int id)
	{
		return pressIDList.Contains(id);
	}
	public void AddFingerID(int id)
	{
		pressIDList.Add(id);
	}
	public void RemoveFingerID(int id)
	{
		pressIDList.Remove(id);
	}

	/// <summary>
	/// Clears every configured slot, while the other skill methods touch only the first two.
	/// </summary>
	public void SkillSlotInit()
	{
		for (int i = 0; i < uiSkillSlot.Length; ++i)
			uiSkillSlot[i].Clear();
	}

	/// <summary>
	/// Fills one slot. The count is drawn as an image-font sprite name from DivideNumber and
	/// GetImageFontString, and the extra count as "+n". An empty item code clears the slot. In
	/// engine-dev mode the item image is not set.
	/// </summary>
	void _SetSkillSlot(string itemCode, int slotNum, int count, int countEx, long isn)
	{
		SFManager sfm = Core.Presenter.Get<SFManager>();
		if (!string.IsNullOrEmpty(itemCode))
		{
			dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(itemCode);
			
			
			if(Util.IsGameEngineDev() == false)
				uiSkillSlot[slotNum].uiSkillImage.spriteName = item.itemimage;

			uiSkillSlot[slotNum].uiSkillCount.spriteName = sfm.GetImageFontString(UIUtil.DivideNumber(0, count), EImageFontSize.Health);
			uiSkillSlot[slotNum].uiSkillCountEx.text = "+" + countEx.ToString();
			uiSkillSlot[slotNum].skillISN = isn;
			uiSkillSlot[slotNum].uiSkillBtn.isEnabled = true;
		}
		else
		{
			uiSkillSlot[slotNum].Clear();
		}
	}

	// 추가사항 Skill 로직 변경에 따른 수정.
	public void SetSkillSlot(EquipItemSkill skills)
	{
		// There are always exactly two slots. Each is cleared first, so a slot with no code, or
		// with an item missing from the inventory, stays empty.
		for (int i = 0; i < 2; ++i)
		{
			uiSkillSlot[i].Clear();

			
			// 아이템 이미지 설정하는부분에서 아이템이 없으면 바로 Continue 해버려서..
			string itemCode = skills.GetSkillCode(i);
			if(string.IsNullOrEmpty(itemCode) == true) continue;
			// Outside engine-dev mode the slot is filled only if the user's inventory holds the
			// item; in dev mode the code is used as given.
			if (Util.IsGameEngineDev() == false)
			{
				ItemInven item = Core.Singleton.Get<GameRegistry>().User.GetItemFromItemcode(itemCode);
				if (item == null) continue;

				_SetSkillSlot(item.itemCode, i, skills.GetSkillCount(i), 0, skills.GetSkillIsn(i));
			}
			else
			{
				_SetSkillSlot(itemCode, i, skills.GetSkillCount(i), 0, skills.GetSkillIsn(i));					
			}
		}
	}

	public void SetSkillCount(long skillISN, int count, int countEx)
	{
		// Serial 0 is skipped because cleared slots also hold 0 and would match.
		if (skillISN == 0)
			return;

		for (int i = 0; i < 2; ++i)
		{
			if (skillISN == uiSkillSlot[i].skillISN)
			{
				SFManager sfm = Core.Presenter.Get<SFManager>();

				uiSkillSlot[i].uiSkillCount.spriteName = sfm.GetImageFontString(UIUtil.DivideNumber(0, count), EImageFontSize.Health);
				uiSkillSlot[i].uiSkillCountEx.text = "+" + countEx.ToString();
				break;
			}
		}
	}

	/// <summary>
	/// Every slot whose serial matches starts full, with rate 1 / cooltime. Example: cooltime 5
	/// gives 0.2 per second, so the fill runs from 1 to 0 in 5 s.
	/// </summary>
	public void StartSkillCooltime(long skillISN, float cooltime)
	{
		for (int i = 0; i < 2; ++i)
		{
			if (skillISN == uiSkillSlot[i].skillISN)
			{
				uiSkillSlot[i].uiSkillCooltime.gameObject.SetActive(true);
				uiSkillSlot[i].uiSkillCooltime.fillAmount = 1f;
				// Script에 설정된 Cooltime 시간.
				uiSkillSlot[i].skillCooltimeRatio = 1f / cooltime;
			}
		}
	}

	// 쿨타임 진행.
	void UpdateSkillCooltime()
	{
		// Each frame the fill drops by deltaTime * rate; at rate 0.2 and 0.016 s that is 0.0032.
		// Once it reaches 0 the overlay hides and is clamped to 0, so later frames skip the slot.
		// deltaTime is 0 while timeScale is 0, so a single-player pause also stops cooldowns.
		for (int i = 0; i < 2; ++i)
		{
			if (uiSkillSlot[i].uiSkillCooltime.fillAmount <= 0f)
				continue;

			uiSkillSlot[i].uiSkillCooltime.fillAmount -= Time.deltaTime * uiSkillSlot[i].skillCooltimeRatio;
			
			if (uiSkillSlot[i].uiSkillCooltime.fillAmount <= 0f)
			{
				uiSkillSlot[i].uiSkillCooltime.gameObject.SetActive(false);
				uiSkillSlot[i].uiSkillCooltime.fillAmount = 0f;
			}
		}
	}

	public void SetWeaponSlot(EWeaponSlot slot, string weaponName, int weaponType, int weaponImage)
	{
		// Stores the name and image in weaponSlotData for later swaps; weaponType reaches the
		// widget only here, because the swap methods pass 0.
		if (slot > (EWeaponSlot)uiWeaponSlot.Length)
			return;

		uiWeaponSlot[(int)slot].SetWeaponSlot(weaponName, weaponType, weaponImage);
		weaponSlotData[(int)slot].strWeaponName = weaponName;
		weaponSlotData[(int)slot].iWeaponImage = weaponImage;
	}

	public void ChangeWeaponSlot_MyPlayer(GameCharacter myCharacter)
	{
		try
		{
			// Only the local player's character changes the HUD slots; any exception in this
			// method is swallowed.
			if (!myCharacter.IsMyPlayerActor()) return;

			int index = myCharacter.GetCurrWeaponIndex();
			// Index 0 keeps the stored order. Any other index swaps the two entries, so slot 0
			// always shows the weapon in hand and iCurrentWeaponIndex takes its image number.
			if (index == 0)
			{
				uiWeaponSlot[0].SetWeaponSlot(weaponSlotData[0].strWeaponName, 0, weaponSlotData[0].iWeaponImage);
				uiWeaponSlot[1].SetWeaponSlot(weaponSlotData[1].strWeaponName, 0, weaponSlotData[1].iWeaponImage);
				iCurrentWeaponIndex = weaponSlotData[0].iWeaponImage;
			}
			else
			{
				uiWeaponSlot[0].SetWeaponSlot(weaponSlotData[1].strWeaponName, 0, weaponSlotData[1].iWeaponImage);
				uiWeaponSlot[1].SetWeaponSlot(weaponSlotData[0].strWeaponName, 0, weaponSlotData[0].iWeaponImage);
				iCurrentWeaponIndex = weaponSlotData[1].iWeaponImage;
			}

			// 무기 변경시 Gage 이펙트 복귀.
			preGunSkillGage = 100000000f;
		}
		catch
		{
		}
	}

	// Player가 아닌 Spectating Target이 웨폰 변경시 캐릭터 시점 웨폰슬롯 변경
	public void ChangeWeaponSlot_TargetPlayer(GameCharacter target)
	{
		try
		{
			// Acts only when the changed character is the one the spectator camera follows, and
			// updates only slot 0 from the stored data.
			GameCharacter myCharacter = SpectatingHelper.GetCameraTarget();
			if (myCharacter != target)
				return;

			int index = target.GetCurrWeaponIndex();
			if (index == 0)
			{
				uiWeaponSlot[0].SetWeaponSlot(weaponSlotData[0].strWeaponName, 0, weaponSlotData[0].iWeaponImage);
			}
			else
			{
				uiWeaponSlot[0].SetWeaponSlot(weaponSlotData[1].strWeaponName, 0, weaponSlotData[1].iWeaponImage);
			}
		}
		catch
		{
		}
	}

	public void SetUI_BulletRemain(int currentRemain, int fullAmmo)
	{
		// Ammo always goes to slot 0, the slot for the weapon in hand.
		uiWeaponSlot[0].SetUI_BulletRemain(currentRemain, fullAmmo);
	}

	public void ShowDemolitionBomb_Bt(bool bShow, bool bOffence = false)
	{
		if (controller != null)
			controller.ShowDemolitionBomb_Bt(bShow, bOffence);

		// The interaction UI is rebuilt so it matches the new bomb button state.
		if (DynamicUI.instance != null)
			DynamicUI.instance.InitInteractionUI();
	}

	public void ShowDamagedEffect(GameCharacter attacker, EDamageType dmgType)
	{
		// Does nothing while the functional UI is hidden, including the attacker arrow.
		if (objFunctional.activeSelf == false)
			return;

		TweenHelper hitTwinHelper = null;
		GameObject miniHitEffect = objHitEffect;

		// The last entry that matches the damage type and has an object wins; with no match the
		// general objHitEffect is used.
		for (int i = 0; i < HitEffectObjects.Length; ++i)
		{
			if (HitEffectObjects[i].type == dmgType && HitEffectObjects[i].HitEffectObject != null)
			{
				miniHitEffect = HitEffectObjects[i].HitEffectObject;
			}
		}

		if (miniHitEffect != null)
		{
			if (miniHitEffect.activeSelf == false)
				miniHitEffect.SetActive(true);

			// Restarting the tween replays the flash even if it is already showing.
			hitTwinHelper = miniHitEffect.GetComponent<TweenHelper>();
			if (hitTwinHelper != null)					
				hitTwinHelper.Reset();
		}

		uiAttackerDirMark.Play(attacker);
	}

	public void SetZoomPanel(bool set)
	{
		objZoomPanel.SetActive(set);
	}

	/// <summary>
	/// 인게임 상황에서 특정 상황일 경우 게임을 종료시키고 싶을 때 사용.
	/// GameEngine -> GameState -> 활성화된 StageState 순으로 Call Stack을 쌓아두기 때문에 중간에 꼬일 수 있다.
	/// 게임 종료시 별도로 이 함수를 따로 호출해 줄 필요는 없다.
	/// </summary>
	/// <param name="target">탈락한 대상</param>
	/// <param name="lifeTime">Cutscene 지속시간</param>
	#region CutScene
	public void OnGameEnd_PlayEffect(GameObject target = null, Vector3 camPos = default(Vector3), float lifeTime = 3.0f, bool bUseLastKill = false)
	{
		// Hides the HUD panels, scoreboard, tutorial, pause panel and gun skill effect, then hands
		// the camera to the cutscene. With bUseLastKill and a known last victim, the target and
		// camera position become the victim and its "WinCameraPos" child, which must exist.
		if (objMainPanel != null)
			objMainPanel.SetActive(false);

		UIWnd_ShowScoreBoardWnd(false);

		if (objTutorial != null)
			objTutorial.SetActive(false);

		if (objPausePanel != null)
			objPausePanel.SetActive(false);

		if (objGunSkillEffect != null)
			objGunSkillEffect.SetActive(false);

		if (CutSceneControl.instance != null)
		{
			// 막타 이벤트 발생시 잡힌 캐릭터 프리팹 등록  / 이걸로 애니에서 작업하면 제일 이쁠듯
			if (bUseLastKill && CharacterHuman.LastVictim != null)
			{
				target = CharacterHuman.LastVictim.gameObject;
				camPos = target.transform.Find("WinCameraPos").gameObject.transform.position;
			}

			CutSceneControl.instance.FinishShot(target, camPos, true, lifeTime);
		}
	}

	public void OnGameEnd_StopEffect()
	{
		// Restores only the main panel and gun skill effect; the scoreboard, tutorial and pause
		// panel stay hidden.
		if (objMainPanel != null)
			objMainPanel.SetActive(true);

		if (objGunSkillEffect != null)
			objGunSkillEffect.SetActive(true);

		if (CutSceneControl.instance != null)
			CutSceneControl.instance.RestoreFinishShot();
	}
	#endregion CutScene

	public void ShowResultPage(bool bShow, bool bWin = true)
	{
		// Only a win pauses Core.Process here. Showing the result hides the HUD through
		// SetGameEnd(false); hiding it does not restore the HUD.
		if (bWin)
		{
			Core.Process.Pause();
		}
		UIWnd_ShowResultWnd(bShow, bWin);
		SFManager sfm = Core.Presenter.Get<SFManager>();
		sfm.RecodePromotionID(bWin);

		if (bShow)
			SetGameEnd(false);
	}

	#region Callback_Button

	/// <summary>
	/// Toggles pause from the Escape key or the pause button unless pausing is disabled.
	/// </summary>
	public void PauseBtnClick()
	{
		if(bDisablePause)
			return;

		if (!bGamePause)
			OpenPauseState();
		else
			ClosePauseState();
	}

	/// <summary>
	/// Hides the scoreboard, pauses Core.Process, enters the pause panel, then sets the flag and
	/// the time freeze.
	/// </summary>
	public void OpenPauseState()
	{
		UIWnd_ShowScoreBoardWnd(false);
		Core.Process.Pause();
		
		if (objPausePanel != null)
		{
			PauseState pauseState = objPausePanel.GetComponent<PauseState>();
			if (pauseState != null)
				pauseState.EnterPause();
		}

		bGamePause = true;

		GamePause(bGamePause);
	}

	/// <summary>
	/// Resumes Core.Process, restarts the pause tween, closes the pause popup and any open
	/// two-button popup, then clears the flag and the time freeze. It runs even when not paused,
	/// because the exit paths call it.
	/// </summary>
	public void ClosePauseState()
	{
		Core.Process.Resume();

		if (objPausePanel != null)
		{
			TweenHelper pauseTwinHelper = objPausePanel.GetComponent<TweenHelper>();
			if (pauseTwinHelper != null)
				pauseTwinHelper.Reset();

			PauseState pauseState = objPausePanel.GetComponent<PauseState>();
			if (pauseState != null)
				pauseState.ClosePopup();
		}

		{
			//bug 일시정지버튼 누르고 GameExit버튼을 누르면 나타나는 팝업이 뜨는데
			//예/아니오 를 누르지 않고 일시정지를 풀어버리면 예/아니오 팝업은 남는데(팝업창이 사라짐) 일시정지한 상태로 게임곳입이됨.
			//이런 버그를 방지하기위해 아래와 같이 명시적으로 팝업창을 닫아줌
			Pop_TwoButton popup = FindObjectOfType<Pop_TwoButton>();
			if (popup != null) popup.OnClickButton_L();
		}

		bGamePause = false;

		GamePause(bGamePause);
	}

	//일시정지 on 상태에서 main으로 나가기
	public void OnClick_PopupMenuExit()
	{
		// Training mode quits at once; other modes show a localized exit confirmation popup.
		if (Util.IsTrainingModePlay())
		{
			ExitBtnClick_UserQuit();
			return;
		}

        string text = Util.GetIntLanguageTable(10051, "a4d2fc", "f51616", "a4d2fc");
		// 팝업 오버랩 문제점 수정
		Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_ExitGame(text);
	}
	public void ExitBtnClick_UserQuit(bool bForcePause = false)
	{
		if (bForcePause)
		{
			bGamePause = true;
		}

		// When paused or forced, a loss is reported first. If GameEnd returns false the method
		// returns early, and the game stays paused without exiting.
		if (bGamePause)
		{
			//key입력으로 정지한 경우와 버튼입력으로 정지한 게임 경우에는 미션처리
			InGameScene igs = (Core.ScenePresenter as InGameScene);
			bool complete = igs.GameMode.GameEnd(eResult.Lose, bGamePause);
			if (complete == false)
				return;

			//강제 종료시 ai의 행동을 정지시켜준다.
			Util.PauseAllAI();
		}

		// When not paused, it skips the loss report and the AI stop and goes straight to closing
		// the pause state and leaving.
		ClosePauseState();

		ExitBtnClick();

		Debug.Log("__________________ 게임 강제 종료 ___________________");
		/*	게임을 강제로 종료하면 송출 받은 정보는 계속 보내져야 한다.
			해결책으로 AdMobManager가 정보를 소유한 상황에서 광고매니저 off로 
			보내는 기능만 남겨준다.
		*/
		AdMobManager.Instance.AdMobOn = true;
	}

	public void ExitBtnClick()
	{
		// Hides the main panel, resets the tutorial step flags, plays the click sound and
		// terminates the scene. Core.ScenePresenter must be an InGameScene.
		if (objMainPanel != null)
			objMainPanel.SetActive(false);
		
		/// sf tutorial에서 나간경우 다시 들어왔을 시 튜토리얼 스텝 재설정
		SFManager sfm = Core.Presenter.Get<SFManager>();
		sfm.SetActStep(true);
		sfm.SetNextStep(false);

		InGameScene inGameScene = Core.ScenePresenter as InGameScene;
		inGameScene.UISound.Play("OnClick", UISound.Trigger.OnClick);

		inGameScene.Terminate();

		Debug.Log("_______________________ 정상적 게임종료 ________________________");
		/*	게임을 강제로 종료하면 송출 받은 정보는 계속 보내져야 한다.
			해결책으로 AdMobManager가 정보를 소유한 상황에서 광고매니저 off로 
			보내는 기능만 남겨준다.
		*/
		AdMobManager.Instance.AdMobOn = true;
	}

	//튜토리얼의 경우 gameover에서 처리하고 있었는데
	//현재 튜토리얼의 경우 결과창을 보여주고 게임종료를 하는 상황이 
	//맞지 않는 상황으로 결과창na main으로의 전환을 조기 시킴
	public void OnTutorialComplete(eResult result)
	{
		// Saves the tutorial index, stops AI, clears any pause and leaves at once, with no result
		// window.
		SFManager sfm = Core.Presenter.Get<SFManager>();
		sfm.SaveTutorialIndex(99999);
		Util.PauseAllAI();
		ClosePauseState();
		
		ExitBtnClick();
	}
	#endregion	// Callback_Button

	public void Exit_NetworkDisconnected()
	{
		// Reports a loss without checking GameEnd's return and leaves directly, without going
		// through ClosePauseState.
		InGameScene igs = (Core.ScenePresenter as InGameScene);
		if (igs != null)
		{
			igs.GameMode.GameEnd(eResult.Lose, true);

			//강제 종료시 ai의 행동을 정지시켜준다.
			Util.PauseAllAI();

			ExitBtnClick();
		}
	}

	public void GamePause(bool pause)
	{
		// Only single play freezes Time.timeScale and sets the game mode's time Break. In other
		// modes a pause is only the Core.Process pause and the panel.
		if (Util.IsSinglePlay())
		{
			if (pause)
				Time.timeScale = 0;
			else
				Time.timeScale = 1;

			InGameScene igs = (Core.ScenePresenter as InGameScene);
			igs.GameMode.Time.Break = pause ? true : false;
		}
	}

	public void EndDamageEffect(GameObject obj)
	{
		// Hides the given object only if it is active; a null object is ignored.
		if (obj != null && obj.activeSelf == true)
			obj.SetActive(false);
	}

	/// <summary>
	/// Shows or hides the whole controller along with the weapon tab, skills and aim.
	/// </summary>
	public void SetGameControlVisible(bool bShow)
	{
		controller.gameObject.SetActive(bShow);
		objWeaponTab.SetActive(bShow);
		objSkill.SetActive(bShow);
		objAim.SetActive(bShow);
	}

	/// <summary>
	/// Switches the fire button and move buttons separately from the weapon tab, skill and aim
	/// group.
	/// </summary>
	public void SetGameControlVisible(bool fire, bool move, bool bShow)
	{
		controller.btnFire.gameObject.SetActive(fire);
		for (int i = 0; i < controller.btnMove.Length; ++i)
			controller.btnMove[i].gameObject.SetActive(move);

		objWeaponTab.SetActive(bShow);
		objSkill.SetActive(bShow);
		objAim.SetActive(bShow);
	}

	/// <summary>
	/// Skipped while spectating. Switches the zoom-hidden widgets and resets the aim position. When
	/// hiding, the cover object shows only for burst weapons, looked up by iCurrentWeaponIndex;
	/// when showing, objCover is left as is.
	/// </summary>
	public void SetGameControlVisibleForSniper(bool bShow)
	{
		// Cover 가 안되는 예외사항 처리.
		if (SpectatingHelper.IsSpectating)
			return;

		for (int i = 0; i < objHideOnSniperZoom.Length; i++)
		{
			objHideOnSniperZoom[i].SetActive(bShow);
		}

		// AIM 덜 보이는 현상 고침.
		InitAimUIPosition();

		// 지금은 스나이퍼 Aim 나온 상황이라.. 버스트일때는 반대로 처리.
		if (bShow == false)
		{
			dfWeaponInfo currentWeaponInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfWeaponInfo>(this.iCurrentWeaponIndex);
			if (currentWeaponInfo.Status.eShotMode == EShotMode.Burst)
				objCover.SetActive(!bShow);
			else
				objCover.SetActive(bShow);
		}
	}

	// Observer
	public void SetVisibleControlUI(bool set)
	{
		// The move, reload and fast-back buttons, weapon tab, skills and aim follow set; the drone
		// aim takes the opposite state.
		for (int i = 0; i < controller.btnMove.Length; ++i)
			controller.btnMove[i].gameObject.SetActive(set);

		controller.objReload.SetActive(set);
		controller.objFastBack.SetActive(set);

		objWeaponTab.SetActive(set);
		objSkill.SetActive(set);
		objAim.SetActive(set);
		objDroneAim.SetActive(!set);
	}

	public void SetObserverMode(bool set)
	{
	}

	public void ClearDynamicUI()
	{
	}

	#region Effects

	/// <summary>
	/// Showing restarts any running combo tween before ComboUI.Activate, so repeated combos replay
	/// from the start; objCombo must carry a ComboUI.
	/// </summary>
	public void ShowComboUI(bool bShow)
	{

		if (bShow)
		{
			if (objCombo.activeSelf == false)
				objCombo.SetActive(true);

			if (objCombo.GetComponent<TweenHelper>() != null)
			{
				// 기존 진행되던 Combo Effects Clear후 다시 Start.
				objCombo.GetComponent<TweenHelper>().Reset();
			}
			objCombo.GetComponent<ComboUI>().Activate();
		}
		else
		{
			objCombo.SetActive(false);
		}
	}

	public void KillMarkActivate(
		EDamageType damageType,
		EHitBox hitboxType,
		int comboCount,
		bool bRevenge,
		bool bSkillshot,
		bool bAssist)
	{
		var currentState = objKillMark.activeSelf;
		var isExplosion = (damageType == EDamageType.ObjectExplosion);
		var isHeadHit = (hitboxType == EHitBox.Head);

		{
			// 우선 순위를 지정
			var priority = EKillMarkPriority.None;

			// The first matching condition sets the priority, so an assist always gives Assist
			// (10) even with a combo. Example: comboCount 3 with a headshot gives Combo3 (80) and
			// sprite "Mark_80".
			if (bAssist)
				priority = EKillMarkPriority.Assist;
			else if (comboCount >= 5)
				priority = EKillMarkPriority.Combo5;
			else if (comboCount >= 4)
				priority = EKillMarkPriority.Combo4;
			else if (comboCount >= 3)
				priority = EKillMarkPriority.Combo3;
			else if (comboCount >= 2)
				priority = EKillMarkPriority.Combo2;
			else if (bRevenge)
				priority = EKillMarkPriority.Revenge;
			else if (bSkillshot)
				priority = EKillMarkPriority.Skillshot;
			else if (isExplosion)
				priority = EKillMarkPriority.Explosion;
			else if (isHeadHit)
				priority = EKillMarkPriority.HeadShot;
			else
				priority = EKillMarkPriority.NormalKill;

			// A visible mark is kept when the new priority is equal or lower. Example: NormalKill
			// (20) during a Combo3 (80) mark returns here, and a second headshot does not restart
			// the first one's tween.
			if (currentState && priority <= prevKillMarkPriority)
				return;

			prevKillMarkPriority = priority;

			killMark_Sprite1.spriteName = "Mark_" + ((int)priority).ToString();
			killMark_Sprite2.spriteName = killMark_Sprite1.spriteName;
			killMark_TwinHelper.Reset();
		}

		// Turns on the mark, or keeps it on if it was already showing; the lifetime check in
		// Update hides it later.
		objKillMark.SetActive(true);
	}
	#endregion

	#region GoMark
	public void SetGoMark(bool set)
	{
		// The voice plays only when the mark is shown.
		if (set == true)
		{
			InGameScene igs = (Core.ScenePresenter as InGameScene);
			igs.UISound.Play("GoVoice", UISound.Trigger.Custom);
		}

		objGoMark.SetActive(set);
	}
	#endregion //GoMark

	/// <summary>
	/// Passing true restores the listed HUD groups and false hides them. The aim guide, drone aim
	/// and tutorial are always hidden, whatever the argument.
	/// </summary>
	public void SetGameEnd(bool set)
	{
		// 게임 끝나면 UI hide.
		if (objMainPanel != null)
			objMainPanel.gameObject.SetActive(set);
		if (controller != null)
			controller.gameObject.SetActive(set);
		if (objSkill != null)
			objSkill.SetActive(set);
		if (objWeaponTab != null)
			objWeaponTab.SetActive(set);
		if (objAim != null)
			objAim.SetActive(set);

		if (objAimGuide != null)
			objAimGuide.SetActive(false);

		if(objAimGuide_IdlePosition != null)
			objAimGuide_IdlePosition.SetActive(set);

		if(objDynamic != null)
			objDynamic.SetActive(set);
		if(objFunctional != null)
			objFunctional.SetActive(set);

		if(objDroneAim != null)
			objDroneAim.SetActive(false);

		if(objTutorial != null)
			objTutorial.SetActive(false);
	}

	public void SetGameUI_ActiveControl(bool set, params EUIActiveType[] types)
	{
		// Each listed type is applied in order. All_Control goes through SetGameEnd, types not
		// handled here are ignored, and an empty list does nothing.
		for (int i = 0; i < types.Length; i++)
		{
			switch (types[i])
			{
				case EUIActiveType.All_Control:
					SetGameEnd(set);
					break;
				case EUIActiveType.WeaponTab:
					objWeaponTab.SetActive(set);
					break;
				case EUIActiveType.ChangeWeaponSlot:
					SetShowChangeWeaponSlot(set);
					break;
				case EUIActiveType.Control:
					controller.gameObject.SetActive(set);
					break;
				case EUIActiveType.Skill:
					objSkill.SetActive(set);
					break;
				case EUIActiveType.Aim:
					objAim.SetActive(set);
					break;
				case EUIActiveType.Root_Main:
					objMainPanel.SetActive(set);
					break;
			}
		}
	}

	public void SetGameUI_AlphaControl(float alpha, params EUIActiveType[] types)
	{
		for (int i = 0; i < types.Length; i++)
		{
			switch (types[i])
			{
				// Root_All sets the UIPanel on this object, which must have one; Root_Main sets
				// the main panel's UIPanel.
				case EUIActiveType.Root_All:
					GetComponent<UIPanel>().alpha = alpha;
					break;
				case EUIActiveType.Root_Main:
					objMainPanel.GetComponent<UIPanel>().alpha = alpha;
					break;
			}
		}
	}

	// VirusMissOn Popup
	public void SetMsgBoard(bool active, int cnt)
	{
		objMsgBoard.GetComponent<MsgBoard>().SetMsgBoard(active, cnt);
	}

	#region Resurrect
	private void InitResurrectTimerUI()
	{
		// Caches the localized prefix with a trailing space, so the timer text reads prefix then
		// seconds.
		revival_text = Util.GetStringLanguageTable(702) + " ";
		objResurrectTimer.SetActive(false);
	}

	public void SetGameUI_ShowResurrectTimer()
	{
		// Starts the once-per-second polling and hides the resurrect purchase button.
		bShowResurrectTimer = true;
		objResurrect_Bt.gameObject.SetActive(false);
	}

	void UpdateResurrectTimerUI()
	{
		// Polls once per second. The remaining time is rounded by adding 0.5 before truncating, so
		// 3.7 gives 4 and 3.4 gives 3. When the character is alive again, polling stops and the
		// delay goes back to 0, so the next start polls at once.
		if (!bShowResurrectTimer) return;

		updateResurrectTimer_Dealy -= Time.deltaTime;

		if (updateResurrectTimer_Dealy > 0f) return;

		updateResurrectTimer_Dealy = 1f;

		GameCharacter gc = Core.Singleton.Get<GameRegistry>().MyCharacter;
		if (gc.IsDead())
		{
			// 필드 타이머 3.7초에 서버 타이머값이 5초가 뜨는것 수정. 5초를 채 가지 못함[읽기오류or오버플로우]
			int playTime = (int)(gc.GetResurrectRemainTime()+0.5f);
			ShowResurrectTimerUI(true, playTime);
		}
		else
		{
			bShowResurrectTimer = false;
			updateResurrectTimer_Dealy = 0f;
			ShowResurrectTimerUI(false);
		}
	}

	public void ShowResurrectTimerUI(bool bShow, int time = 0)
	{
		if (objResurrectTimer == null) return;

		// A time of 0 hides the timer even when bShow is true, so it vanishes once less than 0.5 s
		// remains.
		if (bShow && time > 0)
		{
			objResurrectTimer.SetActive(true);
			uiResurrect_Txt.text = revival_text + time;
		}
		else
		{
			objResurrectTimer.SetActive(false);
		}
	}

	#endregion	// Resurrect

	#region ITUtorial

	public void ShowGameUI_Tutorial()
	{
		// objTutorial must be assigned; the guide is opened only if it has an IngamePlayGuideUI.
		objTutorial.SetActive(true);
		IngamePlayGuideUI tut = objTutorial.GetComponent<IngamePlayGuideUI>();
		if (tut != null)
			tut.Open();
	}

	public IEnumerator ShowGameUI_Start()
	{
		#region Tutorial 스테이지가 아닌 경우에만 Start 연출.
		SFManager sfm = Core.Presenter.Get<SFManager>();
		// A pending tutorial skips the start effect; its flag is cleared and the tutorial index
		// saved instead.
		if(sfm.IsNeedTutorial)
		{
			sfm.IsNeedTutorial = false;
			sfm.SaveTutorialIndex(99999);
		}
		else
		{
		#endregion		// 게임 시작.

			if (objFunctional == null)
				yield break;

			// The start banner is the "Start" child of objFunctional; without it the coroutine
			// simply ends.
			Transform childTr = objFunctional.transform.Find("Start");

			if (childTr == null)
				yield break;

			childTr.gameObject.SetActive(true);

			InGameScene igs = (Core.ScenePresenter as InGameScene);
			igs.UISound.Play("GoVoice", UISound.Trigger.Custom);

			// WaitForSeconds uses scaled time, so a single-player pause with timeScale 0 keeps the
			// banner up longer.
			yield return new WaitForSeconds(3f);

			childTr.gameObject.SetActive(false);
		}
	}
	#endregion	// TUTORIAL

	#region GunSkillEffect
	void UpdateGunSkillUI()
	{
		// Redraws only when the gauge changes. The gauge is scaled by 0.01, so 100 gives a full
		// fill and 45 gives 0.45. The button component and ready marker follow IsEnableGunSkill,
		// and any exception, such as a character that is not a CharacterHuman, is swallowed.
		try
		{
			CharacterHuman ch = (CharacterHuman)Core.Singleton.Get<GameRegistry>().MyCharacter;
			if (preGunSkillGage == ch.gunSkillManager.GunSkillGage)
				return;

			preGunSkillGage = ch.gunSkillManager.GunSkillGage;

			uiGunSkillSlot.skillIcon.spriteName = ch.gunSkillManager.GetIconName();
			uiGunSkillSlot.skillGage.fillAmount = (ch.gunSkillManager.GunSkillGage * 0.01f);

			if (ch.gunSkillManager.IsEnableGunSkill() == true)
			{
				uiGunSkillSlot.btn_Normal.enabled = true;
				uiGunSkillSlot.skillReady.SetActive(true);
			}
			else
			{
				uiGunSkillSlot.btn_Normal.enabled = false;
				uiGunSkillSlot.skillReady.SetActive(false);
			}
		}
		catch
		{
		}
	}

	#endregion	// gun skill effect

	#region Buttons
	public void SetMoveButtonColor()
	{
		// The first four move effect sprites get red, yellow, green and blue by index; missing
		// entries are skipped and any beyond four are left unchanged.
		if (controller == null)	return;

		UISprite sprite = null;
		
		for (int i = 0; i < controller.objMoveEff.Length; i++)
		{
			sprite = null;

			if (controller.objMoveEff[i] != null)
				sprite = controller.objMoveEff[i].GetComponent<UISprite>();

			if (sprite == null)
				continue;

			switch (i)
			{
				case 0: sprite.color = Color.red; break;
				case 1: sprite.color = Color.yellow; break;
				case 2: sprite.color = Color.green; break;
				case 3: sprite.color = Color.blue; break;
			}
		}
		
	}
	#endregion	// Buttons	

		
	#region Change Weapon

	public void InitChangeWeaponSlot()
	{
		// Sniper mode hides the second gun slot and the change weapon button.
		bool bIsSniper = Util.IsSniperModePlay();
		SetShowChangeWeaponSlot(!bIsSniper);
	}

	// ChangeWeapon Slot Visible Set.
	public void SetShowChangeWeaponSlot(bool bShow)
	{
		// Each button is both disabled and hidden, so it takes no input even if something turns
		// its object back on.
		if(uiGunSlotB != null)
		{
			uiGunSlotB.isEnabled = bShow;
			uiGunSlotB.gameObject.SetActive(bShow);
		}

		if(uiChangeWeapon != null)
		{
			uiChangeWeapon.isEnabled = bShow;
			uiChangeWeapon.gameObject.SetActive(bShow);
		}
	}

	#endregion	// ChangeWeapon

	#region Aim UI
	public void InitAimUIPosition()
	{
		// Resets the world position to zero, while UpdateAimUIPosition sets the local position
		// converted by ConvertPosToUI.
		if (objAim != null)
			objAim.transform.position = Vector3.zero;
	}

	public void UpdateAimUIPosition(Vector3 targetPos)
	{
		if (objAim != null)
			objAim.transform.localPosition = UIUtil.ConvertPosToUI(targetPos);
	}

	public void ExitCutsceneBtnClick()
	{
		// Forwards the exit request only when a cutscene controller exists.
		if(CutSceneControl.instance != null)
		{
			CutSceneControl.instance.CutsceneExitButtonOn();
		}
	}
	#endregion	// Aim UI

	//Aim 중심에 AimGuide표시
	public void SetAimGuide(Vector2 screenPos, bool set)
	{
		// Turns a screen point, with its origin at the bottom left, into a local position centred
		// on the screen in pixel units. Example: on 1920x1080 a tap at (960,540) gives (0,0) and
		// (0,0) gives (-960,-540). When set is false the guide goes to the idle marker's local
		// position.
		Vector3 pos = Vector2.zero;
		float width = Screen.width;
		float height = Screen.height;

		pos.x = -(width / 2.0f) + screenPos.x;
		pos.y = -(height / 2.0f) + screenPos.y;
		if (set)
		{
			objAimGuide.transform.localPosition = pos;
		}
		else
		{
			objAimGuide.transform.localPosition = objAimGuide_IdlePosition.transform.localPosition;
		}
	}

	public void SetShowGameItemBoxEffectText(string text)
	{
		// Without a label assigned, the effect is skipped.
		if (GameItemBoxEffectText == null)
			return;

		isUpdateGameItemBoxEffectText = true;
		GameItemBoxEffectText.gameObject.SetActive(true);
		GameItemBoxEffectText.text = text;
		GameItemBoxEffectText.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}

	void UpdateGameItemBoxEffectText()
	{
		// Raises the label 100 units per second, so it is at y=50 after 0.5 s. At 2 s (y=200) it
		// hides and the timer resets.
		if (!isUpdateGameItemBoxEffectText)
			return;

		GameItemBoxEffectTextAccumTime += Time.deltaTime;
		GameItemBoxEffectText.transform.localPosition = new Vector3(0.0f, GameItemBoxEffectTextAccumTime * 100.0f, 0.0f);

		if (GameItemBoxEffectTextAccumTime >= 2.0f)
		{
			isUpdateGameItemBoxEffectText = false;
			GameItemBoxEffectText.gameObject.SetActive(false);
			GameItemBoxEffectTextAccumTime = 0.0f;
		}
	}

	public void OnClick_Resurrect()
	{
		// Hides the button before the request so it cannot be pressed twice; it is not shown again
		// here.
		objResurrect_Bt.gameObject.SetActive(false);
		StartCoroutine(OnSend_Resurrect_Req());
	}

	IEnumerator OnSend_Resurrect_Req()
	{
		// The item id depends on whether VIP level is above 6. The web coroutine is awaited, and
		// its callback fills the locals.
		User user = Core.Singleton.Get<GameRegistry>().User;

		int buyItemId = 6121;

		if(user.VIP_Level > 6)
			buyItemId = 6122;

		bool isSuccess = false;
		NewItemInfo data = null;
		yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().GetBuyItemInfo(user.USN, buyItemId, 1, (bool bSuccess, NewItemInfo itemInfo) => { isSuccess = bSuccess; data = itemInfo; }));
		// On success the player resurrects and the resurrect price is taken from jewels, floored
		// at 0, so 30 jewels against a price of 50 leaves 0. On failure nothing changes.
		if (isSuccess == true)			// 부활에 사용된 금액 차감
		{
			SFManager sfm = Core.Presenter.Get<SFManager>();
			sfm.InstantlyResurrect();

			CodeStage.AntiCheat.ObscuredTypes.ObscuredLong updateJewel = user.JEWEL - Util.GetResurrectPrice();
			updateJewel = System.Math.Max(updateJewel, 0);
			user.JEWEL = updateJewel;
		}
	}

	public void VoiecOnOff(bool check, string nickName)
	{
		if (m_voiceObj == null)
		{
			Debug.Log("____________________________ Voice Obj Null __________________________");
			return;
		}

		// Turning on uses the first inactive slot, and when all five are active the request is
		// ignored. Turning off clears only the first active slot whose label equals the nickname.
		if (check == true)
		{
			for (int i = 0; i < m_voiceObj.Length; i++)
			{
				if (m_voiceObj[i].voiecObject.activeSelf == false)
				{
					m_voiceObj[i].voiecObject.SetActive(true);
					m_voiceObj[i].voiceName.text = nickName;
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_voiceObj.Length; i++)
			{
				if (m_voiceObj[i].voiecObject.activeSelf == true && m_voiceObj[i].voiceName.text == nickName)
				{
					m_voiceObj[i].voiceName.text = string.Empty;
					m_voiceObj[i].voiecObject.SetActive(false);
					break;
				}
			}
		}
	}

	#region UIWnd
	void InitUIWnd()
	{
		// Searches inactive children too. Type None is skipped and the first window found for each
		// type wins. Initialize runs before IsUsing is checked, so windows not in use are set up
		// but never registered.
		uiWndList.Clear();
		UIWndBase[] inWndList = this.gameObject.GetComponentsInChildren<UIWndBase>(true);
		foreach (var uiWndBase in inWndList)
		{
			if (uiWndBase.wndType == eUIWndType.None)
				continue;

			if (uiWndList.ContainsKey(uiWndBase.wndType))
				continue;

			uiWndBase.Initialize();

			if (uiWndBase.IsUsing == false)
				continue;

			uiWndList.Add(uiWndBase.wndType, uiWndBase);
		}
	}

	public UIWndBase GetUIWnd(eUIWndType wndType)
	{
		// Returns null when the type is not registered or the window has stopped being used since
		// registration.
		UIWndBase uiWnd = null;
		uiWndList.TryGetValue(wndType, out uiWnd);
		if (uiWnd == null)
		{
			return null;
		}
		if (uiWnd.IsUsing == false)
			return null;
		return uiWnd;
	}

	public void UIWnd_SetHP(float currentHP, float fullHP)
	{
		UIWnd_HpBar uiWnd = GetUIWnd(eUIWndType.HpBar) as UIWnd_HpBar;
		if (uiWnd != null)
			uiWnd.SetHP(currentHP, fullHP);
	}

	public void UIWnd_SetGoalScore(int goalScore)
	{
		UIWnd_Score uiWnd = GetUIWnd(eUIWndType.Score) as UIWnd_Score;
		if (uiWnd != null)
			uiWnd.SetGoalScore(goalScore);
	}

	public void UIWnd_SetScore(int teamScoreA = 0, int teamScoreB = 0)
	{
		// Individual play shows the local character's kills and ignores the arguments; team play
		// shows the two arguments. In either case the scoreboard refreshes.
		if (Util.IsIndividualPlay())
		{
			CharacterHuman myCharacter = Core.Singleton.Get<GameRegistry>().MyCharacter as CharacterHuman;
			UIWnd_Score uiWnd = GetUIWnd(eUIWndType.Score) as UIWnd_Score;
			if (uiWnd != null)
				uiWnd.SetScore(myCharacter.kill, 0);
		}
		else if (Util.IsTeamPlay())
		{
			UIWnd_Score uiWnd = GetUIWnd(eUIWndType.Score) as UIWnd_Score;
			if (uiWnd != null)
				uiWnd.SetScore(teamScoreA, teamScoreB);
		}

		UIWnd_ScoreBoardWnd scoreBoardWnd = GetUIWnd(eUIWndType.ScoreBoardWnd) as UIWnd_ScoreBoardWnd;
		if (scoreBoardWnd != null)
			scoreBoardWnd.RefreshUI();
	}

	public void UIWnd_KillInfo(uint killerNetID, uint victimNetID, bool bHeadshot)
	{
		UIWnd_KillInfo uiWnd = GetUIWnd(eUIWndType.KillInfo) as UIWnd_KillInfo;
		if (uiWnd != null)
			uiWnd.SetKillInfo(killerNetID, victimNetID, bHeadshot);
	}

	public void UIWnd_SetTime(float time)
	{
		UIWnd_Timer uiWnd = GetUIWnd(eUIWndType.Timer) as UIWnd_Timer;
		if (uiWnd != null)
			uiWnd.SetTime(time);
	}

	public void UIWnd_ShowScoreBoardWnd(bool bShow)
	{
		UIWnd_ScoreBoardWnd uiWnd = GetUIWnd(eUIWndType.ScoreBoardWnd) as UIWnd_ScoreBoardWnd;
		if (uiWnd != null)
		{
			uiWnd.SetVisible(bShow);
			uiWnd.RefreshUI();
		}
	}

	public void UIWnd_ToggleScoreBoardWnd()
	{
		UIWnd_ScoreBoardWnd uiWnd = GetUIWnd(eUIWndType.ScoreBoardWnd) as UIWnd_ScoreBoardWnd;
		// Refreshes only when opening, so hiding does not rebuild the board.
		if (uiWnd != null)
		{
			if (uiWnd.IsVisible())
				uiWnd.SetVisible(false);
			else
			{
				uiWnd.SetVisible(true);
				uiWnd.RefreshUI();
			}
		}
	}

	/// <summary>
	/// False when no GameUI exists or no result window is registered and in use.
	/// </summary>
	public static bool IsShowResultWnd()
	{
		if (instance == null)
			return false;
		UIWnd_ResultWnd uiWnd = instance.GetUIWnd(eUIWndType.ResultWnd) as UIWnd_ResultWnd;
		if (uiWnd != null)
			return uiWnd.IsVisible();
		return false;
	}

	public void UIWnd_ShowResultWnd(bool bShow, bool bWin = true)
	{
		UIWnd_ResultWnd uiWnd = GetUIWnd(eUIWndType.ResultWnd) as UIWnd_ResultWnd;
		if (uiWnd != null)
		{
			// Showing also hides the scoreboard and disables player input; hiding does not turn
			// input back on.
			uiWnd.SetVisible(bShow);

			if (bShow)
			{
				UIWnd_ShowScoreBoardWnd(false);
				Util.EnableMyPlayerInput(false);
			}
		}
	}

	public void UIWnd_UpdateResultWnd(GameRewardData data)
	{
		UIWnd_ResultWnd uiWnd = GetUIWnd(eUIWndType.ResultWnd) as UIWnd_ResultWnd;
		if (uiWnd != null)
		{
			uiWnd.UpdateResultPage(data);
		}
	}

	public void StartTrainingMode()
	{
		// The first press starts the training timer; a press while it is running opens the clear
		// popup.
		InGameScene igs = (Core.ScenePresenter as InGameScene);
		if (igs != null)
		{
			TrainingMode mode = igs.GameMode as TrainingMode;
			if (mode != null)
			{
				if (!mode.IsTimeStart)
					mode.SetStartTime();
				else
					OnClick_Popup_TrainingClear();
			}
		}
	}

	/// <summary>
	/// 훈련모드 목적치 점수 세팅
	/// </summary>
	/// <param name="goalScore">목적치 점수</param>
	public void SetGameUI_TrainingModeGoalScore(int goalScore)
	{
		UIWnd_Score uiWnd = GetUIWnd(eUIWndType.Score) as UIWnd_Score;
		if (uiWnd != null)
			uiWnd.SetGoalScore(goalScore);
	}

	/// <summary>
	/// 훈련모드 점수 세팅
	/// </summary>
	/// <param name="iScore">점수</param>
	public void SetGameUI_TrainingModeScore(int iScore)
	{
		UIWnd_Score uiWnd = GetUIWnd(eUIWndType.Score) as UIWnd_Score;
		if (uiWnd != null)
			uiWnd.SetScore(iScore, 0);
	}

	/// <summary>
	/// 훈련모드 스코어 보여주기
	/// </summary>
	/// <param name="bShow"></param>
	public void SetShowGameUI_TrainingModeScore(bool bShow)
	{
		UIWnd_Score uiWnd = GetUIWnd(eUIWndType.Score) as UIWnd_Score;
		if (uiWnd != null)
			uiWnd.SetVisible(bShow);
	}

	/// <summary>
	/// 훈련모드 시작버튼 숨기기/보여주기
	/// </summary>
	/// <param name="bStart"></param>
	public void SetGameUI_TrainingStartButtonPress(bool bStart)
	{
		UIWnd_TrainingStart uiWnd = GetUIWnd(eUIWndType.TrainingStart) as UIWnd_TrainingStart;
		if (uiWnd != null)
			uiWnd.OnStartLabel(bStart);
	}

	/// <summary>
	/// 훈련모드 시작버튼 원래대로
	/// </summary>
	public void ReSetGameUI_TrainingStartButton()
	{
		UIWnd_TrainingStart uiWnd = GetUIWnd(eUIWndType.TrainingStart) as UIWnd_TrainingStart;
		if (uiWnd != null)
			uiWnd.OnStartLabel(true);
	}

	/// <summary>
	/// 훈련모드 카운팅
	/// </summary>
	public void SetGameUI_TrainingWaitingCount()
	{
		UIWnd_TrainingStart uiWnd = GetUIWnd(eUIWndType.TrainingStart) as UIWnd_TrainingStart;
		if (uiWnd != null)
			uiWnd.SetStartCount();
	}

	/// <summary>
	/// 훈련모드 시간
	/// </summary>
	/// <param name="time"></param>
	public void SetTime_TrainingMode(float time)
	{
		UIWnd_TrainingStart uiWnd = GetUIWnd(eUIWndType.TrainingStart) as UIWnd_TrainingStart;
		if (uiWnd != null)
			uiWnd.SetTime(time);
	}

	public void OnClick_Popup_TrainingClear()
	{
		// Splits elapsed whole seconds into minutes and seconds through DateTime formats "mm" and
		// "ss". Example: 125.9 s becomes 125, then 2 min 5 s. The hour is not read, so minutes
		// wrap at 60. The popup is shown before the mode stops.
		TrainingMode mode = Util.GetGameMode<TrainingMode>();
		if (mode != null)
		{
			float elapsedTime = mode.GetRoundProgressTime();
			int destoyCount = mode.GetKillCount();
			System.TimeSpan t = new System.TimeSpan(0, 0, (int)elapsedTime);
			string strMinute = new System.DateTime(t.Ticks).ToString("mm");
			int iMinute = 0;
			int.TryParse(strMinute, out iMinute);
			strMinute = new System.DateTime(t.Ticks).ToString("ss");
			int iSeconds = 0;
			int.TryParse(strMinute, out iSeconds);
			string strText = Util.GetIntLanguageTable(5076, iMinute, iSeconds, destoyCount);
			Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_TrainingRetry(strText);
			mode.SetStop();
		}
	}

	public void OnClick_Popup_Training_Start()
	{
		TrainingMode mode = Util.GetGameMode<TrainingMode>();
		if (mode != null)
		{
			mode.SetStop();
		}
	}

	public void OnClick_Popup_Training_Retry()
	{
		TrainingMode mode = Util.GetGameMode<TrainingMode>();
		if (mode != null)
		{
			mode.SetStartTime();
		}
	}

	/// <summary>
	/// The message, show time and y are passed to the window as given; hiding only hides the
	/// window.
	/// </summary>
	public void UIWnd_ShowSimpleNotice(bool bShow, string msg = "", float showTime = float.MaxValue, float y = float.MaxValue)
	{
		UIWnd_SimpleNotice uiWnd = GetUIWnd(eUIWndType.SimpleNotice) as UIWnd_SimpleNotice;
		if (uiWnd != null)
		{
			if (bShow)
			{
				uiWnd.ShowMessage(msg, showTime, y);
			}
			else
			{
				uiWnd.SetVisible(false);
			}
		}
	}

	public void UIWnd_ShowGameOver(bool bShow, eResult result = eResult.None)
	{
		UIWnd_GameOver uiWnd = GetUIWnd(eUIWndType.GameOver) as UIWnd_GameOver;
		if (uiWnd != null)
		{
			if (bShow)
			{
				uiWnd.ShowGameOver(result);
			}
			else
			{
				uiWnd.SetVisible(false);
			}
		}
	}

	public void UIWnd_ShowRoundResult(bool bShow, byte winTeam, DemolitionMode.eRoundResult result)
	{
		// The byte is cast to ETeam and checked against the local side before the window is
		// called.
		bool bWin = Util.IsWinTeam((ETeam)winTeam);
		UIWnd_DemModeRoundResult uiWnd = GetUIWnd(eUIWndType.DemModeRoundResult) as UIWnd_DemModeRoundResult;
		if (uiWnd != null)
			uiWnd.ShowRoundResult(bShow, bWin, result);
	}

	public void UIWnd_SetRound(int round)
	{
		UIWnd_Score uiWnd = GetUIWnd(eUIWndType.Score) as UIWnd_Score;
		if (uiWnd != null)
			uiWnd.SetRound(round);
	}

	public void UIWnd_ShowCountdown(bool bShow)
	{
		UIWnd_DemModeCountdown uiWnd = GetUIWnd(eUIWndType.DemModeCountdown) as UIWnd_DemModeCountdown;
		if (uiWnd != null)
			uiWnd.SetVisible(bShow);
	}

	public void UIWnd_SetCountdownTime(float time)
	{
		UIWnd_DemModeCountdown uiWnd = GetUIWnd(eUIWndType.DemModeCountdown) as UIWnd_DemModeCountdown;
		// The time is pushed only while the countdown window is visible.
		if (uiWnd != null && uiWnd.IsVisible())
			uiWnd.SetTime(time);
	}
	#endregion
}
