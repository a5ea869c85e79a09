/*
 * Drives the package shop popup, which has a daily free jewel claim and a monthly jewel item (shop
 * and factory index 9998). The popup shows the item's remaining days, a buy button and a localized
 * price. Update throttles _UpdateTimer to once every 500 ms to refresh the free-claim state, its
 * timer label and the day count. Buying runs through Wait_Request, which looks up shop and store
 * data and then starts an Android, iOS or in-game-currency purchase according to the market code.
 * It reports back through onComplete, and Process_BuyJewalPackage then claims the first date
 * reward. Start_Process and End_Process bracket server work with the isProcessing flag and a
 * blocking popup.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Utility_Util = Assets.Scripts.Utility.Util;
using Utility_LobbyUI = Assets.Scripts.Utility.UIUtil;
using UnityEngine;
using Protocol;

public class PopPackage : PopUpPage
{
    public UILabel uiPay;

    public UILabel MonthJewelDay;
    public GameObject objActiveMonthJewel;
    public GameObject objDeactiveMonthJewel;

    public GameObject objDailyJewel;
    public GameObject objDeactiveDailyJewel;

    public GameObject objActiveBuyMonthJewel;
    public UILabel uiActiveBuyMonthJewelText;
    public UILabel uiDeActiveBuyMonthJewelText;
    public GameObject objDeActiveBuyMonthJewel;

    public UILabel uiDailyJewelTimer;
    public GameObject[] objDailyJewelState;

    public UILabel uiMonthJewelPrice;
    public UILabel uideactiveMonthJewelPrice;

    public static PopPackage instance { get; private set; }
    public bool isProcessing { get; private set; }

    /// <summary>
    /// 500 milliseconds: the constructor arguments are days, hours, minutes, seconds and
    /// milliseconds.
    /// </summary>
    private readonly TimeSpan refreshTime = new TimeSpan(0, 0, 0, 0, 500);
    /// <summary>
    /// Starts at DateTime.MinValue, so the first Update refreshes at once.
    /// </summary>
    private DateTime nextRefreshTime;

    private void Awake()
    {
        isProcessing = false;
        instance = this;
        bPopUpOpen = true;
    }
    public override void EnterPopUp()
    {
        base.EnterPopUp();

        // True when an unexpired item whose code contains this string is owned. The buy button
        // then shows its deactivated version.
        bool isBuy = Check_GiveMonthJewelPackage("FF009998");
        objActiveBuyMonthJewel.SetActive(!isBuy);
        objDeActiveBuyMonthJewel.SetActive(isBuy);

        ReflashPackage();
    }
    public override void EnterPopUp(ProcessAction Func)
    {
        base.EnterPopUp(Func);
        this.EnterPopUp();
    }
    public override void ClosePopUp()
    {
        base.ClosePopUp();
        // Cleared after running so a later close does not invoke the same callback again.
        if (this.ActionFunc != null)
        {
            this.ActionFunc();
            this.ActionFunc = null;
        }
    }
    private void Update()
    {
        if (DateTime.Now >= nextRefreshTime)
        {
            this._UpdateTimer();
        }
    }
    private void _UpdateTimer()
    {
        nextRefreshTime = DateTime.Now + refreshTime;

        bool isFreeActive = objDailyJewel.activeSelf;
        // objDailyJewelState index 1 when a free claim is available and 0 otherwise. ChamgeObject
        // hides all the other entries.
        this.ChamgeObject(objDailyJewelState, isFreeActive ? 1 : 0);

        // The user is queried only while in cooldown. Once the claim becomes available, this stops
        // updating the label until ReflashPackage runs.
        if (objDeactiveDailyJewel.activeSelf)
        {
            User user = Core.Singleton.Get<GameRegistry>().User;
            bool bActive = user.IsFreeGiveTime();
            objDailyJewel.SetActive(bActive);
            objDeactiveDailyJewel.SetActive(!bActive);
            uiDailyJewelTimer.text = user.GetFreeGiveTimeStr();
        }

        UpdateMonthDay();
    }
    private void UpdateMonthDay()
    {
        // Takes the first inventory item with factory index 9998. Without one, the day label is
        // hidden.
        ItemInven inven_MonthJewel = Core.Singleton.Get<GameRegistry>().User.ItemInvenData.Find((_item) => _item.factoryIndex == 9998);
        if (inven_MonthJewel == null)
        {
            this.MonthJewelDay.gameObject.SetActive(false);
            return;
        }
        this.MonthJewelDay.gameObject.SetActive(true);

        GameRegistry reg = Core.Singleton.Get<GameRegistry>();
        TimeSpan timeSpan = inven_MonthJewel.endDate_dateTime - reg.nowTime;        
        // The cast truncates, so 2.9 days left shows 2. An end date already passed gives a
        // negative span, which clamps to 0.
        int day = Mathf.Max((int)timeSpan.TotalDays, 0);
        this.MonthJewelDay.text = string.Format("{0}일", day);
    }
    /// <summary>
    /// Every entry is hidden first, and an index outside 0..Length-1 leaves them all hidden.
    /// </summary>
    private void ChamgeObject(GameObject[] objs, int _index)
    {
        for (int i = 0; i < objs.Length; ++i)
        {
            objs[i].SetActive(false);
        }

        if ((objs.Length <= _index) || (_index < 0))
            return;

        objs[_index].SetActive(true);
    }

    private void Start_Process()
    {
        this.isProcessing = true;

        // The POP_AlphaStop popup blocks input until End_Process calls PopUpClose.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
    }
    private void End_Process(string message)
    {
        // The blocking popup is closed before the result message opens.
        GlobalUI.instance.PopUpClose();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, message);
        // The payment notice (a system popup) is closed by its button.
        Pop_OneButton pop = GameObject.FindObjectOfType<Pop_OneButton>();
        if (pop != null)
        {
            pop.OnClickButton();
        }
        this.isProcessing = false;
    }

    public void Click_Buy_Jewal_DatePackage()
    {
        // Ignores taps while an earlier purchase or claim is still running.
        if (isProcessing) return;

        Start_Process();
        Wait_Request(9998, this.Process_BuyJewalPackage);
    }

    /// <summary>
    /// After a successful purchase, the date reward for today is claimed at once, and the
    /// purchase's result text becomes the final message.
    /// </summary>
    private void Process_BuyJewalPackage(bool bSuccess, string text)
    {
        bool success = bSuccess;
        string resultText = text;

        if (!success)
        {
            End_Process(resultText);
            return;
        }

        // The payment notice is pressed closed before the outcome is shown. A failed reward shows
        // the restart popup instead of End_Process.
        StartCoroutine(Core.Presenter.Get<SFManager>().Reward_DateItem((_bSuccess) =>
        {
            success = _bSuccess;            
            this.UpdateMonthDay();
            Pop_OneButton pop = GameObject.FindObjectOfType<Pop_OneButton>();
            if (pop != null)
            {
                pop.OnClickButton();
            }
            if (success)
            {
                End_Process(resultText);
            }
            else
            {
                string message = Utility_Util.GetStringLanguageTable(10004) + "\n" + Utility_Util.GetStringLanguageTable(10005);
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(message);
            }
        }));
    }

    private void Wait_Request(int itemindex, Action<bool, string> onComplete)
    {
        int shopIndex = itemindex;
        dfShopInfo shopInfo = Core.Presenter.Get<SFManager>().GetShopInfo(shopIndex);
        // Store info is keyed by the shop entry's item code and count, and is looked up only when
        // the shop entry exists.
        stStoreInfo storeInfo = shopInfo != null ? Core.Presenter.Get<SFManager>().GetStoreInfo(shopInfo.strItemCode, shopInfo.iItemCount) : null;

        if (shopInfo == null)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(7058));
            return;
        }

        if (storeInfo == null)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(7060));
            return;
        }

        // A negative market code is reported through onComplete as a failure, so End_Process runs.
        if (storeInfo.market_code < 0)
        {
            onComplete(false, "DB 상점 정보에 존재하지 않음");
            return;
        }

        //결제 진행 문구
        string noticeMessage = Utility_Util.GetStringLanguageTable(10008) + "\n" + Utility_Util.GetStringLanguageTable(10006);
        // This notice has no button. It stays up until the outcome code presses it through
        // Pop_OneButton.
        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox_Nonbutton(noticeMessage);

        // A non-empty market product id means a store purchase. An empty one buys with in-game
        // currency through RequestBuyItem.
        if (storeInfo.market_product_id.Length >= 1)
        {
            dfItemInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemindex);
            stBuyInfo buyInfo = new stBuyInfo(factoryItem.strRepresentName, storeInfo.itemid, storeInfo.effect, storeInfo.price, storeInfo.market_product_id, storeInfo.market_code);
            // Market code 12 routes to RequestPurchaseItem_Android and 11 to
            // RequestPurchaseItem_iOS.
            if (buyInfo.marketCode == 12)
            {
                StartCoroutine(Core.Presenter.Get<SFManager>().RequestPurchaseItem_Android(buyInfo,
                    (Delegate_IAB_Flow)delegate (stResult_IAB_Flow ret)
                    {
                        // The full plugin and Google codes are logged. The player sees 7045 for
                        // plugin message 3, 7046 for Google code -1005, or 7047 with the Google
                        // code appended.
                        if (ret.bSuccess == false)
                        {
                            StringBuilder errMessage = new StringBuilder();
                            errMessage.Append("결제오류\n");
                            errMessage.Append("Plugin Code: " + ret.nP2U_MsgNo);
                            errMessage.Append("Google Code: " + ret.nGoogle_Code);
                            errMessage.Append("Message: " + ret.strMsg);
                            Debug.LogError(errMessage.ToString());
                            if (ret.nP2U_MsgNo == 3)
                            {
                                onComplete(false, Utility_Util.GetStringLanguageTable(7045));
                            }
                            else if (ret.nGoogle_Code == -1005) //사용자 결재 취소
                            {
                                onComplete(false, Utility_Util.GetStringLanguageTable(7046));
                            }
                            else
                            {
                                onComplete(false, Utility_Util.GetStringLanguageTable(7047) + "(errcode: " + ret.nGoogle_Code + ")");
                            }
                        }
                        else
                        {
                            // Lobby user info, the lobby page and this popup are refreshed before
                            // onComplete reports success.
                            LobbyUI.instance.MatchingUserInfo();
                            LobbyUI.instance.UpdatePage();
                            this.ReflashPackage();
                            onComplete(true, Utility_Util.GetStringLanguageTable(7048));
                        }
                    }));
            }
            else if (buyInfo.marketCode == 11)
            {
                StartCoroutine(Core.Presenter.Get<SFManager>().RequestPurchaseItem_iOS(buyInfo,
                    delegate (bool bSuccess, int errorCode, string errorMessage, string trnNo, int itemIndex, int itemCount,
                    string TransactionIdentifier, string ProductIdentifier, string Receipt)
                    {
                        if (bSuccess == false)
                        {
                            // iOS error 2 maps to the same message 7046 as Android's -1005. Other
                            // errors append the store's message and code.
                            if (errorCode == 2)
                            {
                                onComplete(false, Utility_Util.GetStringLanguageTable(7046));
                            }
                            else
                            {
                                Debug.LogError("결제 실패\n에러메세지: " + errorMessage + "\n에러코드(" + errorCode + ")");
                                //결제 실패
                                onComplete(false, Utility_Util.GetStringLanguageTable(117) + "NN에러메세지: " + errorMessage + "NN에러코드(" + errorCode + ")");
                            }
                        }
                        else
                        {
                            LobbyUI.instance.MatchingUserInfo();
                            LobbyUI.instance.UpdatePage();
                            this.ReflashPackage();
                            //구매 성공
                            onComplete(true, Utility_Util.GetStringLanguageTable(116));
                        }
                    }));
            }
        }
        else
        {
            //인벤토리에 넣을 아이템의 Factoryindex와 갯수가 넘어옴
            dfItemInfo needFactoryItem = Core.Presenter.Get<GameFactory>().GetItemInfo(shopInfo.strItemCode);

            // The target factory index and count are recorded before RequestBuyItem starts.
            Core.Presenter.Get<SFManager>().SetBuyItemId(shopInfo, needFactoryItem.iFactoryIndex, shopInfo.iItemCount);
            StartCoroutine(Core.Presenter.Get<SFManager>().RequestBuyItem((bSuccess) =>
           {
               if (bSuccess == false)
               {
                   onComplete(false, "구매 실패 - 네트워크 상태를 확인하세요");
                   return;
               }

               LobbyUI.instance.MatchingUserInfo();
               LobbyUI.instance.UpdatePage();
               this.ReflashPackage();
               onComplete(true, Utility_Util.GetStringLanguageTable(116));
           }));
        }
    }

    public void Click_Reward_DateJewel()
    {
        // Check_MonthJewel's values -1, -2 and -3 each stop here with their own message. Any other
        // value starts the claim.
        int time = LobbyUI.instance.Check_MonthJewel();

        if (time == -1)
        {
            // 달력 아이템이 없을 경우 
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(144));
            return;
        }
        else if (time == -2)
        {
            // 오늘 이미 보상을 받았을 경우
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(145));
            return;
        }
        else if (time == -3)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(146));
            return;
        }

        StartCoroutine(this._Process_Date_Jewel());
    }

    IEnumerator _Process_Date_Jewel()
    {
        Start_Process();

        bool bSuccess = false;


        // The reward is claimed first. Only if it succeeds is the user info fetched again, then
        // the package view and the lobby event mark are refreshed.
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().Reward_DateItem((_bSuccess) =>
        {
            bSuccess = _bSuccess;
        }));

        if (!bSuccess)
        {
            End_Process(Utility_Util.GetStringLanguageTable(7040));
            yield break;
        }

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetUserInfo((_bSuccess) =>
        {
            bSuccess = _bSuccess;
        }));

        this.ReflashPackage();
        LobbyUI.instance.UpdateEventMark();

        End_Process(Utility_Util.GetStringLanguageTable(7059));
    }

    public void Click_Reward_DateFreeJewel()
    {
        // There is no local eligibility or isProcessing check here; the server's Free_Get_Item
        // result decides.
        StartCoroutine(this._Process_Date_FreeJewel());
    }

    /// <summary>
    /// Same message 146 that the monthly claim shows for Check_MonthJewel's -3.
    /// </summary>
    public void Click_DeActive_FreeJewel()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Utility_Util.GetStringLanguageTable(146));
    }

    IEnumerator _Process_Date_FreeJewel()
    {
        Start_Process();

        bool bSuccess = false;


        yield return StartCoroutine(Core.Presenter.Get<SFManager>().Free_Get_Item((_bSuccess) =>
        {
            bSuccess = _bSuccess;
        }));

        if (!bSuccess)
        {
            End_Process(Utility_Util.GetStringLanguageTable(7040));
            yield break;
        }

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetUserInfo((_bSuccess) =>
        {
            bSuccess = _bSuccess;
        }));

        this.ReflashPackage();
        LobbyUI.instance.UpdateEventMark();

        End_Process(Utility_Util.GetStringLanguageTable(7059));
    }

    private bool Check_GiveMonthJewelPackage(string itemcode)
    {
        // Matches by substring of the item code. The result is true only for an owned item whose
        // end date is not earlier than the registry's nowTime, so an end date equal to nowTime
        // still counts.
        ItemInven monthJewel_inven = Core.Singleton.Get<GameRegistry>().User.ItemInvenData.Find((_item => _item.itemCode.Contains(itemcode)));
        if (monthJewel_inven == null)
        {
            return false;
        }

        GameRegistry reg = Core.Singleton.Get<GameRegistry>();
        if (monthJewel_inven.endDate_dateTime < reg.nowTime)
        {
            return false;
        }

        return true;
    }    

    /// <summary>
    /// 패배지 구매창에서 취소 버튼
    /// </summary>
    public void Click_CancleBoard()
    {
    }

    public void ReflashPackage()
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        bool bFreeState = user.IsFreeGiveTime();
        objDailyJewel.SetActive(bFreeState);
        objDeactiveDailyJewel.SetActive(!bFreeState);
        uiDailyJewelTimer.text = user.GetFreeGiveTimeStr();

        
        // Only a positive Check_MonthJewel result counts as an active monthly item.
        bool bMonthIsActive = LobbyUI.instance.Check_MonthJewel() > 0;
        this.objActiveMonthJewel.SetActive(bMonthIsActive);
        this.objDeactiveMonthJewel.SetActive(!bMonthIsActive);

        int shopIndex = 9998;
        stStoreInfo storeInfo = Core.Presenter.Get<SFManager>().GetStoreInfo(shopIndex, 1);


        // Goes through the static instance, which Awake sets to this component.
        bool isBuy = PopPackage.instance.Check_GiveMonthJewelPackage("FF009998");
        this.objActiveBuyMonthJewel.SetActive(!isBuy);
        this.objDeActiveBuyMonthJewel.SetActive(isBuy);
        if (storeInfo != null)
        {
            // Market code 11 shows USD with up to two decimals, e.g. 9.99 gives "9.99". Any other
            // code shows KRW with N0 grouping and no decimals, e.g. 12000 gives "12,000" with the
            // current culture's separator.
            if (storeInfo.market_code == 11)
            {
                this.uiActiveBuyMonthJewelText.text = "USD";
                this.uiDeActiveBuyMonthJewelText.text = "USD";
                this.uiMonthJewelPrice.text = string.Format("{0:#,##0.##}", storeInfo.price);
                this.uideactiveMonthJewelPrice.text = string.Format("{0:#,##0.##}", storeInfo.price);
            }
            else
            {
                this.uiActiveBuyMonthJewelText.text = "KRW";
                this.uiDeActiveBuyMonthJewelText.text = "KRW";
                this.uiMonthJewelPrice.text = string.Format("{0:N0}", storeInfo.price);
                this.uideactiveMonthJewelPrice.text = string.Format("{0:N0}", storeInfo.price);
            }
        }
    }
}
