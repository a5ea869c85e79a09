/*
 * Lists the weapons the player can pick, filtered and split by type, in a scroll view.
 * SetWeaponInventory rebuilds five lists of inventory indices and leaves out expired, equipped and
 * dispatched weapons: list 0 holds all remaining weapons and lists 1 to 4 hold one weapon type
 * each. The toggles choose which list is shown. SortWeaponIsIdx sorts that list with _SortAllToISN
 * and reinitialises the scroll view, whose draw callback maps each visible row back to the
 * inventory.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using System.Collections.Generic;

public class POP_WeaponSelect : PopUpPage
{

    private enum EUISortType
    {
        WeaponLevel=0,
        FactoryIndex,
        Count
    }

    
    public HM_ScrollView objWeaponInvenScrollView;
    public UIToggle[] uiWeaponInventoryToggle;
    /// <summary>
    /// Number of sort keys that _SortAllToISN tries, in order.
    /// </summary>
    private int sortTypeCount = (int)EUISortType.Count;
        

    /// <summary>
    /// Multiplies the level comparison: -1 sorts by exp from high to low and 1 from low to high; it
    /// is reset to -1 on each entry.
    /// </summary>
    private int WeaponLevelOrderType = -1;  // 1 : 오름차순  -1 : 내림차순
    private int iWeaponInven=0;
    private bool isInitWeaponLevelButton;    
    /// <summary>
    /// Scroll position to restore on the next sort; -1 means none is saved.
    /// </summary>
    private float stayWeaponY = -1;    
    /// <summary>
    /// 장비창 탭: 기본, 등급, 형식별 장비 리스트
    /// </summary>
    private List<List<int>> listWeaponIdx = new List<List<int>>(5);

    public override void EnterPopUp()
    {
        // The draw callback is registered only once, the first time the popup opens.
        if (objWeaponInvenScrollView.draw_func == null)
            objWeaponInvenScrollView.RegisterValues(
             objWeaponInvenScrollView.Grid,
             null,
             DrawWeaponInvenItems);

        WeaponLevelOrderType = -1;
        Util.InitRadioBtnControl(uiWeaponInventoryToggle, 0);
        SetWeaponInventory();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    private void SetWeaponInventory()
    {
        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
        //플레이어 보유 장비 리스트를 정렬한다.
        listWeaponIdx.Clear();
        // The lists are rebuilt from scratch on every entry, so they match the current inventory.
        for (int i = 0; i < 5; ++i)
        {
            listWeaponIdx.Add(new List<int>());
        }
        for (int i = 0; i < user.WeaponInvenData.Count; ++i)
        {
            bool isExpiry = Util.IsExpiryItem(user.WeaponInvenData[i].itemcode);
            if (isExpiry == true)
            {
                continue;
            }
            if (Util.IsEquip(user.WeaponInvenData[i].isn) == true)
            {
                continue;
            }
            if ( UIUtil.GetDispatchSlotForWeapon(user.WeaponInvenData[i].isn) > 0 ) //파견고용중이면 제외
            {
                continue;
            } 

            EWeaponType type = SFManager.ParseWeaponType(SFManager.GetItemtypeFromItemCode(user.WeaponInvenData[i].itemcode));
            // Type lists start at 1 because list 0 is the combined list; the weapon type's value
            // must be 0 to 3 to fit the five lists.
            int typeIdx = (int)type + 1;
            listWeaponIdx[0].Add(i);
            listWeaponIdx[typeIdx].Add(i);
        }
        ToggleWeaponInven();
    }

    public void StayWeaponView()
    {
        stayWeaponY = objWeaponInvenScrollView.newScrollPos;
    }
    
    //종류별
    public void ToggleWeaponInven()
    {
        // Each toggle that is on shows the list with the same index as the toggle.
        for(int i = 0; i < uiWeaponInventoryToggle.Length; ++i)
        {
            if(uiWeaponInventoryToggle[i].value == true)
            {
                SetWeaponInvenItems(i);
            }
        }
    }
    
    //레벨 순서
    public void ToggleWeaponLevel()
    {
        if (!isInitWeaponLevelButton)
        {
            // Awake Timing Invode Toggle Change Event  Prevent to flow
            isInitWeaponLevelButton = true;
            return;
        }

        // Flips the order, so -1 becomes 1 and the list is sorted again from low to high.
        WeaponLevelOrderType *= -1;
        SortItems();
    }

    private void SetWeaponInvenItems(int gateway)
    {
        iWeaponInven = gateway;
        SortItems();
    }

    private void SortItems()
    {    
        SortWeaponIsIdx();
    }

    private void SortWeaponIsIdx()
    {
        // With an empty inventory the lists are not sorted and the scroll view is not
        // reinitialised.
        if (Core.Singleton.Get<GameRegistry>().User.WeaponInvenData.Count <= 0)
            return;

        //현재 선택된 장비 카테고리 리스트에 대하여 정렬을 실시한다.
        listWeaponIdx[iWeaponInven].Sort(_SortAllToISN);
        objWeaponInvenScrollView.Init(listWeaponIdx[iWeaponInven].Count);
        
        // A position saved by StayWeaponView is applied once after the reinit and then discarded.
        if ( stayWeaponY >= 0.0f )
        {
            objWeaponInvenScrollView.RefreshForScroll(0.0f, stayWeaponY);
            stayWeaponY = -1.0f;
        }
     
    }

    private int _SortAllToISN(int a, int b)
    {
        // The lists hold distinct inventory indices, so equal arguments mean the same weapon.
        if (a == b)
        {
            return 0;
        }
        int result = 0;
        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
        WeaponInven aInven = user.WeaponInvenData[a];
        WeaponInven bInven = user.WeaponInvenData[b];
        bool aEquip = Util.IsEquip(aInven.isn);
        bool bEquip = Util.IsEquip(bInven.isn);

        // Equipped weapons come first; otherwise exp is compared first, and ties fall back to the
        // item code.
        if (aEquip == bEquip)
        {
            for (int i = 0; i < sortTypeCount; ++i)
            {
                EUISortType type = (EUISortType)i;
                if (type == EUISortType.WeaponLevel)
                {
                    result = CompareWeaponLevel(aInven, bInven);
                }
                else if (type == EUISortType.FactoryIndex)
                {
                    result = CompareWeaponName(aInven, bInven);
                }
                if (result != 0)
                    break;
            }
        }
        else
        {
            if (aEquip == true)
                return -1;
            else if (bEquip == true)
                return 1;
            else return 0;
        }

        return result;
    }

    private int CompareWeaponLevel(WeaponInven aWeapon, WeaponInven bWeapon)
    {
        // Example: exp 10 against 20 compares to -1; with the default order of -1 this becomes 1,
        // which puts the weapon with more exp first.
        return aWeapon.exp.CompareTo(bWeapon.exp) * WeaponLevelOrderType;
    }

    private int CompareWeaponName(WeaponInven aItem, WeaponInven bItem)
    {
        // Compares item codes from the third character on; a code shorter than two characters
        // would throw here.
        string asblcode = aItem.itemcode.Substring(2);
        string bsblcode = bItem.itemcode.Substring(2);
        return asblcode.CompareTo(bsblcode);
    }



    public void DrawWeaponInvenItems(HM_ScrollGrid grid, poolingInfo[] drawInfo)
    {
        int i = 0;
        try
        {
            Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
            for (i = 0; i < drawInfo.Length; ++i)
            {
                WH_WeaponItem item = drawInfo[i].uiObj.GetComponent<WH_WeaponItem>();
                // dataIndex is a row in the shown list, and it is turned into an inventory index
                // before drawing.
                int t = listWeaponIdx[iWeaponInven][drawInfo[i].dataIndex];
                item.SetItem(user.WeaponInvenData[t].isn, 4);
            }
        }
        catch
        {
            // Any exception stops drawing the remaining rows; the log gives the row where it
            // happened.
            Debug.LogError("working error Cartridge draw: " + i.ToString() + "index");
        }
    }
}
