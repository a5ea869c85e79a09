/*
 * Draws one character skin offered in the shop, with an owned marker. Draw fetches a dfShopInfo by
 * data index; SetItem caches code, factory index and count, fills icon and character name, sets
 * the owned flag from an inventory scan and passes store info to the optional event controller.
 * Update keeps rescanning each frame until ownership is found, so the marker appears once the skin
 * is acquired. ItemBtnClick refuses owned, non-expiring skins with a message and otherwise opens
 * the buy popup with the cached data.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Protocol;

public class SkinShopItem : HM_ScrollObject
{
    public UISprite uiSkinImage;
    public UILabel uiSkinName;

    public GameObject[] objMoneyIcon;
    public UILabel uiMoney;

    private string itemCode;
    private int factoryindex;
    private int count;

    dfShopInfo info;
    public GameObject objHave;
    public MarketBuyEventUI uiEvent;
    public BuyEventController uieventController;
    bool bHave;
    protected override void Awake()
    {
        base.Awake();

        if (uieventController == null) return;
        uieventController.Init();
    }

    public override void Draw(object data, poolingInfo drawData)
    {
        var factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfShopInfo>(drawData.dataIndex);
        if (factoryItem == null)
        {
            return;
        }

        SetItem(factoryItem);
    }

    public void SetItem(dfShopInfo shopinfo)
    {
        // Cleared first so a reused cell drops the previous entry's owned marker.
        objHave.SetActive(false);

        info = shopinfo;
        itemCode = shopinfo.strItemCode;
        factoryindex =Util.ItemCodeToFactoryItem<dfItemInfo>(itemCode).iFactoryIndex;
        count = shopinfo.iItemCount;

        var charinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryindex);
        // Icon and name both come from the factory index resolved from the item code.
        uiSkinImage.spriteName = UIUtil.GetCharIcon(factoryindex, "Shop");
        uiSkinName.text = charinfo.strCharacterName;

        // Reset so Update resumes polling for this entry until ownership is found.
        bHave = false;
        if(InvenCheck())
        {
            objHave.SetActive(true);
            bHave = true;
        }

        stStoreInfo store = Core.Presenter.Get<SFManager>().GetStoreInfo(shopinfo.strItemCode, shopinfo.iItemCount);
        if (store == null) return;
        if (uieventController == null)
        {
            return;
        }
        uieventController.SetEvents(store);
    }

    bool InvenCheck()
    {
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();

        foreach (var chararacter in Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers())
        {
            // Characters flagged as expiring whose end date has passed (nowTime at or after
            // enddate) are not counted as owned.
            if (chararacter.Value.IsExpiry && registry.nowTime >= chararacter.Value.CharacterInvenData.enddate)
            {
                continue;
            }

            // Ownership is a plain item code match against any lobby character.
            if (chararacter.Value.CharacterInvenData.itemcode == info.strItemCode)
            {
                return true;
            }
        }
        return false;
    }

    void Update()
    {
        // Once owned, scanning stops; bHave only returns to false through SetItem.
        if (bHave) return;
        if (InvenCheck())
        {
            objHave.SetActive(true);
            bHave = true;
        }
    }

    public void ItemBtnClick()
    {
        bool isExpiryItem = Util.IsExpiryItem(info.strItemCode);
        
        // Expiring items may be bought again while owned; only non-expiring owned ones show the
        // message.
        if (InvenCheck() && !isExpiryItem)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7083));
            return;
        }
        bool canBuy = Util.IsCanBuyItem(info.strItemCode, info.iItemCount);
        if (!canBuy) return;
        Core.Presenter.Get<SFManager>().SetBuyItemId(info, factoryindex, count);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy);
    }

    public void DetailViewBtnClick()
    {
        // The code and view position are stored on LobbyUI before the detail popup opens, which
        // reads them from there.
        LobbyUI.instance.strViewCharacterCode = itemCode;
        LobbyUI.instance.iPlaceView = 1;

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SkinDetailView);
    }
}
