/*
 * Popup for buying several units of one gold-priced item, with a count from 1 to 100 changed by
 * plus and minus buttons that AutoCounter drives. The count and the user's gold decide whether the
 * active or the disabled buy button is shown. A confirmed buy stores the item index and count in
 * SFManager, sends the item request in a coroutine, then closes the popup and refreshes any open
 * PvP or skill-setting screens.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Assets.Scripts.User;

public class PopBuyCount : PopUpPage
{
    [System.Serializable]
    public class UI_BasicInfo : ControlHelper
    {
        [HideInInspector]
        public UISprite itemIcon;
        [HideInInspector]
        public UILabel itemName;
        [HideInInspector]
        public UILabel have_Count = null;		//보유 갯수

        [HideInInspector]
        public UILabel price_One;
        [HideInInspector]
        public UILabel itemDesc;

        [HideInInspector]
        public UILabel buy_Count;
        [HideInInspector]
        public UILabel price_All;		// 합산 가격

        [HideInInspector]
        public GameObject buy_Bt_On;
        [HideInInspector]
        public GameObject buy_Bt_Off;

        [HideInInspector]
        public UIButton minus_bt = null;
        [HideInInspector]
        public UIButton plus_bt = null;

        //--------------------------------
        // 개체 검색
        //--------------------------------
        public override void Init()
        {
            // Any lookup exception is swallowed, so controls found before the failure stay set and
            // the rest stay null.
            try
            {
                //기본 정보
                itemIcon = GetUIControl<UISprite>(mainGO, "ItemInfo/Item/Image");
                itemName = GetUIControl<UILabel>(mainGO, "ItemInfo/Name_Txt");

                have_Count = GetUIControl<UILabel>(mainGO, "ItemInfo/current_Txt");

                price_One = GetUIControl<UILabel>(mainGO, "ItemInfo/price_Txt");
                itemDesc = GetUIControl<UILabel>(mainGO, "ItemInfo/Desc_Txt");

                buy_Count = GetUIControl<UILabel>(mainGO, "Amount_G/bg_Number/Count_Txt");
                price_All = GetUIControl<UILabel>(mainGO, "Buy_Bt/bg_Number/Money_Txt");

                buy_Bt_On = GetUIGameObject(mainGO, "Buy_Bt/On");
                buy_Bt_Off = GetUIGameObject(mainGO, "Buy_Bt/Off");

                minus_bt = GetUIControl<UIButton>(mainGO, "Amount_G/Minus_Bt");
                plus_bt = GetUIControl<UIButton>(mainGO, "Amount_G/Plus_Bt");
            }
            catch { }
        }
    }

    //--------------------------------
    // 변수 선언
    //--------------------------------
    public UI_BasicInfo uiBasicInfo;

    dfItemInfo itemInfo = null;
    /// <summary>
    /// Kept between MIN_VALUE and MAX_VALUE by the wrap-around in the click handlers.
    /// </summary>
    int BuyCount { get; set; }

    const int MIN_VALUE = 1;
    const int MAX_VALUE = 100;
    AutoCounter autoCounter = new AutoCounter();

    //--------------------------------
    // 상속 재정의 : 데이터 초기화 및 자원 검색
    //--------------------------------
    void Awake()
    {
        bPopUpOpen = true;

        // Must run before autoCounter.Init, which takes the minus and plus buttons that Init looks
        // up.
        uiBasicInfo.Init();

        autoCounter.Init(uiBasicInfo.minus_bt, uiBasicInfo.plus_bt,
            OnClick_MinusItem, OnClick_PlusItem,
            1f, 30f, MIN_VALUE, MAX_VALUE);
    }

    //--------------------------------
    // 상속 재정의 : 팝업창 열기
    //--------------------------------
    public override void EnterPopUp()
    {
        base.EnterPopUp();

        // The item comes from the index SFManager holds for the pending purchase; the count always
        // starts again at 1.
        int itemIndex = Core.Presenter.Get<SFManager>().GetBuyItemId();
        itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemIndex);

        BuyCount = MIN_VALUE;
        RefreshUI();
    }

    //--------------------------------
    // 상속 재정의 : 팝업창 닫기
    //--------------------------------
    public override void ClosePopUp()
    {
        // Overrides the close without calling the base; it resets the tween and asks GlobalUI to
        // close this popup by its menu id.
        if (GetComponent<TweenHelper>() != null)
            GetComponent<TweenHelper>().Reset();

        if (GlobalUI.instance != null)
            GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Buy_Count);
    }

    //--------------------------------
    // 상속 재정의 : 업데이트
    //--------------------------------
    public void Update()
    {
        // Forwards every frame to AutoCounter, which handles the held-button repeat on the plus
        // and minus buttons.
        autoCounter.Update();
    }

    //--------------------------------
    // UI 갱신
    //--------------------------------
    void RefreshUI()
    {
        RefreshUI_ItemInfo();
        RefreshUI_BuyInfo();
    }
    void RefreshUI_ItemInfo()
    {
        if (itemInfo != null)
        {
            uiBasicInfo.itemName.text = itemInfo.strRepresentName;
            uiBasicInfo.itemDesc.text = itemInfo.strDescription;
            uiBasicInfo.itemIcon.spriteName = itemInfo.itemimage;
            uiBasicInfo.price_One.text = itemInfo.gold_price.ToString();
        }

        // With no item, the stock label keeps its previous text.
        if (itemInfo == null) return;

        ItemInven item = Core.Singleton.Get<GameRegistry>().User.GetItemFromItemcode(itemInfo.itemcode);
        if (item != null)
        {
            // Shows use_cnt of the owned stack, or "0" when the user has none of this item.
            uiBasicInfo.have_Count.text = item.use_cnt.ToString();
        }
        else
        {
            uiBasicInfo.have_Count.text = "0";
        }
    }
    void RefreshUI_BuyInfo()
    {
        if (itemInfo == null) return;

        User user = Core.Singleton.Get<GameRegistry>().User;

        uiBasicInfo.buy_Count.text = BuyCount.ToString();

        //합계가격
        int totalPrice = itemInfo.gold_price * BuyCount;
        // Total is unit gold price times count: a price of 150 with a count of 3 shows 450.
        uiBasicInfo.price_All.text = totalPrice.ToString();

        //구매하기 버튼 On/Off
        bool bActive = (user.GOLD >= totalPrice);
        // Exactly one of the two button states is active: On when the user's GOLD covers the
        // total, otherwise Off.
        uiBasicInfo.buy_Bt_On.SetActive(bActive);

        uiBasicInfo.buy_Bt_Off.SetActive(!bActive);
    }

    //--------------------------------
    // 이벤트 처리
    //--------------------------------
    public void OnClick_MinusItem()
    {
        --BuyCount;
        // The count wraps: minus at 1 goes to 100.
        if (BuyCount < MIN_VALUE) BuyCount = MAX_VALUE;

        RefreshUI_BuyInfo();
    }
    public void OnClick_PlusItem()
    {
        ++BuyCount;
        // Plus at 100 wraps back to 1.
        if (BuyCount > MAX_VALUE) BuyCount = MIN_VALUE;

        RefreshUI_BuyInfo();
    }
    public void OnClick_BuyItem()
    {
        // The visible Off button is the affordability check, so RefreshUI_BuyInfo must have run
        // for the current count.
        if (uiBasicInfo.buy_Bt_Off.activeSelf) return;

        OnSend_BuyItem();
    }

    //--------------------------------
    // 패킷 전송
    //--------------------------------
    void OnSend_BuyItem()
    {
        StartCoroutine(_OnSend_BuyItem());
    }
    IEnumerator _OnSend_BuyItem()
    {
        if (itemInfo == null) yield break;

        bool isSuccess = false;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);

        // Stores the index and count before the request, because RequestBuyItem takes only a
        // callback and reads the pending purchase from SFManager.
        Core.Presenter.Get<SFManager>().SetBuyItemId(itemInfo.iFactoryIndex, BuyCount);
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().RequestBuyItem((bool bSuccess) =>
        {
            // Closes the POP_AlphaStop overlay, then this popup, before showing the result
            // message.
            GlobalUI.instance.PopUpClose();
            ClosePopUp();
            isSuccess = bSuccess;

            if (isSuccess == true)
            {
                string strMsg = Util.GetStringLanguageTable(7053);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strMsg);

                //상점정보
                LobbyUI.instance.MatchingUserInfo();

                // These screens are refreshed only if they exist and are active, so they show the
                // new item counts.
                if(MultiPvP.instance != null && MultiPvP.instance.gameObject.activeSelf == true)
                {
                    MultiPvP.instance.RefreshUI();
                }

                if(POP_SkillSetting.instance != null && POP_SkillSetting.instance.gameObject.activeSelf == true)
                {
                    POP_SkillSetting.instance.RefreshUI();
                }
            }
            else
            {
                string strMsg = Util.GetStringLanguageTable(7054);
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, strMsg);
            }
        }));
    }
}
