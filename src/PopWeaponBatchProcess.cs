/*
 * Lists the player's weapons that can be batch-sold, lets the user toggle a selection, and hands
 * that selection to the sale and disassemble pop-ups. EnterPopUp and UpdateBatchProcess rebuild
 * the grid. SetSaleWeaponGrid filters inventory indices, sorts them with _SortSaleToISN by the key
 * priority in WeaponSortType, and refreshes the scroll view, whose DrawSaleItems callback paints
 * each slot and its select mark. CheckWeaponList toggles entries in SelectWeaponList and keeps
 * iSelectCount, the count label and iSaleMoney in step. The static instance exposes the count, the
 * money and each entry's isn and item code to PopWeaponBatchSale, which reads them while selling.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopWeaponBatchProcess : PopUpPage
{
    /// <summary>
    /// Set by the first Awake only; the sale pop-up reaches the current selection through it.
    /// </summary>
    public static PopWeaponBatchProcess instance = null;

    public HM_ScrollView saleScrollView;
    public HM_ScrollGrid saleScrollGrid;
    public GameObject objWeaponSaleGrid;

    public UILabel uiSelectCount;

    /// <summary>
    /// Sort keys, each compared ascending; the order in which they apply comes from WeaponSortType,
    /// not from these values.
    /// </summary>
    enum EUISortType
    {
        GunStar = 0, // 등급
        WeaponLevel,
        OriginStar, // 최초 등급
        FactoryIndex, // 총 이름 순
        Count,
    };
    /// <summary>
    /// Tie-break order for _SortSaleToISN: the first key that gives a non-zero comparison decides.
    /// </summary>
    List<EUISortType> WeaponSortType = new List<EUISortType>();

    int iSelectCount = 0;
    int iSaleMoney = 0;

    [System.Serializable]
    public struct SelectWeaponData
    {
        public long isn;
        public string itemcode;
        public GameObject objWeaponItem;
    }

    /// <summary>
    /// Selected weapons in pick order; objWeaponItem keeps the grid slot so its select mark can be
    /// turned off on removal or clear.
    /// </summary>
    List<SelectWeaponData> SelectWeaponList = new List<SelectWeaponData>();

    /// <summary>
    /// Grade filters for IsAcceptWeaponGrade: a true flag admits gun star 1, 2 or 3 respectively,
    /// and all false admits every grade.
    /// </summary>
    bool bGradeCheckA = false;
    bool bGradeCheckB = false;
    bool bGradeCheckC = false;

    public int GetSelectCount { get { return iSelectCount; } }
    public int GetTotalSaleMoney { get { return iSaleMoney; } }
    public int WeaponListSize { get { return SelectWeaponList.Count; } }

    void Awake()
    {
        if (instance == null)
            instance = this;

        bPopUpOpen = true;
    }

    /// <summary>
    /// The scroll view is bound to DrawSaleItems before SetSaleWeaponGrid runs, because the grid
    /// build ends in a Refresh that draws through that callback.
    /// </summary>
    public override void EnterPopUp()
    {
        defaultWeaponSort();

        saleScrollView.Init(0, saleScrollGrid, null, DrawSaleItems);
        SetSaleWeaponGrid();

        // ClearWeaponList returns early on an empty list and then skips its own money reset, so
        // the reset below is still needed.
        ClearWeaponList();
        iSelectCount = SelectWeaponList.Count;
        uiSelectCount.text = iSelectCount.ToString();
        iSaleMoney = 0;
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    /// <summary>
    /// Rebuilds the grid from the current inventory and drops the whole selection, since selected
    /// isns may no longer be in the inventory.
    /// </summary>
    public void UpdateBatchProcess()
    {
        SetSaleWeaponGrid();

        ClearWeaponList();
        iSelectCount = SelectWeaponList.Count;
        uiSelectCount.text = iSelectCount.ToString();
        iSaleMoney = 0;
    }

    /// <summary>
    /// Collects inventory indices, not isns, of weapons that are not expired, not in use per
    /// IsEquip, and pass CanBatchProcess in sale mode; the comparer and the draw callback both
    /// index WeaponInvenData with these values.
    /// </summary>
    void SetSaleWeaponGrid()
    {
        SaleWeaponSort();

        User user = Core.Singleton.Get<GameRegistry>().User;

        List<int> SaleItems = new List<int>();
        SaleItems.Clear();
        for (int i = 0; i < user.WeaponInvenData.Count; ++i)
        {
            bool bExpiryItem = Util.IsExpiryItem(user.WeaponInvenData[i].itemcode);
            if (bExpiryItem)
                continue;

            if (IsEquip(user.WeaponInvenData[i].isn))
                continue;

            if (CanBatchProcess(user.WeaponInvenData[i].isn, true))
                SaleItems.Add(i);
        }

        saleScrollView.sortList.Clear();
        for (int i = 0; i < SaleItems.Count; ++i)
            saleScrollView.sortList.Add(SaleItems[i]);

        SortSaleWeaponIsIdx();
    }

    /// <summary>
    /// Treats each dataIndex as an index into WeaponInvenData and restores the select mark from the
    /// selection, so recycled slots stay correct while scrolling.
    /// </summary>
    public void DrawSaleItems(HM_ScrollGrid grid, poolingInfo[] drawInfo)
    {
        int i = 0;

        try
        {
            User user = Core.Singleton.Get<GameRegistry>().User;
            for (i = 0; i < drawInfo.Length; ++i)
            {
                WH_WeaponItem drawSlot = drawInfo[i].uiObj.GetComponent<WH_WeaponItem>();
                int drawIndex = drawInfo[i].dataIndex;

                long isn = user.WeaponInvenData[drawIndex].isn;

                drawSlot.SetItem(isn, 2);
                drawSlot.ControlSelectMark(IsInList(isn));
            }
        }
        catch
        {
            // Any exception ends this draw pass; the log reports the loop position and that
            // entry's data index.
            Debug.LogError("working error draw: " + i + "index / " + drawInfo[i].dataIndex);
        }
    }

    void defaultWeaponSort()
    {
        WeaponSortType.Clear();

        WeaponSortType.Add(EUISortType.GunStar);
        WeaponSortType.Add(EUISortType.OriginStar);
        WeaponSortType.Add(EUISortType.WeaponLevel);
        WeaponSortType.Add(EUISortType.FactoryIndex);
    }

    void SaleWeaponSort()
    {
        WeaponSortType.Clear();

        WeaponSortType.Add(EUISortType.GunStar);
        WeaponSortType.Add(EUISortType.OriginStar);
        WeaponSortType.Add(EUISortType.WeaponLevel);
        WeaponSortType.Add(EUISortType.FactoryIndex);
    }

    void DissassembleWeaponSort()
    {
        WeaponSortType.Clear();

        WeaponSortType.Add(EUISortType.GunStar);
        WeaponSortType.Add(EUISortType.OriginStar);
        WeaponSortType.Add(EUISortType.FactoryIndex);
    }

    /// <summary>
    /// Skips sorting and refresh when the inventory is empty; otherwise sorts the index list in
    /// place and refreshes the view with its count.
    /// </summary>
    void SortSaleWeaponIsIdx()
    {
        if (Core.Singleton.Get<GameRegistry>().User.WeaponInvenData.Count <= 0)
            return;

        saleScrollView.sortList.Sort(_SortSaleToISN);

        saleScrollView.Refresh(saleScrollView.sortList.Count);
    }

    /// <summary>
    /// Comparer over inventory indices. Equipped weapons per Util.IsEquip come first; otherwise
    /// keys apply in WeaponSortType order. Example with the default order: star 2 against star 3
    /// gives -1 from GunStar and stops; equal stars and equal buy_limit move on to exp.
    /// </summary>
    int _SortSaleToISN(int a, int b)
    {
        // An index compared with itself is equal without any lookups.
        if (a == b)
            return 0;

        int iCompare = 0;
        User user = Core.Singleton.Get<GameRegistry>().User;
        WeaponInven weaponA = user.WeaponInvenData[a];
        WeaponInven weaponB = user.WeaponInvenData[b];
        dfItemInfo fItemA = Core.Presenter.Get<GameFactory>().GetItemInfo(weaponA.itemcode);
        dfItemInfo fItemB = Core.Presenter.Get<GameFactory>().GetItemInfo(weaponB.itemcode);

        bool bEquipA = Util.IsEquip(weaponA.isn);
        bool bEquipB = Util.IsEquip(weaponB.isn);
        if (bEquipA == bEquipB)
        {
            for (int i = 0; i < WeaponSortType.Count; i++)
            {
                if (WeaponSortType[i] == EUISortType.GunStar)
                    iCompare = CompareGunStar(weaponA, weaponB);
                else if (WeaponSortType[i] == EUISortType.WeaponLevel)
                    iCompare = CompareWeaponLevel(weaponA, weaponB);
                else if (WeaponSortType[i] == EUISortType.OriginStar)
                    iCompare = CompareWeaponOrigonGrade(fItemA, fItemB);
                else if (WeaponSortType[i] == EUISortType.FactoryIndex)
                    iCompare = CompareWeaponName(fItemA, fItemB);

                if (iCompare != 0)
                    break;
            }
        }
        else
        {
            if (bEquipA == true)
                return -1;
            else if (bEquipB == true)
                return 1;
        }
        // If every key ties, this returns 0, and List.Sort is not stable, so tied weapons may come
        // out in any order.
        return iCompare;
    }

    /// <summary>
    /// Ascending by gun_star, so lower stars are listed first.
    /// </summary>
    private int CompareGunStar(WeaponInven aWeapon, WeaponInven bWeapon)
    {
        int iCompare = aWeapon.gun_star.CompareTo(bWeapon.gun_star);

        if (iCompare == 0)
            return iCompare;

        return iCompare;
    }

    /// <summary>
    /// Level is ordered by raw exp, not by a level number.
    /// </summary>
    private int CompareWeaponLevel(WeaponInven aWeapon, WeaponInven bWeapon)
    {
        return aWeapon.exp.CompareTo(bWeapon.exp);
    }

    /// <summary>
    /// The original grade is read from the item table's buy_limit field.
    /// </summary>
    private int CompareWeaponOrigonGrade(dfItemInfo aItem, dfItemInfo bItem)
    {
        int iCompare = aItem.buy_limit.CompareTo(bItem.buy_limit);

        if (iCompare == 0)
            return iCompare;

        return iCompare;
    }

    /// <summary>
    /// Orders by the item table's factory index rather than by any text.
    /// </summary>
    private int CompareWeaponName(dfItemInfo aItem, dfItemInfo bItem)
    {
        return aItem.iFactoryIndex.CompareTo(bItem.iFactoryIndex);
    }

    /// <summary>
    /// True if the weapon is in use by another user slot per IsEquip_InEtcUser, sits in a dispatch
    /// slot (index 0 or above), or is equipped by the master lobby player; a null master player
    /// counts as not equipped.
    /// </summary>
    bool IsEquip(long isn)
    {
        if (Core.Singleton.Get<GameRegistry>().IsEquip_InEtcUser(isn))
            return true;

        if (UIUtil.GetDispatchSlotForCharacter(isn) >= 0)
            return true;

        // 장착아이템
        LobbyPlayer curPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        if (curPlayer != null)
        {
            if (curPlayer.IsEquip(isn) == true)
                return true;
        }
        return false;
    }

    /// <summary>
    /// With sale true, only the cart and grade checks run; with sale false, a weapon above level 1
    /// or with any part above level 1 is also rejected. Any non-zero weaponCartIsn entry rejects
    /// the weapon.
    /// </summary>
    bool CanBatchProcess(long isn, bool sale)
    {
        WeaponSpec spec = Core.Presenter.Get<SFManager>().GetWeaponSpec(isn);

        if (sale == false)
        {
            if (int.Parse(spec.weaponLevel) > 1)
                return false;

            int iPartsLevel = 0;
            if (sale == false)
            {
                for (int i = 0; i < spec.weaponInfo.partsInfo.Length; i++)
                {
                    iPartsLevel = Core.Presenter.Get<SFManager>().GetWeaponPartLevelFromIndex(spec.isn, i);

                    if (iPartsLevel > 1)
                        return false;
                }
            }
        }

        for (int i = 0; i < spec.weaponCartIsn.Length; i++)
        {
            if (spec.weaponCartIsn[i] != 0)
                return false;
        }

        if (IsAcceptWeaponGrade(spec) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Example: only B checked gives the list [2], so only weaponGunStar 2 passes.
    /// </summary>
    bool IsAcceptWeaponGrade(WeaponSpec spec)
    {
        if (bGradeCheckA == false &&
            bGradeCheckB == false &&
            bGradeCheckC == false)
            return true;

        List<int> gradeList = new List<int>();

        if (bGradeCheckA == true)
            gradeList.Add(1);

        if (bGradeCheckB == true)
            gradeList.Add(2);

        if (bGradeCheckC == true)
            gradeList.Add(3);

        for (int i = 0; i < gradeList.Count; i++)
        {
            if (gradeList[i] == spec.weaponGunStar)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Toggle: a weapon already selected is removed instead. Otherwise it is appended and gun star
    /// × 1000 is added to iSaleMoney, e.g. star 3 adds 3000; obj must carry a WH_WeaponItem.
    /// </summary>
    public void CheckWeaponList(long isn, string itemcode, GameObject obj)
    {
        if (IsInList(isn))
        {
            DelWeaponList(isn);
            return;
        }

        SelectWeaponData data;
        data.isn = isn;
        data.itemcode = itemcode;
        data.objWeaponItem = obj;

        obj.GetComponent<WH_WeaponItem>().ControlSelectMark(true);

        SelectWeaponList.Add(data);

        iSelectCount = SelectWeaponList.Count;
        uiSelectCount.text = iSelectCount.ToString();

        WeaponSpec spec = Core.Presenter.Get<SFManager>().GetWeaponSpec(isn);
        iSaleMoney += (spec.weaponGunStar * 1000);
    }

    bool IsInList(long isn)
    {
        if (SelectWeaponList.Count <= 0)
            return false;

        for (int i = 0; i < SelectWeaponList.Count; ++i)
        {
            if (isn == SelectWeaponList[i].isn)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Reverses CheckWeaponList: clears the slot mark, removes the entry and subtracts the same
    /// star × 1000; CheckWeaponList calls it only after IsInList succeeds.
    /// </summary>
    void DelWeaponList(long isn)
    {
        if (SelectWeaponList.Count <= 0)
            return;

        int iDel = 0;
        for (int i = 0; i < SelectWeaponList.Count; ++i)
        {
            if (isn == SelectWeaponList[i].isn)
            {
                iDel = i;
                break;
            }
        }

        SelectWeaponList[iDel].objWeaponItem.GetComponent<WH_WeaponItem>().ControlSelectMark(false);
        SelectWeaponList.RemoveAt(iDel);

        iSelectCount = SelectWeaponList.Count;
        uiSelectCount.text = iSelectCount.ToString();

        WeaponSpec spec = Core.Presenter.Get<SFManager>().GetWeaponSpec(isn);
        iSaleMoney -= (spec.weaponGunStar * 1000);
    }

    /// <summary>
    /// Turns off every selected slot's mark before clearing, then zeroes the count, label and money
    /// together.
    /// </summary>
    public void ClearWeaponList()
    {
        if (SelectWeaponList.Count <= 0)
            return;

        for (int i = 0; i < SelectWeaponList.Count; ++i)
            SelectWeaponList[i].objWeaponItem.GetComponent<WH_WeaponItem>().ControlSelectMark(false);

        SelectWeaponList.Clear();

        iSelectCount = SelectWeaponList.Count;
        uiSelectCount.text = iSelectCount.ToString();

        iSaleMoney = 0;
    }

    /// <summary>
    /// The index follows SelectWeaponList order; PopWeaponBatchSale walks 0 up to WeaponListSize -
    /// 1.
    /// </summary>
    public long GetWeaponListIsn(int index)
    {
        return SelectWeaponList[index].isn;
    }

    public string GetWeaponListCode(int index)
    {
        return SelectWeaponList[index].itemcode;
    }

    /// <summary>
    /// The sale confirmation opens only when _Check_Process passes.
    /// </summary>
    public void SaleBtnClick()
    {
        bool bCheck = _Check_Process();

        if (bCheck == false)
            return;

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponBatchSale);
    }

    /// <summary>
    /// Fails on an empty selection or when Util.Check_ImpossibleChangeWeapon returns false for the
    /// user and the selected isns, with true passed as its flag.
    /// </summary>
    bool _Check_Process()
    {
        if (iSelectCount <= 0)
            return false;

        List<long> arrWeaponISN = new List<long>();
        arrWeaponISN.Clear();

        for (int i = 0; i < SelectWeaponList.Count; ++i)
            arrWeaponISN.Add(SelectWeaponList[i].isn);

        // 판매 불가능한 상태인지 체크
        if (!Util.Check_ImpossibleChangeWeapon(Core.Singleton.Get<GameRegistry>().User, true, arrWeaponISN.ToArray()))
            return false;

        return true;
    }

    /// <summary>
    /// Needs only a non-empty selection; no further check runs before the disassemble pop-up opens.
    /// </summary>
    public void DisassembleBtnClick()
    {
        if (iSelectCount <= 0)
            return;

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponBatchDisassemble);
    }
}
