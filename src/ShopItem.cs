/*
 * Draws one shop entry in a pooled scroll list. Draw looks up a dfShopInfo by the cell's data
 * index and SetItem caches its item code, factory index and count, fills name text and image, and
 * hands matching store info to the optional event controller. ItemBtnClick uses that cached data,
 * so SetItem must have run first; it checks purchasability, stores the purchase in SFManager and
 * opens the buy popup.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Protocol;

public class ShopItem : HM_ScrollObject
{


    public UILabel uiName;
    public UILabel uiCount;
    public UISprite uiImage;
    public UILabel uiImageCount;

    public GameObject objEvent;
    public GameObject objBonus;
    public GameObject objLastSail;
    public GameObject[] objMoneyIcon;
    public UILabel uiMoney;


    private string itemCode;
    private int factoryindex;
    private int count;
    public MarketBuyEventUI uiEvent;
    public BuyEventController uieventController;

    dfShopInfo info;

    /// <summary>
    /// Event controller is optional; when present it is initialised once here, before any SetEvents
    /// call from SetItem.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (uieventController == null) return;
        uieventController.Init();
    }

    public override void Draw(object data, poolingInfo drawData)
    {
        // The pooled data index is used directly as the factory key; a missing entry returns early
        // and the cell keeps its previous contents.
        var factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfShopInfo>(drawData.dataIndex);
        if (factoryItem == null)
        {
            return;
        }

        SetItem(factoryItem);
    }

    public void SetItem(dfShopInfo shopinfo)
    {
        info = shopinfo;
        itemCode = shopinfo.strItemCode;
        // Factory index comes from the item table entry matching the shop item code, not from the
        // shop entry itself.
        factoryindex = Util.ItemCodeToFactoryItem<dfItemInfo>(itemCode).iFactoryIndex;
        count = shopinfo.iItemCount;
        if (uiCount.text != null)
        {
            uiCount.text = shopinfo.strDescription;
        }
        uiImage.spriteName = shopinfo.strImageName;
        uiImageCount.text = shopinfo.iItemCount.ToString();

        stStoreInfo store = Core.Presenter.Get<SFManager>().GetStoreInfo(shopinfo.strItemCode, shopinfo.iItemCount);
        // Without store info, or without a controller, the controller keeps whatever events it was
        // last given.
        if (store == null) return;
        if (uieventController == null)
        {
            return;
        }
        uieventController.SetEvents(store);
    }

    public void ItemBtnClick()
    {
        // Nothing happens on a failed check; otherwise the cached entry, factory index and count
        // go to SFManager before the popup opens.
        bool canBuy = Util.IsCanBuyItem(info.strItemCode, info.iItemCount);
        if (!canBuy) return;
        Core.Presenter.Get<SFManager>().SetBuyItemId(info, factoryindex, count);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy);
    }
}
