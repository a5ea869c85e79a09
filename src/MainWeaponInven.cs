/*
 * Drives a lobby page that shows the equipped weapon of the current slot owner, a 3D model of it,
 * and a list of the player's other weapons. Entering or updating the page picks one category panel
 * by gateway: 0 rebuilds the inventory buckets, which are then sorted for the selected tab and fed
 * to a pooled scroll view through the create and draw callbacks. Gateway 1 hands work to the
 * level-up tab instead. The 3D model is built by a coroutine, and every frame it is turned by
 * mouse or touch drag or else turned slowly on its own.
 */
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using UnityEngine;

public class MainWeaponInven : LobbyPage
{
	/// <summary>
	/// Sort keys that can go into WeaponSortType; _SortAllToISN applies them in list order and
	/// falls through to the next key only on a tie.
	/// </summary>
	private enum EUISortType
	{
		WeaponLevel,
		FactoryIndex,
		Count
	}

	/// <summary>
	/// Slot letter labels indexed by the integer value of EUIWeaponSlot in SetWeaponInfo.
	/// </summary>
	private string[] objSlotStr = new string[2]
	{
		"A",
		"B"
	};

	public UILabel objSlotType;

	public UISprite uiClass;

	public UILabel uiClassName;

	public UILabel uiName;

	public UILabel uiLevel;

	public UISprite uiImage;

	private EUIWeaponSlot eCurrentWeaponSlot;

	public GameObject[] objWeaponCategory;

	public UIToggle[] uiWeaponInventoryToggle;

	public GameObject[] objWeaponInventoryGrid;

	public UIToggle[] uiWeaponUpgradeToggle;

	public WeaponLevelUpTab WeaponLevelUp;

	private long weaponIsn;

	public stOrderInfo[] orderInfo;

	public HM_ScrollGrid objWeaponInvenGrid;

	private LobbyGrid objWeaponInvenLobbyGrid;

	public HM_ScrollView objWeaponInvenScrollView;

	/// <summary>
	/// Which bucket of listWeaponIdx is showing; set from the index of the active inventory toggle.
	/// </summary>
	private int iWeaponInven;

	/// <summary>
	/// 0 means the inventory category is open and 1 the upgrade category; UpdatePage and SortItems
	/// branch on it.
	/// </summary>
	private int iGateWay;

	public GameObject objLevelTab_New;

	private GameObject obj_3D_Weapon;

	public GameObject objWeaponPosition;

	private float f3DWeaponRotateAccumTime;

	private bool mouseClicked;

	private float preMousePosX;

	/// <summary>
	/// The first ToggleWeaponLevel call only sets this and returns without flipping the order;
	/// nothing shown resets it, so only that one call is swallowed.
	/// </summary>
	private bool isInitWeaponLevelButton;

	/// <summary>
	/// A negative value means no saved scroll position; StayWeaponView stores one, and
	/// SortWeaponIsIdx restores it once and then resets it to -1.
	/// </summary>
	private float stayWeaponY = -1f;

	public UILabel uiInvenLevelupStr;

	/// <summary>
	/// Bucket 0 holds every listed weapon and buckets 1 to 4 hold one weapon type each; entries are
	/// indices into User.WeaponInvenData, not ISNs.
	/// </summary>
	private System.Collections.Generic.List<System.Collections.Generic.List<int>> listWeaponIdx = new System.Collections.Generic.List<System.Collections.Generic.List<int>>(5);

	private Camera LobbyCam;

	private System.Collections.Generic.List<EUISortType> WeaponSortType = new System.Collections.Generic.List<EUISortType>();

	/// <summary>
	/// Multiplier for the exp comparison: -1 sorts higher exp first and 1 sorts lower exp first.
	/// For example, exp 100 against 50 gives CompareTo 1, which times -1 yields -1, so the 100-exp
	/// weapon comes first.
	/// </summary>
	private int WeaponLevelOrderType = -1;

