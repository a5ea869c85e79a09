/*
 * Runs the lobby warehouse page. It shows either the user's owned weapons or the whole unlocked
 * weapon catalog in a pooled scroll grid, and it also fills separate grids for stackable items and
 * character skins. Weapon data comes from the user's inventory and the item factory and is split
 * into per-type index buckets in sortWeaponIdx. Those buckets are sorted by comparison rules, and
 * DrawWeaponItems then reads them through ShowWeaponType and iWeaponGateWay. Popup and toggle
 * handlers change those selectors or the give order and run SortWeapon again. EnterPage fills the
 * label-to-enum maps that the popup handlers look up, so popup values only take effect after it
 * has run.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MainWarehouse : LobbyPage
{
    /// <summary>
    /// Set by the first Awake that runs; later instances leave it unchanged.
    /// </summary>
    public static MainWarehouse instance = null;

    #region enum
    public enum EUIWarehouseType
    {
        Weapon = 0,
        CArtridge,
        Part,
        Armor,
        Item,
        Skin,
        Mercenary,

        None            //맨뒤
    }

    enum EUIWeaponSortType
    {
        Equip = 0,      // 장착 여부
        Dispatch,       // 파견 여부
        WeaponLevel,    // 레벨별
        FactoryIndex,   // 무기 분류순
        /// <summary>
        /// Count is the number of sort keys; _SortAllToISN loops up to it, so WeaponSortType must
        /// hold at least that many entries.
        /// </summary>
        Count,
    }

    enum EUICartridgeSortType
    {
        GunStar,        // TS 건스타별
        Level,          // 강화 레벨별
        OriginStar,     // OB 실제 스타별
        FactoryIndex,   // 무기 분류순
        Count,
    }
    #endregion
    public UIToggle[] uiWarehouseToggle = null;
    public UIToggle[] uiWeaponToggle = null;
    public GameObject[] objWeaponGrid;
    public HM_ScrollView weaponScrollView = null;
    public HM_ScrollGrid weaponGrid = null;

    /// <summary>
    /// Catalog weapons of item type "A" that are not locked, rebuilt by AddWeaponGrid.
    /// </summary>
    private List<dfItemInfo> listWeaponInfo = new List<dfItemInfo>();
    /// <summary>
    /// Source list for the all-weapons tab; for give order 0 it is the same list object as
    /// listWeaponInfo, otherwise a filtered list.
    /// </summary>
    private List<dfItemInfo> sortWeaponInfo = new List<dfItemInfo>();
    /// <summary>
    /// Inventory serial numbers in inventory order with expired ones included, so inventory index j
    /// maps to listWeaponIsn[j] in DrawWeaponItems.
    /// </summary>
    private List<Int64> listWeaponIsn = new List<long>();
    /// <summary>
    /// Buckets 0 to 5 of indices: bucket 0 holds every weapon whose type is not None, and bucket
    /// type+1 holds that weapon type. The indices point into the user's weapon inventory for
    /// gateway 0 and into sortWeaponInfo for gateway 1.
    /// </summary>
    private Dictionary<int, List<int>> sortWeaponIdx = new Dictionary<int, List<int>>();        //무기 정렬 인덱스
    /// <summary>
    /// Selected weapon tab: 0 for owned weapons, 1 for all weapons. It starts at -1, so the first
    /// SetWeaponInvenItems call always rebuilds the buckets.
    /// </summary>
    private int iWeaponGateWay = -1;
    private LobbyGrid weaponLobbyGrid = null;

    // 증정 순서
    private int weaponGiveOrder = 0;

    // 아이템
    private List<Int64> listItems = new List<long>();

    // 보유 무기 정렬
    private List<string> WeaponAllList = new List<string>();
    /// <summary>
    /// Keyed by item code, so several owned copies of one weapon count once toward the collection
    /// gauge.
    /// </summary>
    private Dictionary<string, Int64> WeaponCurrentList = new Dictionary<string, Int64>();
    /// <summary>
    /// Ordered priority of comparison keys used by _SortAllToISN; earlier keys decide first.
    /// </summary>
    private List<EUIWeaponSortType> WeaponSortType = new List<EUIWeaponSortType>();
    public UIPopupList uiWeaponTypePopup = null;
    public UIPopupList uiCollectWeaponTypePopup = null;
    public UIPopupList uiCollectWeaponPopup = null;
    private Dictionary<string, EUIPOPWeaponType> popWeaponType = new Dictionary<string, EUIPOPWeaponType>();
    private Dictionary<string, EUIPOPWeaponGetType> popWeaponGetType = new Dictionary<string, EUIPOPWeaponGetType>();
    /// <summary>
    /// Scroll position saved by StayWeaponView; a negative value means there is nothing to restore.
    /// </summary>
    private float stayWeaponX = -1;
    public void StayWeaponView()
    {
        stayWeaponX = weaponScrollView.newScrollPos;
    }

    // 아이템 파편.
    public stOrderInfo[] orderInfo = null;
    public HM_ScrollView itemsScrollView = null;
    public HM_ScrollGrid itemsGrid = null;
    private LobbyGrid itemsLobbyGrid = null;
    public GameObject objItemGrid;
    public GameObject objSkinGrid;

    // UI
    public UILabel uiWeaponTotalCount = null;
    public UILabel uiWeaponCurrentCount = null;
    public UISlider uiWeaponCountGage = null;

    /// <summary>
    /// Set by AddWeaponGrid so the next SetWeaponInvenItems rebuilds the buckets even when the tab
    /// did not change.
    /// </summary>
    private bool reflashWeapon = false;
    /// <summary>
    /// Bucket index into sortWeaponIdx chosen from the weapon type popup: 0 for all, 1 to 4 for the
    /// four weapon types.
    /// </summary>
    private int ShowWeaponType = 0;

    /// <summary>
    /// Shared by Click_WeaponType and ToggleGradeOrder. The first call of either one only
    /// increments it and returns; every later call sorts.
    /// </summary>
    private int isInitToggle = 0;

    private enum EUIPOPWeaponType
    {
        ALL = 0,
        Assult,
        Machinegun,
        Sniper,
        Rocket,
    }

    private enum EUIPOPWeaponGetType
    {
        ALL = 0,
        Acquired,
        NotAcquired,
    }

    private void Awake()
    {
        if (instance == null)
            instance = this;

        // Caches each grid's LobbyGrid and gives both scroll views the callbacks that create
        // pooled rows and fill them with data.
        weaponLobbyGrid = weaponGrid.GetComponent<LobbyGrid>();
        weaponScrollView.RegisterValues(weaponGrid, new HM_ScrollView.CreateUIFunc(CreateWeaponItems), new HM_ScrollView.DrawItemFunc(DrawWeaponItems));

        itemsLobbyGrid = itemsGrid.GetComponent<LobbyGrid>();
        itemsScrollView.RegisterValues(itemsGrid, new HM_ScrollView.CreateUIFunc(CreateItems), new HM_ScrollView.DrawItemFunc(DrawItems));
        pageOpen = true;
    }

    public override void EnterPage()
    {
        // Resets every order control before its popup is refilled.
        for(int i = 0;i<orderInfo.Length;i++)
        {
            orderInfo[i].ResetDefault();
        }

        // Keys are localized labels, so the text a popup reports maps straight back to an enum
        // value; Dictionary.Add throws if two labels come back identical.
        popWeaponType.Clear();
        popWeaponType.Add(Util.GetStringLanguageTable(8005), EUIPOPWeaponType.ALL);
        popWeaponType.Add(Util.GetStringLanguageTable(285), EUIPOPWeaponType.Assult);
        popWeaponType.Add(Util.GetStringLanguageTable(286), EUIPOPWeaponType.Machinegun);
        popWeaponType.Add(Util.GetStringLanguageTable(287), EUIPOPWeaponType.Sniper);
        popWeaponType.Add(Util.GetStringLanguageTable(288), EUIPOPWeaponType.Rocket);

        popWeaponGetType.Clear();
        popWeaponGetType.Add(Util.GetStringLanguageTable(646), EUIPOPWeaponGetType.ALL);
        popWeaponGetType.Add(Util.GetStringLanguageTable(7124), EUIPOPWeaponGetType.Acquired);
        popWeaponGetType.Add(Util.GetStringLanguageTable(7125), EUIPOPWeaponGetType.NotAcquired);

        // Each order control that has a popup gets every weapon type label, and the first listed
        // item is selected.
        for (int i = 0; i < orderInfo.Length;i++ )
        {
            if(orderInfo[i].uiPopupList==null)
                continue;
            orderInfo[i].uiPopupList.Clear();

            foreach (KeyValuePair<string, EUIPOPWeaponType> pair in popWeaponType)
            {
                orderInfo[i].uiPopupList.AddItem(pair.Key);
            }
            orderInfo[i].uiPopupList.value = orderInfo[i].uiPopupList.items[0];
        }

        uiCollectWeaponPopup.Clear();
        foreach (KeyValuePair<string, EUIPOPWeaponGetType> pair in popWeaponGetType)
        {
            uiCollectWeaponPopup.AddItem(pair.Key);
        }
        uiCollectWeaponPopup.value = uiCollectWeaponPopup.items[0];
       
        // The base page is entered before InitPage builds the grids.
        base.EnterPage();

        InitPage();

       
    }

    public override void UpdatePage()
    {
        // Refreshes all three grids from current data and keeps the chosen sort keys, tab and
        // filters.
        AddWeaponGrid();
        AddItemGrid();
        AddSkinGrid();
    }
    #region [ Init ]
    /// <summary>
    /// Resets the sort keys to the default, builds all grids, then selects the first warehouse tab.
    /// </summary>
    private void InitPage() //init toggle data. only one
    {
        defaultWeaponSort();
        AddWeaponGrid();
        AddItemGrid();
        AddSkinGrid();
        Util.InitRadioBtnControl(uiWarehouseToggle, 0, false);
    }

    private void AddWeaponGrid()
    {
        // Forces the next SetWeaponInvenItems to rebuild the index buckets from the fresh data.
        reflashWeapon = true;
        User user = Core.Singleton.Get<GameRegistry>().User;

        listWeaponIsn.Clear();
        WeaponCurrentList.Clear();
        for (int i = 0; i < user.WeaponInvenData.Count; ++i)
        {
            // Added before the expiry check so listWeaponIsn keeps the same indices as the
            // inventory.
            listWeaponIsn.Add(user.WeaponInvenData[i].isn);

            bool isExpiry = Util.IsExpiryItem(user.WeaponInvenData[i].itemcode);
            if (isExpiry)
            {
                // An item with an expiry counts as expired once nowTime reaches its end date; a
                // nowTime equal to enddate already counts.
                bool isExpired = (user.nowTime >= user.WeaponInvenData[i].enddate);
                if (isExpired)
                {
                    continue;
                }
            }

            SetCurrentWeaponList(user.WeaponInvenData[i].itemcode, user.WeaponInvenData[i].isn);
        }

        // The six buckets are created once and afterwards only cleared, so their lists persist
        // across refreshes.
        if(sortWeaponIdx.Count <=0 )
        {
            for(int i = 0;i<6;i++)
            {
                sortWeaponIdx.Add(i, new List<int>());
            }
        }
        WeaponAllList.Clear();
        listWeaponInfo.Clear();

        IEnumerator<dfFactoryItemBase> enumerator = Core.Presenter.Get<GameFactory>().GetEnumerator<dfItemInfo>();
        while (enumerator.MoveNext())
        {
            dfItemInfo info = (dfItemInfo)enumerator.Current;
            // Only unlocked catalog entries of item type "A" make up the collection total.
            if (info.itemtype == "A" && info.isLock == false )
            {
                listWeaponInfo.Add(info);
                WeaponAllList.Add(info.itemcode);
            }

        }
        // Rebuilds and sorts the weapon view for whichever weapon tab toggle is on.
        ToggleWeaponTab();
        LinkWeaponCountGage();
    }
    private void SetCurrentWeaponList(string itemcode, Int64 isn)
    {
        WeaponCurrentList[itemcode] = isn;
    }

    private void LinkWeaponCountGage()
    {
        int total = WeaponAllList.Count;
        int current = WeaponCurrentList.Count;
        uiWeaponTotalCount.text = total.ToString();
        uiWeaponCurrentCount.text = current.ToString();
        // Example: 30 catalog weapons and 12 distinct owned codes give a gauge value of 0.4.
        uiWeaponCountGage.value = (float)current / (float)total;
    }

    #endregion
    #region Grid를 동적 생성
    /// <summary>
    /// Scroll-view callback that adds create_cnt pooled rows under the weapon LobbyGrid; it does
    /// nothing before Awake has cached the grid.
    /// </summary>
    public void CreateWeaponItems(HM_ScrollGrid _grid, int create_cnt)
    {
        if (weaponLobbyGrid == null)
        {
            return;
        }

        for (int i = 0; i < create_cnt; ++i)
        {
            GameObject item = weaponLobbyGrid.AddItem();
            item.transform.parent = weaponLobbyGrid.transform;
        }
    }

    public void ToggleWeaponTab()
    {
        // Uses the first toggle that is on; if none is on, nothing is rebuilt or sorted.
        for (int i = 0; i < uiWeaponToggle.Length; ++i)
        {
            if (uiWeaponToggle[i].value)
            {
                SetWeaponInvenItems(i);
                break;
            }
        }
    }
    
    private void SetWeaponInvenItems(int gateway) //0 인벤, 1 전체
    {
        // Rebuilds the buckets only when the tab changed or AddWeaponGrid flagged fresh data. It
        // then reads the type filter from the popup that belongs to this tab and sorts.
        bool isChangedToggle = (iWeaponGateWay != gateway);

        iWeaponGateWay = gateway;

        if (isChangedToggle || reflashWeapon)
        {
            InputWeaponData();
            reflashWeapon = false;
        }

        if (iWeaponGateWay == 0)
        {
            SetWeaponTypeToInt(uiWeaponTypePopup.value);
        }
        else if (iWeaponGateWay == 1)
        {
            SetWeaponTypeToInt(uiCollectWeaponTypePopup.value);
        }
        SortWeapon();
    }

    private void InputWeaponData()
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        
        // Clears every bucket, then refills them. For gateway 0 it uses non-expired inventory
        // entries; for gateway 1 it uses the give-order list and skips locked catalog entries.
        for(int i = 0;i<sortWeaponIdx.Count;i++)
        {
            sortWeaponIdx[i].Clear();
        }

        if (iWeaponGateWay == 0)
        {
            for (int j = 0; j < user.WeaponInvenData.Count; ++j)
            {
                bool isExpiry = Util.IsExpiryItem(user.WeaponInvenData[j].itemcode);
                if (isExpiry)
                {
                    bool isExpired = (user.nowTime >= user.WeaponInvenData[j].enddate);
                    if (isExpired)
                    {
                        continue;
                    }
                }
                // A weapon of type None still goes into bucket (int)types+1 but is left out of
                // bucket 0.
                EWeaponType types = SFManager.ParseWeaponType(SFManager.GetItemtypeFromItemCode(user.WeaponInvenData[j].itemcode));
                if (types != EWeaponType.None)
                {
                    sortWeaponIdx[0].Add(j);
                }
                sortWeaponIdx[(int)types+1].Add(j);
            }
        }
        else if (iWeaponGateWay == 1)
        {
            // Reassigned here so the gateway 1 indices match the list that DrawWeaponItems and
            // _SortAllToInfo read.
            sortWeaponInfo = GetWeaponInfoForGiveOrder();
            for (int j = 0; j < sortWeaponInfo.Count; ++j)
            {
                dfItemInfo info = Core.Presenter.Get<GameFactory>().GetItemInfo(sortWeaponInfo[j].itemcode);
                if(info.isLock == true)
                {
                    continue;
                }

                EWeaponType types = SFManager.ParseWeaponType(SFManager.GetItemtypeFromItemCode(sortWeaponInfo[j].itemcode));
                if (types != EWeaponType.None)
                {
                    sortWeaponIdx[0].Add(j);
                }

                sortWeaponIdx[(int)types+1].Add(j);
            }
        }

        
    }

    /// <summary>
    /// 전체무기 보기 분류
    /// </summary>
    /// <returns></returns>
    private List<dfItemInfo> GetWeaponInfoForGiveOrder()
    {
        User user = Core.Singleton.Get<GameRegistry>().User;

        List<dfItemInfo> list_item = new List<dfItemInfo>();
        list_item.Clear();

        // Give order 0 returns the catalog list itself, not a copy. Order 1 keeps catalog weapons
        // the user owns, and order 2 keeps the ones the user does not own.
        if (weaponGiveOrder == 0)
        {
            return listWeaponInfo;
        }
        else if (weaponGiveOrder == 1)
        {
            for (int i = 0; i < listWeaponInfo.Count; ++i)
            {
                // Matches by substring: it takes the first inventory entry whose code contains the
                // catalog code and adds the factory info of that owned code rather than the
                // catalog entry.
                int index = user.WeaponInvenData.FindIndex((WeaponInven _info) => { return _info.itemcode.Contains(listWeaponInfo[i].itemcode); });
                if (index >= 0)
                {
                    list_item.Add(Core.Presenter.Get<GameFactory>().GetItemInfo(user.WeaponInvenData[index].itemcode));
                }
            }
        }
        else if (weaponGiveOrder == 2)
        {
            for (int i = 0; i < listWeaponInfo.Count; ++i)
            {
                list_item.Add(listWeaponInfo[i]);
            }

            // For each owned weapon, removes the first remaining catalog entry whose code contains
            // the owned code, so each owned entry removes at most one catalog entry.
            for (int i = 0; i < user.WeaponInvenData.Count; ++i)
            {
                int index = list_item.FindIndex((dfItemInfo _info) => { return _info.itemcode.Contains(user.WeaponInvenData[i].itemcode); });
                if (index >= 0)
                {
                    list_item.RemoveAt(index);
                }
            }
        }

        return list_item;
    }

    /// <summary>
    /// Scroll-view callback: each dataIndex is a position in the current bucket and is mapped to an
    /// inventory or sortWeaponInfo index before the row is filled. Any exception stops the loop and
    /// logs the row position.
    /// </summary>
    public void DrawWeaponItems(HM_ScrollGrid grid, poolingInfo[] drawInfo)            //그리드에 그린다.
    {
        int i = 0;
        try
        {
            for (i = 0; i < drawInfo.Length; ++i)
            {
                WH_WeaponItem script = drawInfo[i].uiObj.GetComponent<WH_WeaponItem>();
                int dataIdx = sortWeaponIdx[ShowWeaponType][drawInfo[i].dataIndex];
                
                if (iWeaponGateWay == 0)
                {
                    script.SetItem(listWeaponIsn[dataIdx], 1);
                }
                else if (iWeaponGateWay == 1)
                {
                    script.SetItem(sortWeaponInfo[dataIdx]);
                }
            }
        }
        catch
        {
            Debug.LogError("working error WeaponItems draw: " + i + "index");
        }
    }
    #endregion

    #region [ 정렬 ]
    private void SortWeapon()
    {
        // Dispatches to the sort for the current tab; while iWeaponGateWay is still -1, nothing
        // happens.
        if (iWeaponGateWay == 0)
        {
            SortWeaponIsIdx();
        }
        else if (iWeaponGateWay == 1)
        {
            SortWeaponIsInfo();
        }
    }
    private void defaultWeaponSort()
    {
        // Default priority: equipped first, then dispatched, then higher experience, then lower
        // factory index. GradeWeaponSort and QualityWeaponSort set this same order.
        WeaponSortType.Clear();
        WeaponSortType.Add(EUIWeaponSortType.Equip);        // 장착 여부
        WeaponSortType.Add(EUIWeaponSortType.Dispatch);     // 파견 여부
        WeaponSortType.Add(EUIWeaponSortType.WeaponLevel);  // 무기 레벨별
        WeaponSortType.Add(EUIWeaponSortType.FactoryIndex); // 무기 분류순
    }

    private void GradeWeaponSort()
    {
        WeaponSortType.Clear();
        WeaponSortType.Add(EUIWeaponSortType.Equip);        // 장착 여부
        WeaponSortType.Add(EUIWeaponSortType.Dispatch);     // 파견 여부
        WeaponSortType.Add(EUIWeaponSortType.WeaponLevel);  // 무기 레벨별
        WeaponSortType.Add(EUIWeaponSortType.FactoryIndex); // 무기 분류순
    }

    private void QualityWeaponSort()
    {
        WeaponSortType.Clear();
        WeaponSortType.Add(EUIWeaponSortType.Equip);        // 장착 여부
        WeaponSortType.Add(EUIWeaponSortType.Dispatch);     // 파견 여부
        WeaponSortType.Add(EUIWeaponSortType.WeaponLevel);  // 무기 레벨별
        WeaponSortType.Add(EUIWeaponSortType.FactoryIndex); // 무기 분류순
    }

    public void Click_WeaponType(string strSort)
    {
        // Popup callback with the chosen label; an unknown label leaves the filter unchanged but
        // still re-sorts.
        if(isInitToggle <1)
        {
            isInitToggle++;
            return;
        }
        SetWeaponTypeToInt(strSort);
        SortWeapon();
    }

    public void ToggleGradeOrder()
    {
        if (isInitToggle < 1)
        {
            isInitToggle++;
            return;
        }
        GradeWeaponSort();
        SortWeapon();
    }

    // 보유 무기 소트
    private int __cnt = 0;
    private int __ccnt = 0;
    private void SortWeaponIsIdx()
    {
        // With an empty inventory on the owned tab it returns before touching the scroll view, so
        // the grid keeps its previous count.
        if (iWeaponGateWay == 0 && Core.Singleton.Get<GameRegistry>().User.WeaponInvenData.Count <= 0)
        {
            return;
        }

        System.DateTime stTmp = System.DateTime.Now;

        __cnt = 0;
        __ccnt = 0;
        // Sorts only the bucket currently shown; the other buckets keep their fill order.
        sortWeaponIdx[ShowWeaponType].Sort(_SortAllToISN);

        StringBuilder str = new StringBuilder();
        str.Append("정렬된 인덱스: ");
        for (int i = 0; i < sortWeaponIdx[ShowWeaponType].Count; ++i)
        {
            str.Append(sortWeaponIdx[ShowWeaponType][i]);
            str.Append(", ");
        }

        str.Remove(str.Length - 2, 2);
        
        if (iWeaponGateWay == 0)
        {
            weaponScrollView.Init(sortWeaponIdx[ShowWeaponType].Count);
        }
        else if (iWeaponGateWay == 1)
        {
            weaponScrollView.Init(sortWeaponIdx[ShowWeaponType].Count);
        }
        // The saved position is applied once and then cleared, so later sorts start from the
        // scroll view's default position.
        if(stayWeaponX>=0)
        {
            weaponScrollView.RefreshForScroll(stayWeaponX, 0);
            stayWeaponX = -1;
        }

    }

    private void SortWeaponIsInfo() //전체무기
    {
        // Rebuilds the buckets first so a changed give order is picked up before sorting.
        InputWeaponData();
        if (iWeaponGateWay == 0 && Core.Singleton.Get<GameRegistry>().User.WeaponInvenData.Count <= 0)
        {
            return;
        }

        sortWeaponIdx[ShowWeaponType].Sort(_SortAllToInfo);

        if (iWeaponGateWay == 0)
        {
            weaponScrollView.Init(sortWeaponIdx[ShowWeaponType].Count);
        }
        else if (iWeaponGateWay == 1)
        {
            weaponScrollView.Init(sortWeaponIdx[ShowWeaponType].Count);
        }
    }

    public void Click_GiveOrder(string strGiveType)
    {
        // Popup callback for the acquired filter: ALL maps to give order 0, Acquired to 1 and
        // NotAcquired to 2; empty or unknown labels are ignored.
        if (string.IsNullOrEmpty(strGiveType))
            return;
        if (!popWeaponGetType.ContainsKey(strGiveType))
            return;

        if (popWeaponGetType[strGiveType] == EUIPOPWeaponGetType.ALL)
        {
            weaponGiveOrder = 0;
        }
        else if (popWeaponGetType[strGiveType] == EUIPOPWeaponGetType.NotAcquired)
        {
            weaponGiveOrder = 2;
        }
        else if (popWeaponGetType[strGiveType] == EUIPOPWeaponGetType.Acquired)
        {
            weaponGiveOrder = 1;
        }

        SortWeapon();
    }

    private void SetWeaponTypeToInt(string value)
    {
        
        // Maps a localized weapon type label to ShowWeaponType; empty or unknown labels keep the
        // current value.
        if (string.IsNullOrEmpty(value))
            return;
        if (!popWeaponType.ContainsKey(value))
            return;

        if (popWeaponType[value] == EUIPOPWeaponType.ALL)
        {
            ShowWeaponType = 0;
        }
        else if (popWeaponType[value] == EUIPOPWeaponType.Assult)
        {
            ShowWeaponType = 1;
        }
        else if (popWeaponType[value] == EUIPOPWeaponType.Machinegun)
        {
            ShowWeaponType = 2;
        }
        else if (popWeaponType[value] == EUIPOPWeaponType.Sniper)
        {
            ShowWeaponType = 3;
        }
        else if (popWeaponType[value] == EUIPOPWeaponType.Rocket)
        {
            ShowWeaponType = 4;
        }
    }

    private int _SortAllToISN(int a, int b)
    {
        // Comparator over inventory indices that returns the first non-zero result in
        // WeaponSortType order. Example: with a equipped and b not, false.CompareTo(true) is -1,
        // so a sorts first. If neither differs on equip or dispatch, exp 500 against 300 puts the
        // 500 weapon first.
        __cnt++;
        if (a == b)
        {
            return 0;
        }

        __ccnt++;
        int iResult = 0;
        User user = Core.Singleton.Get<GameRegistry>().User;

        WeaponInven info1 = user.WeaponInvenData[a];
        WeaponInven info2 = user.WeaponInvenData[b];
        // 무기 분류 할 필요 없음
        for (int i = 0; i < (int)EUIWeaponSortType.Count;++i)
        {
            if (WeaponSortType[i] == EUIWeaponSortType.Equip)
            {
                bool bEquip = Util.IsEquip(info1.isn);
                iResult = Util.IsEquip(info2.isn).CompareTo(bEquip);
            }
            else if (WeaponSortType[i] == EUIWeaponSortType.Dispatch)           // 창병단에 참여되어 있는 지 여부
            {
                bool bSquad1 = UIUtil.GetDispatchSlotForWeapon(info1.isn) > 0;
                iResult = (UIUtil.GetDispatchSlotForWeapon(info2.isn) > 0).CompareTo(bSquad1);
            }
            else if (WeaponSortType[i] == EUIWeaponSortType.WeaponLevel)    //경험치량 기준으로 순서 바꾸면 됨
            {
                iResult = info2.exp.CompareTo(info1.exp);
            }
            else if (WeaponSortType[i] == EUIWeaponSortType.FactoryIndex)
            {
                dfItemInfo item1 = Core.Presenter.Get<GameFactory>().GetItemInfo(info1.itemcode);
                dfItemInfo item2 = Core.Presenter.Get<GameFactory>().GetItemInfo(info2.itemcode);

                iResult = item1.iFactoryIndex.CompareTo(item2.iFactoryIndex);
            }

            if (iResult != 0)
            {
                break;
            }
        }
        return iResult;
    }

    private int CompareGunStar(WeaponInven aWeapon, WeaponInven bWeapon)
    {
        // Ascending by gun_star.
        int iResult = aWeapon.gun_star.CompareTo(bWeapon.gun_star);
        return iResult;
    }

    private int CompareWeaponLevel(WeaponInven aWeapon, WeaponInven bWeapon)
    {
        // Descending by exp, the same direction as the WeaponLevel key.
        return bWeapon.exp.CompareTo(aWeapon.exp);
    }

    private int CompareWeaponName(dfItemInfo aItem, dfItemInfo bItem)
    {
        // Ascending by factory index.
        return aItem.iFactoryIndex.CompareTo(bItem.iFactoryIndex);
    }

    private int _SortAllToInfo(int a, int b)
    {
        // Comparator over sortWeaponInfo indices: ascending buy_limit, with ties broken by
        // ascending factory index. Example: buy limits 1 and 3 put the 1 first whatever the
        // factory indices are.
        int iResult = 0;
        dfItemInfo aInfo = sortWeaponInfo[a];
        dfItemInfo bInfo = sortWeaponInfo[b];

        dfItemInfo aItem = Core.Presenter.Get<GameFactory>().GetItemInfo(aInfo.itemcode);
        dfItemInfo bItem = Core.Presenter.Get<GameFactory>().GetItemInfo(bInfo.itemcode);

        // 분류
        if (aItem.buy_limit.CompareTo(bItem.buy_limit) == 0)
        {
            iResult = aItem.iFactoryIndex.CompareTo(bItem.iFactoryIndex);
        }
        else
        {
            iResult = aItem.buy_limit.CompareTo(bItem.buy_limit);
        }

        return iResult;
    }
    #endregion

    
    private void AddSkinGrid()
    {
        // Rebuilds the skin grid from scratch. It removes existing entries, adds each non-expired
        // lobby character whose code starts with CZ, then repositions the grid and resets its
        // parent scroll view.
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        objSkinGrid.GetComponent<LobbyGrid>().DeleteAllChild();

        // 스킨 동적 생성 
        objSkinGrid.GetComponent<UIGrid>().transform.DetachChildren();
        foreach (var pair in Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers())
        {
            bool isExpiry = Util.IsExpiryItem(pair.Value.CharacterInvenData.itemcode);
            // Same expiry rule as the weapon lists: reaching the end date counts as expired.
            if(isExpiry && registry.nowTime >= pair.Value.CharacterInvenData.enddate)
            {
                continue;
            }
            // CZ 타입이 Skin이다.
            
            string itemtype = pair.Value.CharacterInvenData.itemcode.Substring(0, 2).ToUpper();
            if (itemtype == "CZ")
            {
                objSkinGrid.GetComponent<LobbyGrid>().AddWarehouseSkin(pair.Value.CharacterInvenData.isn);
            }
        }

        objSkinGrid.GetComponent<UIGrid>().Reposition();
        objSkinGrid.GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    #region [ 아이템 ]
    private void AddItemGrid()
    {

        // Collects serial numbers of displayable items in inventory order and sizes the item
        // scroll view to match.
        User user = Core.Singleton.Get<GameRegistry>().User;
        listItems.Clear();
        for (int i = 0; i < user.ItemInvenData.Count; ++i)
        {
            dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(user.ItemInvenData[i].itemCode);
            // Entries without factory info and practice items are never listed.
            if(item == null)
            {
                continue;
            }

            // 수련권 예외처리
            if(Util.IsPracticeSkill(item.iFactoryIndex))
            {
                continue;
            }

            string itemtype = item.itemcode.Substring(0, 2);

            // FZ items are listed only for this one factory index; other FZ items are left out.
            if (itemtype == "FZ"
                && item.iFactoryIndex == 6201)           //무기파편
            {
                listItems.Add(user.ItemInvenData[i].isn);
            }
            // An item that matches neither rule is not listed.
            if (itemtype == "FD"
                || itemtype == "FV"
                || itemtype == "FA"                     //어시스트 아이템
                || itemtype == "KZ"
                || itemtype == "TK"                     //포탄 아이템
                || itemtype == "EW")                 //만료 무기 재계약 상자
            {
                listItems.Add(user.ItemInvenData[i].isn);
            }

        }

        itemsScrollView.Init(listItems.Count);
    }

    // 인벤 부품
    public void CreateItems(HM_ScrollGrid _grid, int create_cnt)
    {
        // Scroll-view callback that adds create_cnt pooled rows to the items grid; it does nothing
        // before Awake.
        if (itemsLobbyGrid == null)
        {
            return;
        }

        for (int i = 0; i < create_cnt; ++i)
        {
            GameObject item = itemsLobbyGrid.AddItem();
            item.transform.parent = itemsLobbyGrid.transform;
        }
    }
    
    public void DrawItems(HM_ScrollGrid grid, poolingInfo[] drawInfo)            //그리드에 그린다.
    {
        // Maps each pooled row's dataIndex straight into listItems; an exception stops the loop
        // and logs the row position.
        int i = 0;
        try
        {
            for (i = 0; i < drawInfo.Length; ++i)
            {
                WH_Item script = drawInfo[i].uiObj.GetComponent<WH_Item>();
                script.SetItem(listItems[drawInfo[i].dataIndex]);
                
            }
        }
        catch
        {
            Debug.LogError("working error Items draw: " + i + "index");
        }
    }
    #endregion
    public void ClickWeaponBatchProcessing()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponBatchProcess);
    }
}
