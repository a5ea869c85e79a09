/*
 * Shows the contents and price of the package that SFManager holds as the current buy target. Init
 * finds the package definition whose item code matches that shop entry and copies its entries into
 * PackData. It then fills one slot per entry with name, count, image and grade sprite. It also
 * shows the currency icon and the price after any store discount. BuyBtnClick rechecks
 * purchasability with IsCanBuyItem before opening the POP_Buy popup.
 */
using Assets.Scripts.Cores;
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using Utility_Util = Assets.Scripts.Utility.Util;

public class PopPackageItemBuy : PopUpPage 
{
    [Serializable]
    public struct PackItem
    {
        public string itemcode;
        public int count;
    }
    [Serializable]
    public struct PackSlotItem
    {
        public UISprite uiImage;
        public UILabel uiCount;
        public UISprite uiGrade;        
        public UILabel uiName;
    }

    public GameObject[] objItem;  
    public PackSlotItem[] PackSlot;

    public GameObject[] objMoneyIcon;
    public UILabel uiMoney;

    /// <summary>
    /// Cleared and rebuilt on each Init.
    /// </summary>
    private List<PackItem> PackData = new List<PackItem>();

    void Awake()
    {
        bPopUpOpen = true;
    }
    public override void EnterPopUp()
    {
        this.Init();
    }
    public override void ClosePopUp()
    {
        base.ClosePopUp();        
    }
    void Init()
    {
        var curShop = Core.Presenter.Get<SFManager>().GetBuyItemShopInfo();
        var itor = Core.Presenter.Get<GameFactory>().GetEnumerator<dfItemPackageInfo>();
        var packsize = 0;

        this.PackData.Clear();
        
        // Linear scan that stops at the first matching package. With no match PackData stays empty
        // and every slot is hidden.
        while (itor.MoveNext())
        {
            if (itor.Current != null)
            {
                var ItemInfo = ((dfItemPackageInfo)(itor.Current));
                if (curShop.strItemCode == ItemInfo.itemcode)
                {
                    packsize = ItemInfo.PackageData.Length;
                    for (int i = 0; i < packsize; ++i)
                    {
                        PackItem item = new PackItem();
                        item.itemcode = ItemInfo.PackageData[i].itemcode;
                        item.count = ItemInfo.PackageData[i].count;

                        this.PackData.Add(item);
                    }
                    break;
                }
            }
        }
        for (int i = 0; i < objItem.Length; ++i)
        {
            objItem[i].SetActive(false);
        }

        // Entry i fills objItem[i] and PackSlot[i], so both arrays need at least PackData.Count
        // elements.
        for (int i = 0; i < PackData.Count; ++i)
        {
            objItem[i].SetActive(true);
            var factoryItem = Core.Presenter.Get<GameFactory>().GetItemInfo(this.PackData[i].itemcode);

            PackSlot[i].uiName.text = factoryItem.strRepresentName;
            PackSlot[i].uiCount.text = this.PackData[i].count.ToString();
            PackSlot[i].uiImage.spriteName = factoryItem.itemimage;
            
            // Items with an empty grade colour get the gray sprite.
            if (factoryItem.itemgradecolor == string.Empty)
            {
                PackSlot[i].uiGrade.spriteName = "Color_Gray";
            }
            else
            {
                PackSlot[i].uiGrade.spriteName = factoryItem.itemgradecolor;
            }
        }  
        for (int i = 0; i < objMoneyIcon.Length; ++i)
        {
            objMoneyIcon[i].SetActive(false);
        }
        // Sell type 0 shows no icon. Otherwise the icon index is the type minus one, e.g. type 2
        // shows objMoneyIcon[1].
        if (curShop.iSellType != 0)
        {
            objMoneyIcon[curShop.iSellType - 1].SetActive(true);
        }

        int price = 0;
        stStoreInfo storeinfo = Core.Presenter.Get<SFManager>().GetStoreInfo(curShop.strItemCode, curShop.iItemCount);
        if (storeinfo != null)
        {
            // discount_rate is a percentage. A price of 1000 at 15 gives 1000 - 150 = 850, and 999
            // at 15 gives 849.15, which the cast truncates to 849.
            price = (int)(curShop.iSellPrice - (curShop.iSellPrice * (storeinfo.discount_rate * 0.01f)));
        }
        else
        {
            price = (int)curShop.iSellPrice;
        }
        uiMoney.text = price.ToString();
    }
    public void BuyBtnClick()
    {
        var nowShopInfo = Core.Presenter.Get<SFManager>().GetBuyItemShopInfo();

        // When the item cannot be bought, this returns without opening the buy popup.
        if(Utility_Util.IsCanBuyItem(nowShopInfo.strItemCode, nowShopInfo.iItemCount) == false)
        {
            return;
        }
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy);       
    }
}