	public static MainWeaponInven instance = null;

	private UserSlotType GetWeaponSlotMaster()
	{
		return LobbyUI.instance.GetWeaponSlotMaster();
	}

	/// <summary>
	/// Registers the scroll view callbacks before any EnterPage can call Init on it. Only the first
	/// instance is stored in the static field.
	/// </summary>
	private void Awake()
	{
		objWeaponInvenLobbyGrid = objWeaponInvenGrid.GetComponent<LobbyGrid>();
		objWeaponInvenScrollView.RegisterValues(objWeaponInvenGrid, CreateWeaponInvenItems, DrawWeaponInvenItems);
		if (instance == null)
		{
			instance = this;
		}
		pageOpen = true;
	}

	/// <summary>
	/// The order of steps matters here: InitPage resets the sort keys, and the first toggle is
	/// selected before SetWeaponInventory, because ToggleWeaponInven reads the toggle states to
	/// pick which bucket to sort and show.
	/// </summary>
	public override void EnterPage()
	{
		base.EnterPage();
		SetWeaponCategory(0);
		InitPage();
		iGateWay = 0;
		WeaponLevelOrderType = -1;
		Util.InitRadioBtnControl(uiWeaponInventoryToggle, 0, false);
		SetWeaponInventory();
		UpdateNewMark();
	}

	/// <summary>
	/// Unlike the other overload, this one does not rebuild the inventory list and does not reset
	/// WeaponLevelOrderType; only gateway 1 sets up the upgrade tab.
	/// </summary>
	public override void EnterPage(int gateWay)
	{
		base.EnterPage();
		SetWeaponCategory(gateWay);
		InitPage();
		if (gateWay == 1)
		{
			SetWeaponUpgradeTab();
			Util.InitRadioBtnControl(uiWeaponUpgradeToggle, 0, false);
		}
		iGateWay = gateWay;
		UpdateNewMark();
	}

	public override void ClosePage()
	{
		// Destroying the model also restores the lobby character and switches the weapon light
		// off, so those are not left in weapon-view state.
		if ((bool)obj_3D_Weapon)
		{
			UnityEngine.Object.Destroy(obj_3D_Weapon);
			Set3DWeaponOthers(active: false);
		}
		base.ClosePage();
	}

	public override void UpdatePage()
	{
		switch (iGateWay)
		{
		case 0:
			SetWeaponCategory(0);
			InitPage();
			SetWeaponInventory();
			break;
		case 1:
			InitPage();
			UpdateWeaponUpgradeTab();
			break;
		}
		UpdateNewMark();
	}

	private void InitPage()
	{
		defaultWeaponSort();
		WeaponLevelUp.FxReset();
		SetWeaponInfo();
		mouseClicked = false;
		SetUIString();
	}

	private void SetUIString()
	{
	}

	/// <summary>
	/// A slot owner other than Master always shows slot A; only Master follows the slot chosen in
	/// LobbyUI. The stored ISN is later handed to the detail popup.
	/// </summary>
	private void SetWeaponInfo()
	{
		eCurrentWeaponSlot = LobbyUI.instance.EWeaponSlot;
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		EUIWeaponSlot eUIWeaponSlot = EUIWeaponSlot.SlotA;
		if (GetWeaponSlotMaster() == UserSlotType.Master)
		{
			eUIWeaponSlot = eCurrentWeaponSlot;
		}
		objSlotType.text = objSlotStr[(int)eUIWeaponSlot];
		long equippedWeaponISN = lobbyPlayer.GetEquippedWeaponISN(eUIWeaponSlot);
		WeaponSpec weaponSpec = Core.Presenter.Get<SFManager>().GetWeaponSpec(equippedWeaponISN, 0);
		uiClass.spriteName = UIUtil.GetWeaponTypeIconName(weaponSpec.itemcode);
		uiClassName.text = UIUtil.GetWeaponTypeToString(weaponSpec.itemcode);
		uiName.text = weaponSpec.weaponName;
		int factoryIndexFromItemCode = SFManager.GetFactoryIndexFromItemCode(weaponSpec.itemcode);
		StartCoroutine(CreateLobbyWeapon(factoryIndexFromItemCode));
		weaponIsn = weaponSpec.isn;
	}

