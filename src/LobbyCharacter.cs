/*
 * Shows one character in the lobby. It picks the lobby player for that character, attaches the
 * player's weapon under a named child bone, and every frame eases the character's x position
 * toward a goal that other code sets. Start chooses the player: the friend's selected character
 * when the lobby UI is on the friend page, otherwise the player for this slot. Weapon loading runs
 * as a coroutine, which may wait for an asset bundle first. The resulting LobbyWeapon plays fire
 * effects and can supply hand IK targets, which OnAnimatorIK applies. When
 * Update_Rotation_LobbyCharacter is called each frame, a touch drag that began on a character
 * collider spins the model. Otherwise the model eases back to a fixed 160 degree yaw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.User;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;

public class LobbyCharacter : MonoBehaviour
{
	public float fInterval = 10f;

	public Animator anim;

	float fReduceTime;
	float fGoalXpos;
	private Transform weaponRoot = null;
	private GameObject objWeapon = null;

	private LobbyWeapon lobbyWeapon = null;
	public UserSlotType userSlotType { get; set; }
	/// <summary>
	/// Mercenary1 always gets this weapon, whatever item code AttachWeapon is given.
	/// </summary>
	public string mercenaryBasicWeaponItemCode = "AR00501";

	// For HandIK
	private bool bUsingHandIK = false;
	IKProfile[] profileIK = null;
	float fIKWeight = 0f;

	void Awake()
	{
		// Start reads userSlotType, so a slot assigned after instantiation but before Start
		// replaces this default.
		userSlotType = UserSlotType.Master;

		// GetComponentsInChildren includes this object itself. The first transform named
		// weapon_R_root becomes the weapon parent, and weaponRoot stays null if none is found.
		Transform[] trs = GetComponentsInChildren<Transform>();
		for (int i = 0; i < trs.Length; i++)
		{
			if (trs[i].name == "weapon_R_root")
			{
				weaponRoot = trs[i];
				break;
			}
		}

		fReduceTime = fInterval;
		// The goal starts at the current x, so the character does not move until ChangeGoalXpos
		// gives it a new one.
		fGoalXpos = transform.position.x;
	}

	void Start()
	{
		LobbyPlayer player = null;
		if (LobbyUI.instance != null && LobbyUI.instance.isFriendPage)
		{
			Assets.Scripts.User.User friend_user = Core.Singleton.Get<GameRegistry>().FriendUser;
			player = Core.Singleton.Get<GameRegistry>().GetFriendLobbyPlayer(friend_user.lSelectedCharacterISN);
		}
		else
		{
			player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(userSlotType);
		}

		anim = GetComponent<Animator>();
		// player must be non-null here. Its a_itemcode may be empty, which leaves the character
		// without a weapon.
		AttachWeapon(player.EquipData.a_itemcode);

		// mainCam is static, so the first instance that finds "Main Camera" sets it for every
		// lobby character.
		if (mainCam == null)
		{
			var tmpCam = GameObject.Find("Main Camera");
			if (tmpCam != null)
			{
				mainCam = tmpCam.GetComponent<Camera>();
			}
		}
	}

	void Update()
	{
		fReduceTime -= Time.deltaTime;
		if (fReduceTime < 0)
		{
			fReduceTime = fInterval;
		}

		//Lerp CharacterPosition
		if (transform.position.x != fGoalXpos)
		{
			Vector3 vPos = transform.position;

			float fDist = (fGoalXpos - vPos.x);
			// The speed is proportional to the remaining gap, which gives an eased approach. With
			// a gap of 1 and deltaTime 0.02, the speed is 2 and the character moves 0.04 this
			// frame.
			float fSpeed = fDist / 0.5f;

			vPos.x += Time.deltaTime * fSpeed;
			// The step snaps to the goal once it is within 0.01, so the approach ends instead of
			// shrinking forever.
			if (Mathf.Abs(vPos.x - fGoalXpos) < 0.01f)
				vPos.x = fGoalXpos;
			if (Mathf.Abs(fSpeed) < 0.01f)
				vPos.x = fGoalXpos;
			transform.position = vPos;
		}
	}

	public void ChangeGoalXpos(float x)
	{
		fGoalXpos = x;
	}

	public void AttachWeapon(string itemcode)
	{
		// A Mercenary1 character keeps its first weapon and ignores later calls.
		if (userSlotType == UserSlotType.Mercenary1)
		{
			if (objWeapon != null)
			{
				// it is already attached
				return;
			}
			else
			{
				// default weapon
				int weaponIndex = SFManager.GetFactoryIndexFromItemCode(mercenaryBasicWeaponItemCode);
				StartCoroutine(AttachWeaponCR(weaponIndex));
				return;
			}
		}

		// delete weapon
		if (objWeapon != null)
		{
			// The old weapon is removed before the empty check, so an empty item code leaves the
			// character unarmed.
			Destroy(objWeapon);
		}

		if (itemcode == string.Empty)
		{
			return;
		}

		// new weapon
		int viIdx = SFManager.GetFactoryIndexFromItemCode(itemcode);

		{
            StartCoroutine(AttachWeaponCR(viIdx));
		}

	}

	/// <summary>
	/// CreateLobbyWeapon fills objWeapon through ref under weaponRoot, so lobbyWeapon can only be
	/// read after it returns.
	/// </summary>
	IEnumerator AttachWeaponCR(int weaponIndex)
	{
		var weaponInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfWeaponInfo>(weaponIndex);
		var manager = Core.Presenter.Get<ResourceManager>() as Assets.Scripts.Cores.Resources.ResourceManager;
		if(manager.UseAssetBundle)
			yield return StartCoroutine(manager.LoadAssetBundle(weaponInfo.objDirName));
		weaponInfo.OnLoad();
		weaponInfo.CreateLobbyWeapon(Vector3.zero, Quaternion.identity, weaponRoot, ref objWeapon);
		lobbyWeapon = objWeapon.GetComponent<LobbyWeapon>();
	}

	public void ChangeScaleForLobby()
	{
		Vector3 vScale = new Vector3(2f,2f,2f);
		// This sets an absolute scale of 2, so repeated calls do not compound.
		transform.localScale = vScale;
	}

	public void ShootEvent()
	{
		if (lobbyWeapon != null)
		{
			lobbyWeapon.PostFire();
		}
	}

	void SetIKLobbyWeapon()
	{
		if (lobbyWeapon == null)
			return;

		// Hand IK is used only when the weapon has a non-empty weaponIK list, but the weight is
		// set to full in both cases.
		if (lobbyWeapon.weaponIK != null && lobbyWeapon.weaponIK.Length>0)
		{
			bUsingHandIK = true;
			profileIK = lobbyWeapon.weaponIK;
		}
		else
		{
			bUsingHandIK = false;
			profileIK = null;
		}

		SetIKEnable(true);
	}

	public void SetIKEnable(bool bEnable)
	{
		fIKWeight = bEnable ? 1f:0f;
	}

	void OnAnimatorIK(int layerIndex)
	{
		if (bUsingHandIK == false)
			return;

		// Entries without a target transform are skipped. Each other goal gets the same weight for
		// both position and rotation.
		for (int i = 0; i < profileIK.Length; i++)
		{
			if (profileIK[i].trIKTarget == null)
				continue;

			anim.SetIKPosition(profileIK[i].eIKGoal, profileIK[i].trIKTarget.position);
			anim.SetIKPositionWeight(profileIK[i].eIKGoal, fIKWeight);
			anim.SetIKRotation(profileIK[i].eIKGoal, profileIK[i].trIKTarget.rotation);
			anim.SetIKRotationWeight(profileIK[i].eIKGoal, fIKWeight);
		}
	}

	bool mouseClicked = false;
	float preMousePosX;
	private static Camera mainCam = null;
	private bool charPicked = false;

	private bool IsLobbyCharPick()
	{
		// Without a camera, every touch counts as picking the character.
		if (mainCam == null)
			return true;

		Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			GameObject hitObj = hit.collider.gameObject;

			if (hitObj.layer == LayerMask.NameToLayer("Character") || hitObj.layer == LayerMask.NameToLayer("CharacterHitBox"))
				return true;
		}

		return false;
	}

	public void Init_Rotation_LobbyCharacter(bool bRotateImmediate = false)
	{
		mouseClicked = false;

		if (bRotateImmediate)
		{
			// Resetting to identity before rotating gives an exact yaw of 160 degrees, whatever
			// the current rotation is.
			transform.rotation = Quaternion.identity;
			transform.Rotate(Vector3.up, 160f);
		}
		else
		{
			Quaternion start = transform.rotation;
			Quaternion end = Quaternion.AngleAxis(160f, Vector3.up);
			float slerpSpeed = 8f;
			// Each call covers deltaTime × 8 of the remaining turn. At 60 frames per second that
			// is about 0.133, so repeated calls ease the model toward 160 degrees.
			transform.rotation = Quaternion.Lerp(start, end, Time.deltaTime * slerpSpeed);
		}
	}

	public void Update_Rotation_LobbyCharacter()
	{
		float deltaPosX = 0.0f;

		if (Input.touchCount > 0)
		{
			Touch _touch = Input.GetTouch(0);

			if (_touch.phase == TouchPhase.Began)
				charPicked = IsLobbyCharPick();

			// The Began phase is excluded, so the frame the touch starts only records the pick and
			// does not rotate.
			mouseClicked = _touch.phase == TouchPhase.Moved || _touch.phase == TouchPhase.Stationary;

			if (mouseClicked)
			{
				// 캐릭터 터치를 통한 회전
				float rotSpeed = 4f;

				// A 10 pixel horizontal drag gives 40, which the model then turns by as -40
				// degrees about the up axis.
				deltaPosX = _touch.deltaPosition.x * rotSpeed;
			}
		}
		else
		{
			charPicked = false;
			mouseClicked = false;
		}

		if (charPicked)
		{
			transform.Rotate(Vector3.up, -deltaPosX);
		}
		else
		{
			// When nothing is picked, the model eases back toward its resting yaw on every call.
			Init_Rotation_LobbyCharacter();
		}
	}
}
