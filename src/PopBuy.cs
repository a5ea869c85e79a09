/*
 * Confirmation popup for buying one shop item, filled from either the promotion data or the
 * regular shop data, depending on SFManager.isBuyPromotion. A buy click goes through an optional
 * buff-item warning, then a guard against double submission and a blocking overlay, then BuyItem.
 * Items with a store product ID go to Android or iOS in-app purchase. Others are checked against
 * the user's currency and routed by item-code prefix to the mercenary, package or plain item
 * request. Each success path refreshes the lobby, shows a message and runs the stored ActionFunc.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Utility;
using Protocol;

public class PopBuy : PopUpPage
{
    public UIButton[] uiBtn;

    /// <summary>
    /// Set on the first confirmed click and reset only when the popup is entered again, so repeat
    /// clicks while a request is running are ignored.
    /// </summary>
    bool bBuyClick = false;

    public UILabel uiName;
    public UILabel uiMoney;
    public UISprite uiIcon;
    public UILabel uiIconName;

    private int sellType;    //0:꽝 1:골드 2:쨈 3:현금
    /// <summary>
    /// Discounted price shown in the label; BuyItem also uses it for the balance check.
    /// </summary>
    private float price;
    /// <summary>
    /// BuyItem reads the first two characters as a route prefix, so it must hold at least two
    /// characters by then, or Substring throws.
    /// </summary>
    private string itemcode = string.Empty;

    private void Awake()
    {
        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        bBuyClick = false;

        if (Core.Presenter.Get<SFManager>().isBuyPromotion)
        {
            SetPromotionItem();
        }
        else
        {
            SetItem();
        }
    }

    public override void EnterPopUp(ProcessAction Func)
    {
        bBuyClick = false;
        // Stores the callback directly instead of calling the base overload; EndBuy invokes it
        // after a successful purchase.
        ActionFunc = Func;

        if (Core.Presenter.Get<SFManager>().isBuyPromotion)
        {
            SetPromotionItem();
        }
        else
        {
            SetItem();
        }
    }

    public void SetPromotionItem()
    {
        stBuyInfo info = Core.Presenter.Get<SFManager>().GetBuyItemInfo();
        stStoreInfo info1 = Core.Presenter.Get<SFManager>().GetStoreInfo(info.iItemIndex, info.iItemCount);
        // sellType is the integer form that the balance check in BuyItem compares against SELLTYPE
        // values.
        sellType = UIUtil.SellTypeToInt(info1.selltype); 
        itemcode = "FT" + string.Format("{0:5D}", info1.itemid);
        uiName.text = info.itemName;
        // Discount is a percentage: price 1000 with discount_rate 20 gives 1000 - 1000 * 0.2 =
        // 800.
        price = info1.price - (info1.price * ((float)info1.discount_rate * 0.01f));

        // A price of zero or less shows language string 404 instead of a number; iOS keeps up to
        // two decimals (1.99 shows as "1.99"), and other markets round to a whole number with
        // group separators (12000 shows as "12,000").
        if(price <= 0)
            uiMoney.text = Util.GetStringLanguageTable(404);
        else if (info1.market_code == (int)Market_Code.iOS)
            uiMoney.text = string.Format("{0:#,##0.##}", price);
        else
            uiMoney.text = string.Format("{0:n0}", price);

        // Switches on the raw sell-type letter; any letter outside G, J, C and F leaves the icon
        // label unchanged.
        switch (info1.selltype)
        {
            case "G":
                uiIconName.text = "GOLD";
                break;
            case "J":
                uiIconName.text = "GEM";
                break;
            case "C":
                uiIconName.text = "KRW";
                break;
            case "F":           //명예 포인트
                uiIconName.text = "HONOR";
                break;
        }
    }
    public void SetItem()
    {
        dfShopInfo info = Core.Presenter.Get<SFManager>().GetBuyItemShopInfo();
        stStoreInfo info1 = Core.Presenter.Get<SFManager>().GetStoreInfo(info.strItemCode, info.iItemCount);
        // Regular items take their code straight from the shop entry, which decides the prefix
        // route in BuyItem.
        itemcode = info.strItemCode;
        sellType = UIUtil.SellTypeToInt(info1.selltype);
        uiName.text = info.strDescription;
        price = info1.price - (info1.price * ((float)info1.discount_rate * 0.01f));

        if (price <= 0)
            uiMoney.text = Util.GetStringLanguageTable(404);
        else if (info1.market_code == (int)Market_Code.iOS)
            uiMoney.text = string.Format("{0:#,##0.##}", price);
        else
            uiMoney.text = string.Format("{0:n0}", price);

        // Same label mapping as in SetPromotionItem, but this one switches on the converted
        // integer sell type.
        switch (sellType)
        {
            case (int)SELLTYPE.GOLD:
                uiIconName.text = "GOLD";
                break;
            case (int)SELLTYPE.GREEO:
                uiIconName.text = "GEM";
                break;
            case (int)SELLTYPE.WON:
                uiIconName.text = "KRW";
                break;
            case (int)SELLTYPE.POINT:           //명예 포인트
                uiIconName.text = "HONOR";
                break;
        }
    }

    public override void ClosePopUp()
    {
        // Reset before the base close, so the next opening of the popup defaults to the regular
        // shop item.
        Core.Presenter.Get<SFManager>().isBuyPromotion = false;

        base.ClosePopUp();
    }

    public void BuyBtnClick()
    {
        stBuyInfo info = Core.Presenter.Get<SFManager>().GetBuyItemInfo();
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(info.iItemIndex);
        // Buff items first show confirmation step 9, which runs _BuyBtnClick as its callback;
        // other items buy at once.
        if (Util.IsBuffItem(item.itemcode) == true)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MessageStep, _BuyBtnClick, 9);
        }
        else
        {
            _BuyBtnClick();
        }
    }

    private void _BuyBtnClick()
    {
        if (bBuyClick == true) return;
        bBuyClick = true;
        // The overlay blocks input until a result arrives; each result path below then calls
        // PopUpClose twice, once for this overlay and once more for the popup beneath it.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
        BuyItem();
    }

    void EndBuy()
    {
        if (ActionFunc != null)
        {
            ActionFunc();
        }
    }

    private void BuyItem()
    {
        stBuyInfo info = Core.Presenter.Get<SFManager>().GetBuyItemInfo();
        // With no pending purchase, one close is done and message 7041 is shown.
        if (info == null)
        {
            GlobalUI.instance.PopUpClose();
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7041));
            return;
        }

        Debug.Log("FindstBuyInfo = " + info.itemName);
        stStoreInfo info1 = Core.Presenter.Get<SFManager>().GetStoreInfo(info.iItemIndex, info.iItemCount);

        // No matching store entry: the popup is closed, message 7042 is shown and the lobby page
        // is refreshed.
        if (info1 == null)
        {
            GlobalUI.instance.PopUpClose();
            ClosePopUp();
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7042));

            LobbyUI.instance.UpdatePage();
            return;
        }
        // A non-empty product ID marks a store-billed item; only the Android and iOS market codes
        // start a request here.
        if (info.strProductID.Length >= 1)
        {
            if (info.marketCode == (int)Market_Code.Android)
            {
                StartCoroutine(Core.Presenter.Get<SFManager>().RequestPurchaseItem_Android(info, (stResult_IAB_Flow ret) =>
                {
                    if (ret.bSuccess == false)
                    {
                        Debug.LogError("결제 실패\n" + ret.strMsg);

                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();
                        // P2U message 3 shows 7045 and Google code -1005 shows 7049; other
                        // failures show 7047 with the Google code appended.
                        if (ret.nP2U_MsgNo == 3)
                        {
                            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7045));
                        }
                        else if(ret.nGoogle_Code == -1005)
                        {
                            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7049));
                        }
                        else
                        {
                            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7047) + "(errcode: " + ret.nGoogle_Code + ")");
                        }
                    }
                    else
                    {
                        // Runs before the lobby refresh, so promotion state is cleared before
                        // UpdatePage rebuilds the shop.
                        Check_PromotionShop();

                        LobbyUI.instance.MatchingUserInfo();

                        //상점정보
                        LobbyUI.instance.UpdatePage();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();

                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7048));

                        EndBuy();
                    }
                }));
            }
            else if (info.marketCode == (int)Market_Code.iOS)
            {
                StartCoroutine(Core.Presenter.Get<SFManager>().RequestPurchaseItem_iOS(info, (bool bSuccess, int errorCode, string errorMessage, string tID, int itemIndex, int itemCount, string TransactionIdentifier, string ProductIdentifier, string Receipt) =>
                {
                    if (bSuccess == false)
                    {
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();
                        // Error code 2 shows 7049 with no extra text; other codes show 7047 with
                        // the store's message and code appended.
                        if (errorCode == 2)
                        {
                            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7049));
                        }
                        else
                        {
                            Debug.LogError("결제 실패\n에러메세지: " + errorMessage + "\n에러코드(" + errorCode + ")");
                            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7047) + "NNErrorMsg: " + errorMessage + "NNErrorCode(" + errorCode + ")");
                        }
                    }
                    else
                    {
                        Check_PromotionShop();

                        LobbyUI.instance.MatchingUserInfo();

                        //상점정보
                        LobbyUI.instance.UpdatePage();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();

                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7048));

                        EndBuy();
                    }
                }));
            }
        }
        else
        {
            // A result other than "1" means the user cannot afford the price; after closing the
            // overlay and popup, a message that depends on the currency is shown.
            if (UIUtil.CheckUserCash(sellType, (int)price) != "1")
            {
                GlobalUI.instance.PopUpClose();
                GlobalUI.instance.PopUpClose();

                if (sellType == (int)SELLTYPE.GOLD)
                {
                    // Message steps 5 (gold) and 4 (gems) carry a callback that leads to the
                    // market page; honour points and other currencies only get a message.
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MessageStep, MoveBuyGoldPopup, 5);
                }
                else if (sellType == (int)SELLTYPE.GREEO)
                {
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MessageStep, MoveBuyJewelPopup, 4);
                }
                else if (sellType == (int)SELLTYPE.POINT)           //명예 포인트
                {
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7050));
                }
                else
                {
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7051));
                }

                return;
            }
            // The prefix picks the request: "CY" buys a mercenary, "FT" buys a package by index
            // and count, and anything else is a plain item purchase.
            if (itemcode.Substring(0, 2) == "CY")
            {
                StartCoroutine(Core.Presenter.Get<SFManager>().RequestBuyMercenary((bool bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        Debug.Log("PopBuy.BuyBtnClick() 실패");
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7052));
                    }
                    else
                    {
                        Check_PromotionShop();

                        LobbyUI.instance.MatchingUserInfo();

                        //상점정보
                        LobbyUI.instance.UpdatePage();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();

                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7048));

                        EndBuy();
                    }

                }));
            }
            else if (itemcode.Substring(0, 2) == "FT")
            {
                StartCoroutine(Core.Presenter.Get<SFManager>().Buy_Package(info.iItemIndex, info.iItemCount, (bool bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        Debug.Log("PopBuy.BuyBtnClick() 실패");
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7052));
                    }
                    else
                    {
                        Check_PromotionShop();

                        LobbyUI.instance.MatchingUserInfo();

                        //상점정보
                        LobbyUI.instance.UpdatePage();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();

                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7048));
                        EndBuy();
                        
                    }

                }));
            }
            else
            {
                // Unlike the other success paths, this one does not call Check_PromotionShop.
                StartCoroutine(Core.Presenter.Get<SFManager>().RequestBuyItem((bool bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        Debug.Log("PopBuy.BuyBtnClick() 실패");
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7052));
                    }
                    else
                    {
                        LobbyUI.instance.MatchingUserInfo();

                        //상점정보
                        LobbyUI.instance.UpdatePage();
                        GlobalUI.instance.PopUpClose();
                        GlobalUI.instance.PopUpClose();

                        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7048));
                        // ActionFunc is not cleared here, so it can run again on a later
                        // successful purchase in the same opening.
                        EndBuy();
                    }

                }));
            }
        }
    }
    void Check_PromotionShop()
    {
        // Does nothing unless the purchase came from a promotion.
        SFManager sf = Core.Presenter.Get<SFManager>();
        if (sf.isBuyPromotion == true)
        {
            Core.Presenter.Get<SFManager>().isBuyPromotion = false;
            // Records the next time this promotion can be shown, from the current promotion list
            // entry and its view_interval_time_buy; it must run before promotionID is reset on the
            // next line.
            Core.Singleton.Get<PromotionData>().SetNextDate(sf.promotionID, sf.promotionlist[sf.promotionIndex].itemid, sf.promotionlist[sf.promotionIndex].view_interval_time_buy);
            sf.promotionID = -1; //특가 상품은 한번만 구매 가능함으로 구매하고 나면 현재 선택 아이디 값을 -1로 바꿔 줌
        }
    }

    private void MoveBuyGoldPopup()
    {
        // All popups are closed before the page change; if the market is already showing, page 4
        // is entered directly, otherwise the lobby queues a market page change to 4.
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

    private void MoveBuyJewelPopup()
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

}