	private void SetWeaponCategory(int gate)
	{
		for (int i = 0; i < objWeaponCategory.Length; i++)
		{
			objWeaponCategory[i].SetActive(value: false);
		}
		objWeaponCategory[gate].SetActive(value: true);
	}

	/// <summary>
	/// Weapons are skipped when they are expired timed items, equipped by any user, out on
	/// dispatch, or (for a non-Master owner) not allowed by that character's weapon rule. Each
	/// remaining weapon is added to bucket 0 and to its type bucket.
	/// </summary>
	private void SetWeaponInventory()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		listWeaponIdx.Clear();
		for (int i = 0; i < 5; i++)
		{
			listWeaponIdx.Add(new System.Collections.Generic.List<int>());
		}
		for (int j = 0; j < user.WeaponInvenData.Count; j++)
		{
			bool flag = Util.IsExpiryItem(user.WeaponInvenData[j].itemcode);
			if (flag && user.nowTime >= user.WeaponInvenData[j].enddate)
			{
				continue;
			}
			if (IsEquip(user.WeaponInvenData[j].isn))
			{
				continue;
			}
			if (UIUtil.GetDispatchSlotForWeapon(user.WeaponInvenData[j].isn) > 0)
			{
				continue;
			}
			if (GetWeaponSlotMaster() != UserSlotType.Master && !IsCanEquip(user.WeaponInvenData[j].itemcode))
			{
				continue;
			}
			EWeaponType eWeaponType = SFManager.ParseWeaponType(SFManager.GetItemtypeFromItemCode(user.WeaponInvenData[j].itemcode));
			// A type with enum value n goes into bucket n+1, so n must be below 4 for the five
			// buckets created above.
			int item = (int)(eWeaponType + 1);
			listWeaponIdx[0].Add(j);
			listWeaponIdx[item].Add(j);
		}
		ToggleWeaponInven();
	}

	private void SortItems()
	{
		if (iGateWay == 0)
		{
			SortWeaponIsIdx();
		}
	}

	private void SortWeaponIsIdx()
	{
		// When the page is on the inventory gateway with an empty inventory, the scroll view is
		// not re-initialised.
		if (iGateWay != 0 || Core.Singleton.Get<GameRegistry>().User.WeaponInvenData.Count > 0)
		{
			listWeaponIdx[iWeaponInven].Sort(_SortAllToISN);
			objWeaponInvenScrollView.Init(listWeaponIdx[iWeaponInven].Count);
			if (stayWeaponY >= 0f)
			{
				objWeaponInvenScrollView.RefreshForScroll(0f, stayWeaponY);
				stayWeaponY = -1f;
			}
		}
	}

	/// <summary>
	/// Weapons that Util.IsEquip reports as equipped come before all others. Otherwise each sort
	/// key is tried in turn until one gives a non-zero result, and 0 is returned when every key
	/// ties.
	/// </summary>
	private int _SortAllToISN(int a, int b)
	{
		if (a == b)
		{
			return 0;
		}
		int num = 0;
		User user = Core.Singleton.Get<GameRegistry>().User;
		WeaponInven weaponInven = user.WeaponInvenData[a];
		WeaponInven weaponInven2 = user.WeaponInvenData[b];
		bool flag = Util.IsEquip(weaponInven.isn);
		bool flag2 = Util.IsEquip(weaponInven2.isn);
		if (flag == flag2)
		{
			for (int i = 0; i < WeaponSortType.Count; i++)
			{
				if (WeaponSortType[i] == EUISortType.WeaponLevel)
				{
					num = CompareWeaponLevel(weaponInven, weaponInven2);
				}
				else if (WeaponSortType[i] == EUISortType.FactoryIndex)
				{
					num = CompareWeaponName(weaponInven, weaponInven2);
				}
				if (num != 0)
				{
					break;
				}
			}
		}
		else
		{
			if (flag)
			{
				return -1;
			}
			if (flag2)
			{
				return 1;
			}
		}
		return num;
	}

	private void defaultWeaponSort()
	{
		WeaponSortType.Clear();
		WeaponSortType.Add(EUISortType.WeaponLevel);
		WeaponSortType.Add(EUISortType.FactoryIndex);
	}

	private int CompareWeaponLevel(WeaponInven aWeapon, WeaponInven bWeapon)
	{
		return aWeapon.exp.CompareTo(bWeapon.exp) * WeaponLevelOrderType;
	}

	private int CompareWeaponName(WeaponInven aItem, WeaponInven bItem)
	{
		// The itemcode is compared from its third character on, so every itemcode must be at least
		// two characters long or Substring throws.
		string value = aItem.itemcode.Substring(2);
		string value2 = bItem.itemcode.Substring(2);
		return value.CompareTo(value2);
	}

	private void SortWeaponIsInfo()
	{
	}

	public void StayWeaponView()
	{
		stayWeaponY = objWeaponInvenScrollView.newScrollPos;
	}

	private bool IsEquip(long isn)
	{
		if (Core.Singleton.Get<GameRegistry>().IsEquip_InEtcUser(isn))
		{
			return true;
		}
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
		if (lobbyPlayer != null && lobbyPlayer.IsEquip(isn))
		{
			return true;
		}
		return false;
	}

	private bool IsCanEquip(string itemcode)
	{
		LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
		int factoryIndexFromItemCode = SFManager.GetFactoryIndexFromItemCode(lobbyPlayer.GetCharacterItemCode());
		dfCharacterInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndexFromItemCode);
		dfWeaponInfo dfWeaponInfo = Util.ItemCodeToFactoryItem<dfWeaponInfo>(itemcode);
		EWeaponType eWeaponType = EWeaponType.None;
		// A weaponAllow value not handled below leaves eType as None, so only a weapon whose type
		// is None would then match.
		switch (factoryItem.weaponAllow)
		{
		case WeaponEnumType.ALL:
			return true;
		case WeaponEnumType.AR:
			eWeaponType = EWeaponType.Assault;
			break;
		case WeaponEnumType.AS:
			eWeaponType = EWeaponType.Sniper;
			break;
		case WeaponEnumType.AM:
			eWeaponType = EWeaponType.Machinegun;
			break;
		case WeaponEnumType.AK:
			eWeaponType = EWeaponType.Rocket;
			break;
		}
		if (dfWeaponInfo.Status.eType == eWeaponType)
		{
			return true;
		}
		return false;
	}

	public void ToggleWeaponInven()
	{
		for (int i = 0; i < uiWeaponInventoryToggle.Length; i++)
		{
			if (uiWeaponInventoryToggle[i].value)
			{
				SetWeaponInvenItems(i);
			}
		}
	}

	public void ToggleWeaponLevel()
	{
		if (!isInitWeaponLevelButton)
		{
			isInitWeaponLevelButton = true;
			return;
		}
		WeaponLevelOrderType *= -1;
		SortItems();
	}

	private void SetWeaponInvenItems(int gateway)
	{
		iWeaponInven = gateway;
		SortItems();
	}

	/// <summary>
	/// Called by the scroll view to grow its pool; new rows are parented under the grid transform.
	/// </summary>
	public void CreateWeaponInvenItems(HM_ScrollGrid _grid, int create_cnt)
	{
		if (!(objWeaponInvenLobbyGrid == null))
		{
			for (int i = 0; i < create_cnt; i++)
			{
				GameObject obj = objWeaponInvenLobbyGrid.AddItem();
				obj.transform.parent = objWeaponInvenLobbyGrid.transform;
			}
		}
	}

	/// <summary>
	/// dataIndex is a position within the sorted bucket, and it is mapped through listWeaponIdx to
	/// the real inventory index. Any failure is caught and logged with the row position that
	/// failed.
	/// </summary>
	public void DrawWeaponInvenItems(HM_ScrollGrid grid, poolingInfo[] drawInfo)
	{
		int num = 0;
		try
		{
			User user = Core.Singleton.Get<GameRegistry>().User;
			for (num = 0; num < drawInfo.Length; num++)
			{
				WeaponItem component = drawInfo[num].uiObj.GetComponent<WeaponItem>();
				int index = listWeaponIdx[iWeaponInven][drawInfo[num].dataIndex];
				component.SetItem(user.WeaponInvenData[index].isn);
			}
		}
		catch
		{
			Debug.LogError("working error Cartridge draw: " + num + "index");
		}
	}

	private void SetWeaponUpgradeTab()
	{
		WeaponLevelUp.Init();
	}

	private void UpdateWeaponUpgradeTab()
	{
		WeaponLevelUp.UpdateInfo();
	}

	private void UpdateNewMark()
	{
		objLevelTab_New.SetActive(LobbyUI.instance.GetEachSlotUpgradeCheck(GetWeaponSlotMaster(), LobbyUI.instance.EWeaponSlot));
	}

	public void DetailViewBtnClick()
	{
		LobbyUI.instance.iViewWeaponIsn = weaponIsn;
		LobbyUI.instance.iPlaceView = 0;
		LobbyUI.instance.iPlaceType = 0;
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDetailView);
	}

	/// <summary>
	/// When the market is already open it switches straight to its page 4; otherwise the market is
	/// queued with that argument.
	/// </summary>
	private void MoveBuyGoldPopup()
	{
		GlobalUI.instance.AllClosePopup();
		if (LobbyUI.instance.GetCurrentPage() == ELobbyPage.Market)
		{
			MainMarket.instance.EnterPage(4);
		}
		else
		{
			LobbyUI.instance.ChangeQueuePage(ELobbyPage.Market, 4);
		}
	}

	/// <summary>
	/// An old model is destroyed before a new one is made. The coroutine waits for the asset bundle
	/// when bundles are in use, then replaces the spawn transform with fixed scale, position and
	/// rotation values. The BoxCollider lets IsLobbyWeaponPick hit the model with a raycast. The
	/// pivot is then moved onto the model and shifted 0.3 units along its own x axis.
	/// </summary>
	private System.Collections.IEnumerator CreateLobbyWeapon(int weaponIndex)
	{
		if (obj_3D_Weapon != null)
		{
			UnityEngine.Object.Destroy(obj_3D_Weapon);
		}
		dfWeaponInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfWeaponInfo>(weaponIndex);
		Assets.Scripts.Cores.Resources.ResourceManager resourceManager = Core.Presenter.Get<Assets.Scripts.Cores.Resources.ResourceManager>();
		if (resourceManager.UseAssetBundle)
		{
			yield return StartCoroutine(resourceManager.LoadAssetBundle(factoryItem.objDirName));
		}
		factoryItem.OnLoad();
		factoryItem.CreateLobbyWeaponInven(ConvertScreenToWorld(objWeaponPosition), objWeaponPosition.transform.localRotation, null, ref obj_3D_Weapon);
		float num = 2f;
		obj_3D_Weapon.transform.localScale = new Vector3(num, num, num);
		obj_3D_Weapon.transform.localPosition = new Vector3(-1.5870275f, 0.098f, 2.790375f);
		obj_3D_Weapon.transform.localRotation = Quaternion.AngleAxis(-108f, Vector3.up);
		obj_3D_Weapon.AddComponent<BoxCollider>();
		objWeaponPosition.transform.position = obj_3D_Weapon.transform.localPosition;
		objWeaponPosition.transform.Translate(-0.3f, 0f, 0f);
		Set3DWeaponOthers(active: true);
	}

	private void Set3DWeaponOthers(bool active)
	{
		LobbyUI.instance.SetVisibleLobbyCharacter(!active);
		// FindObjectsOfTypeAll also returns inactive objects, so a light switched off earlier can
		// still be found and switched back on.
		UnityEngine.Object[] array = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(Light));
		for (int i = 0; i < array.Length; i++)
		{
			Light light = array[i] as Light;
			if (!(light == null) && light.name == "LobbyWeaponLight")
			{
				light.gameObject.SetActive(active);
			}
		}
	}

	public void ChangeLayersRecursively(Transform trans, string name)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(name);
		foreach (Transform tran in trans)
		{
			ChangeLayersRecursively(tran, name);
		}
	}

	private Vector3 ConvertScreenToWorld(GameObject obj)
	{
		// Converts the position to viewport space and back again with the same camera, so the
		// result is the object's own world position up to float precision.
		Vector3 vector = LobbyUI.instance.LobbyCam.GetComponent<Camera>().WorldToViewportPoint(obj.transform.position);
		UnityEngine.Debug.Log(vector);
		vector = LobbyUI.instance.LobbyCam.GetComponent<Camera>().ViewportToWorldPoint(vector);
		UnityEngine.Debug.Log(vector.x + " " + vector.y);
		return vector;
	}

	private void Update()
	{
		Update_Rotation_3DWeapon();
	}

	/// <summary>
	/// The camera is looked up by name once and cached. The result is true only when the first
	/// collider under the pointer belongs to an object with a Weapon component.
	/// </summary>
	private bool IsLobbyWeaponPick()
	{
		if (LobbyCam == null)
		{
			GameObject gameObject = GameObject.Find("Main Camera");
			if (gameObject == null)
			{
				return false;
			}
			LobbyCam = gameObject.GetComponent<Camera>();
		}
		Ray ray = LobbyCam.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out RaycastHit hitInfo))
		{
			GameObject gameObject2 = hitInfo.collider.gameObject;
			if (gameObject2.GetComponent<Weapon>() != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A mouse press on the model starts dragging, and the press must begin on the model; the drag
	/// then runs until the button is released, even off the model. Each pixel of horizontal
	/// movement turns the model one degree around the pivot's vertical axis, so a 30-pixel move
	/// right turns it -30 degrees.
	/// </summary>
	public void Update_Rotation_3DWeapon()
	{
		if (Input.GetMouseButtonDown(0) && IsLobbyWeaponPick())
		{
			mouseClicked = true;
			preMousePosX = Input.mousePosition.x;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mouseClicked = false;
		}
		float num = 1f;
		if (mouseClicked)
		{
			float num2 = Input.mousePosition.x - preMousePosX;
			num2 *= num;
			obj_3D_Weapon.transform.RotateAround(objWeaponPosition.transform.position, Vector3.up, 0f - num2);
			preMousePosX = Input.mousePosition.x;
		}
		else if (Input.touchCount > 0 && IsLobbyWeaponPick())
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				float num3 = Input.GetTouch(0).deltaPosition.x * num;
				obj_3D_Weapon.transform.RotateAround(objWeaponPosition.transform.position, Vector3.up, 0f - num3);
			}
		}
		else
		{
			// The idle turn is 5 degrees per second; at 60 frames per second that comes to about
			// 0.083 degrees per frame.
			f3DWeaponRotateAccumTime = Time.deltaTime * 5f;
			// This runs every frame and skips the turn while no model exists, before the
			// coroutine creates one or after it is destroyed.
			if (obj_3D_Weapon != null)
			{
				obj_3D_Weapon.transform.RotateAround(objWeaponPosition.transform.position, Vector3.up, 0f - f3DWeaponRotateAccumTime);
			}
		}
	}
}
