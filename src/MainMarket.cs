/*
 * Runs the lobby store page. On entry it reads every shop definition from the factory, keeps those
 * with store info, and sorts their factory indexes into per-tab lists for the scroll views. Weapon
 * and package tabs use extra sub-lists picked by subGateway; other tabs fill their scroll view's
 * sortList directly. gateway and subGateway are the shared selection state: tab clicks set them,
 * and the refresh and reposition helpers read them. Each frame it updates free-draw timers and
 * marks, and after each midnight it reloads the store list. The buy buttons register one fixed
 * item with SFManager and open the purchase popup.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

public class MainMarket : LobbyPage
{
	public UIToggle[] uiMarketToggle;
	public GameObject[] objMarketGrid;
	public GameObject[] objMarketLock;
	public GameObject[] objMarketTabNew;
	public UIToggle[] uiWeaponToggle;
	public GameObject[] objWeaponGrid;
	public UILabel uiGoldTimer;
	public UILabel uiJewelTimer;
	public UILabel uiPointTimer;
	public UILabel uiGoldMoney;
	public UILabel uiJewelMoney;
	public UILabel uiPointMoney;
	public GameObject[] objGachaNew;
	public BuyEventController[] uiSupplies;
	public UILabel uiGoldFreeCount;
	public HM_ScrollView[] uiScrollView;
    /// <summary>
    /// The first Awake sets this and OnDestroy clears it, whichever object is being destroyed.
    /// </summary>
    public static MainMarket instance = null;
	/// <summary>
	/// Index of the selected main tab. It indexes uiScrollView and objMarketGrid.
	/// </summary>
	private int gateway;
	/// <summary>
	/// Index of the selected sub tab inside the weapon (1) or package (6) tab. It indexes
	/// weaponSortInfo or packageSortInfo, so it must stay below 6.
	/// </summary>
	private int subGateway;
	/// <summary>
	/// Six buckets rebuilt by InitPage. Entry 0 holds every weapon; entry type+1 holds one weapon
	/// type.
	/// </summary>
	private List<stSortInfo> weaponSortInfo = new List<stSortInfo>();
	/// <summary>
	/// Six buckets. Entry 0 holds every non-Recommend package; entries 1 to 4 hold Armor, Part, Exp
	/// and Special. This code never fills entry 5.
	/// </summary>
	private List<stSortInfo> packageSortInfo = new List<stSortInfo>();
	/// <summary>
	/// Time of the next daily store reload that Update checks.
	/// </summary>
	private DateTime nextRefresh;
	private void Awake()
	{
		if (MainMarket.instance == null)
		{
			MainMarket.instance = this;
		}
		this.pageOpen = true;
		this.nextRefresh = this.GetNextRefresh();
		// Each supply controller is set up here, before InitSupplies calls SetEvents on it.
		for (int i = 0; i < this.uiSupplies.Length; i++)
		{
			this.uiSupplies[i].Init();
		}
	}
    private void OnDestroy() { instance = null; }
	/// <summary>
	/// Files a weapon under the all-weapons bucket and its type bucket. The bucket list has six
	/// entries, so the type's integer value plus one must be below six.
	/// </summary>
	private void AddWeapon(dfShopInfo shopinfo)
	{
		EWeaponType eWeaponType = SFManager.ParseWeaponType(SFManager.GetItemtypeFromItemCode(shopinfo.strItemCode));
		if (eWeaponType == EWeaponType.None)
		{
			return;
		}
		this.weaponSortInfo[0].sortList.Add(shopinfo.iFactoryIndex);
		this.weaponSortInfo[(int)eWeaponType + 1].sortList.Add(shopinfo.iFactoryIndex);
	}
	/// <summary>
	/// Scans every package definition for one whose itemcode matches the shop entry. Each match
	/// that is not Recommend goes into bucket 0 and its category bucket. Types outside the four
	/// cases reach only bucket 0, and duplicate matches add the index twice.
	/// </summary>
	private void AddPackage(dfShopInfo shopinfo)
	{
		IEnumerator<dfFactoryItemBase> enumerator = Core.Presenter.Get<GameFactory>().GetEnumerator<dfItemPackageInfo>();
		while (enumerator.MoveNext())
		{
			if (!(enumerator.Current == null))
			{
				dfItemPackageInfo dfItemPackageInfo = (dfItemPackageInfo)enumerator.Current;
				if (shopinfo.strItemCode == dfItemPackageInfo.itemcode)
				{
					if (dfItemPackageInfo.eItemType != EPackageItemType.Recommend)
					{
						this.packageSortInfo[0].sortList.Add(shopinfo.iFactoryIndex);
						switch (dfItemPackageInfo.eItemType)
						{
						case EPackageItemType.Exp:
							this.packageSortInfo[3].sortList.Add(shopinfo.iFactoryIndex);
							break;
						case EPackageItemType.Special:
							this.packageSortInfo[4].sortList.Add(shopinfo.iFactoryIndex);
							break;
						case EPackageItemType.Armor:
							this.packageSortInfo[1].sortList.Add(shopinfo.iFactoryIndex);
							break;
						case EPackageItemType.Part:
							this.packageSortInfo[2].sortList.Add(shopinfo.iFactoryIndex);
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Routes a shop entry to every tab its sell places map to, so one item can appear in several
	/// tabs. Toggle 0 is always skipped. Out-of-range indexes and null scroll views are ignored.
	/// Example: sell places {2, 9} map to 1 and 6, which sends the entry through AddWeapon and
	/// AddPackage.
	/// </summary>
	private void SetScrollData(dfShopInfo shopinfo)
	{
		if (shopinfo == null)
		{
			return;
		}
		if (shopinfo.iSellPlace == null)
		{
			return;
		}
		int num = this.uiScrollView.Length;
		for (int i = 0; i < shopinfo.iSellPlace.Length; i++)
		{
			int num2 = this.MatchingToggleIndex(shopinfo.iSellPlace[i]);
			if (num2 < num)
			{
				if (num2 != 0)
				{
					if (!(this.uiScrollView[num2] == null))
					{
						if (num2 == 1)
						{
							this.AddWeapon(shopinfo);
						}
						else if (num2 == 6)
						{
							this.AddPackage(shopinfo);
						}
						else
						{
							this.uiScrollView[num2].sortList.Add(shopinfo.iFactoryIndex);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns null for an index past the array or for an empty slot, so callers only need a null
	/// check.
	/// </summary>
	private HM_ScrollView GetScrollView(int index)
	{
		if (this.uiScrollView.Length <= index)
		{
			return null;
		}
		if (this.uiScrollView[index] == null)
		{
			return null;
		}
		return this.uiScrollView[index];
	}
	/// <summary>
	/// Resets both selections to 0, but the radio group selects toggle 5.
	/// </summary>
	public override void EnterPage()
	{
		this.CheckGoogleInventory();
		base.EnterPage();
		this.InitPage();
		this.gateway = 0;
		this.subGateway = 0;
		Util.InitRadioBtnControl(this.uiMarketToggle, 5, false);
		this.CheckPromotion();
	}
	/// <summary>
	/// Keeps the previous gateway field and only resets the sub tab, while the radio group selects
	/// the caller's tab.
	/// </summary>
	public override void EnterPage(int gateWay)
	{
		this.CheckGoogleInventory();
		base.EnterPage();
		this.InitPage();
		Util.InitRadioBtnControl(this.uiMarketToggle, gateWay, false);
		this.subGateway = 0;
		this.CheckPromotion();
	}
	/// <summary>
	/// Asks the plugin manager to update the consume flow. On failure the callback logs the message
	/// and shows a message box with text keyed by 7131 and the returned code.
	/// </summary>
	private void CheckGoogleInventory()
	{
		Core.Presenter.Get<PluginManager>().IAB_UpdateConsumeFlow(delegate(stResult_IAB_Flow ret)
		{
			if (!ret.bSuccess)
			{
				Debug.LogError(ret.strMsg);
				Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(Util.GetStringLanguageTable("7131," + ret.nGoogle_Code));
			}
		});
	}
	/// <summary>
	/// Sets the promotion ID to 5 and asks SFManager for a popup index. Any non-negative result
	/// opens the conditional-store popup with that index.
	/// </summary>
	private void CheckPromotion()
	{
		int num = -1;
		Core.Presenter.Get<SFManager>().promotionID = 5;
		num = Core.Presenter.Get<SFManager>().GetShowPromotionPopup(Core.Presenter.Get<SFManager>().promotionID);
		if (num >= 0)
		{
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_ConditionStore, num);
		}
	}
	/// <summary>
	/// Runs every frame. For the gold draw, flag 0 shows the countdown. Flag -1 shows the coupon
	/// count without the new mark, and any other value shows the count with the mark. For the jewel
	/// draw, 0 and -1 both show the countdown.
	/// </summary>
	public void Update()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (user.IsFreeGoldGacha() == 0)
		{
			this.uiGoldTimer.gameObject.SetActive(true);
			this.uiGoldTimer.text = user.GetFreeGoldCountDown();
			this.objGachaNew[0].SetActive(false);
			this.uiGoldFreeCount.gameObject.SetActive(false);
		}
		else
		{
			if (user.IsFreeGoldGacha() == -1)
			{
				this.objGachaNew[0].SetActive(false);
			}
			else
			{
				this.objGachaNew[0].SetActive(true);
			}
			this.uiGoldTimer.gameObject.SetActive(false);
			this.uiGoldFreeCount.gameObject.SetActive(true);
			// Shows the coupon count against a fixed 5, for example "... 3/5".
			this.uiGoldFreeCount.text = Util.GetStringLanguageTable(636) + " " + user.normal_gacha_coupon + "/" + 5;
		}
		if (user.IsFreeJewelGacha() == 0 || user.IsFreeJewelGacha() == -1)
		{
			this.uiJewelTimer.gameObject.SetActive(true);
			this.uiJewelTimer.text = user.GetFreeJewelCountDown();
			this.objGachaNew[1].SetActive(false);
		}
		else
		{
			this.uiJewelTimer.gameObject.SetActive(false);
			this.objGachaNew[1].SetActive(true);
		}
		// nextRefresh moves forward before the request starts, so later frames do not start it
		// again. The callback refreshes the page whether or not the request succeeded.
		if (DateTime.Now >= this.nextRefresh)
		{
			this.nextRefresh = this.GetNextRefresh();
			base.StartCoroutine(Core.Presenter.Get<SFManager>().GetStoreList(0, delegate(bool bSuccess)
			{
				this.UpdatePage();
			}));
		}
	}
	/// <summary>
	/// Takes midnight of today and adds one day and one second. Any time during a day gives
	/// 00:00:01 of the next day.
	/// </summary>
	private DateTime GetNextRefresh()
	{
		DateTime dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		return dateTime + new TimeSpan(1, 0, 0, 1);
	}
	/// <summary>
	/// Refreshes the current tab without resetting its scroll position, then recomputes supply
	/// marks and tab new marks.
	/// </summary>
	public override void UpdatePage()
	{
		this._RefreshPage(this.gateway, false);
		this.InitSupplies();
		this.TabNewMarkCheck();
	}
	/// <summary>
	/// Maps sell-place codes to toggle indexes: 1→0, 2→1, 3→2, 4→3, 5→5, 8→4, 9→6, 10→7. Any other
	/// code gives 0, which SetScrollData skips, just like code 1.
	/// </summary>
	private int MatchingToggleIndex(int excelindex)
	{
		switch (excelindex)
		{
		case 1:
			return 0;
		case 2:
			return 1;
		case 3:
			return 2;
		case 4:
			return 3;
		case 5:
			return 5;
		case 8:
			return 4;
		case 9:
			return 6;
		case 10:
			return 7;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Order matters here. Scroll views and buckets are cleared before any entry is added, and
	/// toggles are unlocked before LockTab re-locks tab 2.
	/// </summary>
	private void InitPage()
	{
		this.InitSupplies();
		for (int i = 0; i < this.uiScrollView.Length; i++)
		{
			HM_ScrollView scrollView = this.GetScrollView(i);
			if (!(scrollView == null))
			{
				scrollView.Init(0);
				scrollView.sortList.Clear();
			}
		}
		this.weaponSortInfo.Clear();
		this.packageSortInfo.Clear();
		for (int j = 6, k = 0; k < j; k++)
		{
			this.weaponSortInfo.Add(new stSortInfo());
		}
		for (int l = 6, m = 0; m < l; m++)
		{
			this.packageSortInfo.Add(new stSortInfo());
		}
		// Counts toggle-2 places for every entry with store info, before the market filter below.
		int num = 0;
		int usingMarketCode = GLOBAL.MARKET.USING_MARKET_CODE;
		List<dfShopInfo> list = new List<dfShopInfo>();
		Core.Presenter.Get<GameFactory>().GetFactoryItems<dfShopInfo>(ref list);
		for (int n = 0; n < list.Count; n++)
		{
			dfShopInfo shopinfo = list[n];
			stStoreInfo storeInfo = Core.Presenter.Get<SFManager>().GetStoreInfo(shopinfo.strItemCode, shopinfo.iItemCount);
			if (storeInfo != null)
			{
				int k = 0;
				int num2 = shopinfo.iSellPlace.Length;
				while (k < num2)
				{
					int num3 = this.MatchingToggleIndex(shopinfo.iSellPlace[k]);
					// Counts sell places that map to toggle 2. The total is passed to LockTab,
					// which locks toggle 2.
					if (num3 == 2)
					{
						num++;
					}
					k++;
				}
				// Entries with sell type 3 are listed only when their store market code matches
				// the market in use. Other sell types are always listed.
				if (shopinfo.iSellType != 3 || storeInfo.market_code == usingMarketCode)
				{
					this.SetScrollData(shopinfo);
				}
			}
		}
		// Sorts only the weapon buckets, in ascending iSellNulber order. Package buckets keep
		// their insertion order.
		for (int k = 0; k < this.weaponSortInfo.Count; k++)
		{
			this.weaponSortInfo[k].sortList.Sort(delegate(int a, int b)
			{
				dfShopInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfShopInfo>(a);
				dfShopInfo factoryItem2 = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfShopInfo>(b);
				return factoryItem.iSellNulber.CompareTo(factoryItem2.iSellNulber);
			});
		}
		// objMarketLock must be at least as long as uiMarketToggle because it shares the index.
		for (int k = 0; k < this.uiMarketToggle.Length; k++)
		{
			this.uiMarketToggle[k].enabled = true;
			if (this.uiMarketToggle[k].GetComponent<UIButton>() != null)
			{
				this.uiMarketToggle[k].GetComponent<UIButton>().enabled = false;
			}
			if (this.objMarketLock[k] != null)
			{
				this.objMarketLock[k].SetActive(false);
			}
		}
		this.LockTab(2, num);
		this.TabNewMarkCheck();
	}
	/// <summary>
	/// A count of zero or less disables the toggle, enables its UIButton and shows the lock
	/// overlay. Positive counts leave the unlocked state from InitPage.
	/// </summary>
	private void LockTab(int index, int cnt)
	{
		if (cnt <= 0)
		{
			this.uiMarketToggle[index].enabled = false;
			if (this.uiMarketToggle[index].GetComponent<UIButton>() != null)
			{
				this.uiMarketToggle[index].GetComponent<UIButton>().enabled = true;
			}
			if (this.objMarketLock[index] != null)
			{
				this.objMarketLock[index].SetActive(true);
			}
		}
	}
	/// <summary>
	/// The six shop indexes form three pairs: (0,1), (2,3) and (4,5). Each pair's first slot is
	/// swapped for an alternate index when the matching free-draw flag is 1. The first controller
	/// of each pair then gets the highest event style of the two. Example: styles 2 and 0 put mark
	/// 2 on that slot.
	/// </summary>
	private void InitSupplies()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		int[] array = new int[]
		{
			5501,
			5503,
			5502,
			5504,
			5507,
			5508
		};
		if (user.IsFreeGoldGacha() == 1)
		{
			array[0] = 5505;
		}
		if (user.IsFreeJewelGacha() == 1)
		{
			array[2] = 5506;
		}
		int num = -1;
		for (int i = 0; i < array.Length; i += 2)
		{
			num = -1;
			for (int j = i; j < i + 2; j++)
			{
				dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(array[j]);
				stStoreInfo storeInfo = Core.Presenter.Get<SFManager>().GetStoreInfo(shopInfo.strItemCode, shopInfo.iItemCount);
				this.uiSupplies[j].SetEvents(storeInfo);
				eMarketEventStyle topEventStyle = this.uiSupplies[j].GetTopEventStyle();
				if (num < (int)topEventStyle)
				{
					num = (int)topEventStyle;
				}
			}
			this.uiSupplies[i].SetEventMark((eMarketEventStyle)num);
		}
	}
	/// <summary>
	/// Deactivation events are ignored, so only the newly selected sub toggle acts. Passing the
	/// current gateway makes TabBtnClick take its same-tab branch, which reloads the bucket for the
	/// new subGateway.
	/// </summary>
	public void ClickSubTab(UIToggle toggle, int slotindex)
	{
		if (!toggle.value)
		{
			return;
		}
		if (toggle.value)
		{
			this.subGateway = slotindex;
		}
		this.TabBtnClick(toggle, this.gateway);
		this.RepositionUI(true, 0);
	}
	/// <summary>
	/// A different tab resets the sub tab, refreshes the old tab and then the new one. gateway
	/// changes only when the toggle is on. Entering or leaving the weapon tab also resets the
	/// weapon sub toggles to the first.
	/// </summary>
	public void TabBtnClick(UIToggle toggle, int slotindex)
	{
		UIToggledObjects component = toggle.GetComponent<UIToggledObjects>();
		if (component != null)
		{
			component.Toggle();
		}
		if (this.gateway == slotindex)
		{
			this._RefreshPage(this.gateway, true);
		}
		else
		{
			this.subGateway = 0;
			this._RefreshPage(this.gateway, true);
			this._RefreshPage(slotindex, true);
		}
		if (toggle.value)
		{
			if (this.gateway != slotindex)
			{
				if (this.gateway == 1 || slotindex == 1)
				{
					this.SetRadioBtn(this.uiWeaponToggle, 0);
				}
			}
			this.gateway = slotindex;
		}
		this.RepositionUI(false, 0);
	}
	/// <summary>
	/// UIToggledObjects.Toggle reads UIToggle.current. UIToggle.current is therefore pointed at
	/// each toggle before the call, and the caller's value is put back afterward. The pass over all
	/// toggles makes each one's objects match its new state.
	/// </summary>
	private void SetRadioBtn(UIToggle[] toggles, int index)
	{
		Util.InitRadioBtnControl(toggles, 0, false);
		if (UIToggle.current == null)
		{
			UIToggle.current = toggles[index];
			toggles[index].GetComponent<UIToggledObjects>().Toggle();
			UIToggle.current = null;
		}
		else
		{
			toggles[index].GetComponent<UIToggledObjects>().Toggle();
		}
		Util.InitRadioBtnControl(toggles, index, false);
		UIToggle current = UIToggle.current;
		int i = 0;
		int num = toggles.Length;
		while (i < num)
		{
			UIToggle.current = toggles[i];
			UIToggle.current.GetComponent<UIToggledObjects>().Toggle();
			UIToggle.current = null;
			i++;
		}
		UIToggle.current = current;
	}
	/// <summary>
	/// The weapon and package tabs swap in the bucket chosen by subGateway and assume their scroll
	/// view exists. Other tabs always reposition on refresh, whatever isRePosition says.
	/// </summary>
	private void _RefreshPage(int slotindex, bool isRePosition)
	{
		if (slotindex == 1)
		{
			this.uiScrollView[slotindex].sortInfo = this.weaponSortInfo[this.subGateway];
			this.uiScrollView[slotindex].Refresh(isRePosition, null);
			this.RepositionUI(true, slotindex);
			return;
		}
		if (slotindex == 6)
		{
			this.uiScrollView[slotindex].sortInfo = this.packageSortInfo[this.subGateway];
			this.uiScrollView[slotindex].Refresh(isRePosition, null);
			this.RepositionUI(true, slotindex);
			return;
		}
		if (this.uiScrollView[slotindex] != null)
		{
			this.uiScrollView[slotindex].Refresh(true, null);
		}
	}
	/// <summary>
	/// With sub false it resets the scroll view around the current tab's grid. With sub true and
	/// slot 1 it repositions each weapon grid and resets its scroll view. Other sub slots do
	/// nothing.
	/// </summary>
	private void RepositionUI(bool sub, int slotindex = 0)
	{
		if (!sub)
		{
			this.ResetScrollviewAtGrid(this.objMarketGrid[this.gateway]);
			this.ResetScrollviewAtParent(this.objMarketGrid[this.gateway]);
		}
		else if (slotindex == 1)
		{
			int i = 0;
			int num = this.objWeaponGrid.Length;
			while (i < num)
			{
				this.objWeaponGrid[i].GetComponent<UIGrid>().Reposition();
				this.ResetScrollviewAtParent(this.objWeaponGrid[i]);
				i++;
			}
		}
	}
	/// <summary>
	/// FindInParents starts at the target itself and walks up to the nearest UIScrollView. When
	/// there is none, nothing happens.
	/// </summary>
	private void ResetScrollviewAtGrid(GameObject target)
	{
		UIScrollView uIScrollView = NGUITools.FindInParents<UIScrollView>(target);
		if (uIScrollView != null)
		{
			uIScrollView.ResetPosition();
		}
	}
	private void ResetScrollviewAtParent(GameObject target)
	{
		UIScrollView uIScrollView = NGUITools.FindInParents<UIScrollView>(target);
		if (uIScrollView != null)
		{
			uIScrollView.ResetPosition();
		}
	}
	private void SetRandomBox()
	{
	}
	/// <summary>
	/// Uses the free variant's item when the gold flag is 1 and stops if the item is missing. The
	/// area code is the stage ID divided by 100 with a minimum of 1. Stage 1203 gives 12, and stage
	/// 57 gives 0, which becomes 1.
	/// </summary>
	public void BuyMaterialGoldBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05501");
		if (user.IsFreeGoldGacha() == 1)
		{
			itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05505");
		}
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	/// <summary>
	/// Same flow as the gold button, with the jewel flag choosing the free variant.
	/// </summary>
	public void BuyMaterialCashBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05502");
		if (user.IsFreeJewelGacha() == 1)
		{
			itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05506");
		}
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	/// <summary>
	/// Same purchase flow with one fixed item and no free variant. The three handlers after it
	/// follow the same pattern.
	/// </summary>
	public void BuyMaterialGoldMultiBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05503");
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	public void BuyMaterialCashMultiBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05504");
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	public void BuyCartridgeBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("RR05551");
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	public void BuyCartridgeMultiBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("RR05552");
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	/// <summary>
	/// Same fixed-item purchase flow, for a different item code.
	/// </summary>
	public void BuyMaterialPointBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05507");
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	public void BuyMaterialPointMultiBtnClick()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo("FP05508");
		if (itemInfo == null)
		{
			return;
		}
		int num = (int)user.CurrentStageID / 100;
		if (num == 0)
		{
			num = 1;
		}
		dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(itemInfo.iFactoryIndex);
		Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, itemInfo.iFactoryIndex, shopInfo.iItemCount);
		Core.Presenter.Get<SFManager>().SetBuyItemAreaCode(num);
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
	}
	public void Click_CancleBoard()
	{
	}
	/// <summary>
	/// Opens a message popup with language-table text 110.
	/// </summary>
	public void ClickEmptyTab()
	{
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(110));
	}
	public void ClickSubTabBtnClick()
	{
	}
	/// <summary>
	/// Hides every tab new mark before SuppliesTabNewMarkCheck decides whether to show mark 0
	/// again.
	/// </summary>
	private void TabNewMarkCheck()
	{
		for (int i = 0; i < this.objMarketTabNew.Length; i++)
		{
			if (this.objMarketTabNew[i] != null)
			{
				this.objMarketTabNew[i].SetActive(false);
			}
		}
		this.SuppliesTabNewMarkCheck();
	}
	/// <summary>
	/// Marks tab 0 when either free-draw flag is 1, the same value that shows the new marks in
	/// Update.
	/// </summary>
	private void SuppliesTabNewMarkCheck()
	{
		User user = Core.Singleton.Get<GameRegistry>().User;
		if (user.IsFreeGoldGacha() == 1 || user.IsFreeJewelGacha() == 1)
		{
			if (this.objMarketTabNew[0] != null)
			{
				this.objMarketTabNew[0].SetActive(true);
			}
		}
	}
}
