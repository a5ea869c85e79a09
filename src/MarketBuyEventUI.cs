/*
 * Shows one shop item's event badge, remaining-purchase counter, sale countdown and price button.
 * SetShopEventUI looks up the store record for the shop record. Refresh then hides the widget once
 * the purchase window has closed, picks one event style, fills the purchase counter and countdown,
 * and sets the price button last. Both records live in fields that every later step reads, so
 * SetShopEventUI must run before Refresh, SetPrice or SetEventMark. While an end time is being
 * counted down, Update redraws it every half second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Protocol;

public class MarketBuyEventUI : MonoBehaviour
{
    public enum eMarketBtStyle
    {
        normal,
        discount,
    }
    /// <summary>
    /// One price button variant; objMoneyIcon holds one icon per currency, indexed by the shop sell
    /// type minus one.
    /// </summary>
    [System.Serializable]
    public class stMarketButton
    {
        public eMarketBtStyle style;
        public GameObject objButton;
        public GameObject[] objMoneyIcon;
        public UILabel uiPrice;
    }

    public enum eMarketLimitUIStyle
    {
        timer,
        day,
        date,
    }

    /// <summary>
    /// Inspector-configured event entries; only entries with a mark object take part in the style
    /// choice made by GetEventStyle.
    /// </summary>
    [SerializeField]
    public List<stMarketEventStyle> eventStyle;

    /// <summary>
    /// Buttons are searched by style, and the first entry with a matching style is the one used.
    /// </summary>
    [SerializeField]
    public List<stMarketButton> objButtons;

    public UILabel uinewPrice;
    public UISprite uinewPriceLine;
    public UILabel uiDiscountText;
    public UILabel uiDiscountArrowText;
    public UILabel uiDiscountSignText;

    public GameObject objEndBuy;
    public eMarketLimitUIStyle eLimitUIType;
    public UILabel uiEndBuyTime;

    public UILabel UILimitTypeText;
    public GameObject objRemainBuy;
    public UILabel uiCrtRemain;
    public UILabel uiMaxRemain;

    /// <summary>
    /// Earliest time Update lets the countdown redraw; each UpdateRemainTime call moves it forward
    /// by updateRemainTimer.
    /// </summary>
    private DateTime remainEndTime = new DateTime();
    private TimeSpan updateRemainTimer = new TimeSpan(0, 0, 0, 0, 500);
    /// <summary>
    /// Set by SetBuylimit when an end time should be counted down; Update does nothing while it is
    /// false.
    /// </summary>
    private bool isEndBuyTime;

    private stStoreInfo storeinfo;
    private dfShopInfo shopinfo;
    /// <summary>
    /// Target time counted down by UpdateRemainTime, chosen in SetBuylimit.
    /// </summary>
    private DateTime endsaletime;

    /////////////////////////////////////////////////
    public void SetShopEventUI(GameObject _obj, dfShopInfo _shopinfo)
    {
        shopinfo = _shopinfo;

        // A missing store record hides the widget, and storeinfo stays null so later Refresh and
        // SetPrice calls return at once.
        storeinfo = Core.Presenter.Get<SFManager>().GetStoreInfo(shopinfo.strItemCode, shopinfo.iItemCount);
        if (storeinfo == null)
        {
            gameObject.SetActive(false);
            return;
        }

        Refresh();
    }

    public bool isCanBuyItem()
    {
        // True while the shared date check reports a positive value, the same test Refresh uses to
        // hide the widget.
        if (Util.CheckBuyitemDate(storeinfo) > 0)
            return true;
        return false;
    }

    public void Refresh()
    {
        if (storeinfo == null)
            return;
        // A hidden widget is skipped, so once Refresh or SetShopEventUI deactivates it, later
        // Refresh calls leave it untouched.
        if (!gameObject.activeSelf)
            return;

        //아이템 구매시간이 지났나요?
        int validDate = Util.CheckBuyitemDate(storeinfo);
        if (validDate < 1)
        {
            gameObject.SetActive(false);
            return;
        }

        //이벤트별 UI 처리
        eMarketEventStyle evtStyle = GetEventStyle(shopinfo);
        string text = null;
        switch (evtStyle)
        {
            case eMarketEventStyle.Limit:
                // Limit shows the whole days left from GetLimitDayCount, followed by a fixed
                // suffix.
                text = GetLimitDayCount(storeinfo) + "일";
                break;
            case eMarketEventStyle.Bonus:
                // A jewel bonus wins over a gold bonus; for example add_jewel 0 and add_gold 500
                // gives the text +500.
                int bonus = storeinfo.add_jewel != 0 ? storeinfo.add_jewel : storeinfo.add_gold != 0 ? storeinfo.add_gold : 0;
                text = "+" + bonus;
                break;
        }
        ActiveEventStyle(evtStyle, text);

        //구매 가능 횟수
        if (objRemainBuy != null)
        {
            // SetBuylimit writes to objRemainBuy without a null check, so it runs only when that
            // object is assigned; it also decides whether the countdown runs.
            SetBuylimit();
        }

        //가격 셋팅
        SetPrice();
    }

    //할인 구매가능처리
    public void SetPrice()
    {
        // iSellType is treated as 1-based, so sell type 1 selects the first currency icon; a
        // positive discount_rate switches to the discount button.
        if (storeinfo == null)
            return;

        //상품의 기본 가격
        if (storeinfo.discount_rate > 0)
            SetDiscountButton(shopinfo.iSellType - 1, storeinfo.price, storeinfo.discount_rate);
        else
            SetNormalButton(shopinfo.iSellType - 1, storeinfo.price);
    }
    //이벤트표시 스프라이트와 텍스트 셋
    public void SetEventMark(eMarketEventStyle style)
    {
        // Uses the same text rules as Refresh but only toggles each entry's mark and label,
        // leaving objActiveObjects as they are.
        string text = null;
        switch (style)
        {
            case eMarketEventStyle.Limit:
                text = GetLimitDayCount(storeinfo) + "일";
                break;
            case eMarketEventStyle.Bonus:
                int bonus = storeinfo.add_jewel != 0 ? storeinfo.add_jewel : storeinfo.add_gold != 0 ? storeinfo.add_gold : 0;
                text = "+" + bonus;
                break;
        }

        for (int i = 0; i < eventStyle.Count; i++)
        {
            bool flag = eventStyle[i].evtStyle == style;
            if (eventStyle[i].objMark != null)
                eventStyle[i].objMark.SetActive(flag);
            if (flag && eventStyle[i].uiText != null)
                eventStyle[i].uiText.text = text;
        }
    }
    /// <summary>
    /// Threshold that sell_start_date must reach for the sell window to count as a limit in
    /// GetLimitDayCount, GetEventStyle and SetBuylimit.
    /// </summary>
    static DateTime limitLine = new DateTime(1989, 01, 01, 0, 0, 0, 0);
    /// <summary>
    /// Counts to between_buy_end while now is inside that window, otherwise to sell_end_date when
    /// sell_start_date reaches limitLine. In any other case checktime stays the default DateTime,
    /// the span is negative and 0 is returned. Days are truncated, so 1 day 23 hours gives 1.
    /// </summary>
    public static int GetLimitDayCount(stStoreInfo _storeinfo)
    {
        DateTime nowtime = Core.Singleton.Get<GameRegistry>().nowTime;
        DateTime checktime = new DateTime();
        if (nowtime >= _storeinfo.between_buy_start && nowtime <= _storeinfo.between_buy_end)
            checktime = _storeinfo.between_buy_end;
        else if(_storeinfo.sell_start_date >= limitLine)
            checktime = _storeinfo.sell_end_date;
        TimeSpan ts = checktime - nowtime;
        if(ts <= TimeSpan.Zero)
            return 0;
        return (int)ts.TotalDays;
    }



    /////////////////////////////////////////////////
    void Update()
    {
        // Runs only while SetBuylimit found an end time to count down, and redraws at most once
        // per updateRemainTimer interval.
        if (!isEndBuyTime)
            return;

        DateTime now = Core.Singleton.Get<GameRegistry>().nowTime;
        if (now < remainEndTime)
            return;
        UpdateRemainTime();
    }

    //상품 구매 가능수
    private void SetBuylimit()
    {
        GameRegistry reg = Core.Singleton.Get<GameRegistry>();

        int remainCount = 0;
        int maxBuyCount = 0;

        // A between-window limit takes priority over a daily limit; with neither, the counter is
        // hidden.
        if (storeinfo.between_buy_limit > 0)
        {
            maxBuyCount = storeinfo.between_buy_limit;
            // Counts purchases of this item within the window that ends at between_buy_end.
            remainCount = maxBuyCount - reg.GetBetweenBuyingItemCount(storeinfo.itemid, storeinfo.between_buy_end);
            if (UILimitTypeText != null)
            {
                //시설별 구매
                bool active = true;
                // The limit-type label stays hidden when any sell place equals 6.
                for (int i = 0; i < shopinfo.iSellPlace.Length; i++)
                {
                    if (shopinfo.iSellPlace[i] == 6)
                    {
                        active = false;
                        break;
                    }
                }
                UILimitTypeText.gameObject.SetActive(active);
                UILimitTypeText.text = "총";
            }
        }
        else if (storeinfo.day_buy_limit > 0)
        {
            maxBuyCount = storeinfo.day_buy_limit;
            remainCount = maxBuyCount - reg.GetDailyBuyingItemCount(storeinfo.itemid);
            if (UILimitTypeText != null)
            {
                UILimitTypeText.gameObject.SetActive(true);
                UILimitTypeText.text = "매일";
            }
        }
        else
        {
            maxBuyCount = 0;
            remainCount = 0;
            if (UILimitTypeText != null)
            {
                UILimitTypeText.gameObject.SetActive(false);
            }
        }
        // Clamped so that buying past the limit shows 0; for example a limit of 5 with 7 bought
        // gives -2, which is shown as 0.
        remainCount = Mathf.Max(remainCount, 0);

        bool active2 = maxBuyCount > 0;
        objRemainBuy.SetActive(active2);

        uiCrtRemain.text = remainCount.ToString();
        uiMaxRemain.text = maxBuyCount.ToString();

        DateTime nowtime = reg.nowTime;

        // The end time is chosen as in GetLimitDayCount. The sell end is counted down only while
        // now lies inside the sell window.
        if (nowtime >= storeinfo.between_buy_start && nowtime <= storeinfo.between_buy_end)
        {
            isEndBuyTime = true;
            endsaletime = storeinfo.between_buy_end;
        }
        else if (storeinfo.sell_start_date >= limitLine)
        {
            isEndBuyTime = (nowtime >= storeinfo.sell_start_date && nowtime <= storeinfo.sell_end_date);
            endsaletime = storeinfo.sell_end_date;
        }
        else
        {
            isEndBuyTime = false;
            endsaletime = storeinfo.sell_end_date;
        }

        if (objEndBuy != null)
        {
            objEndBuy.SetActive(isEndBuyTime);
            // The first countdown draw happens here; Update takes over once remainEndTime has
            // passed.
            if (isEndBuyTime)
                UpdateRemainTime();
        }
    }

    //상품 구매 남은 시간
    private void UpdateRemainTime()
    {
        DateTime now = Core.Singleton.Get<GameRegistry>().nowTime;

        // The next redraw is scheduled first, so the early return below also waits half a second
        // before the next call.
        remainEndTime = now + updateRemainTimer;

        TimeSpan remainTime = endsaletime - now;
        if (remainTime <= TimeSpan.Zero)
        {
            // Once the end time has passed, the lobby page is asked to update instead of drawing a
            // negative time.
            LobbyUI.instance.UpdatePage();
            return;
        }

        // A DateTime built from the span's ticks lets HH:mm:ss format the part below one day,
        // while whole days come from remainTime.Days. For example, 1 day 02:03:04 left shows 1,
        // the suffix, then 02:03:04.
        DateTime d = new DateTime(remainTime.Ticks);
        // Only the timer and day styles write text; the date style leaves the label unchanged.
        if (eLimitUIType == eMarketLimitUIStyle.timer)
        {
            string day = remainTime.Days + "일 ";
            uiEndBuyTime.text = day + d.ToString("HH:mm:ss");
        }
        else if (eLimitUIType == eMarketLimitUIStyle.day)
        {
            uiEndBuyTime.text = remainTime.Days + "일";
        }
    }

    //현재 구매 상품의 마크 타입 알아옴
    public eMarketEventStyle GetEventStyle(dfShopInfo shopinfo)
    {
        //마크 타입 순서를 기준으로 확인

        List<eMarketEventStyle> evtStyle = new List<eMarketEventStyle>();
        // Styles are checked in enum value order, not list order, and the first one whose
        // condition holds wins. For example, an item with both a discount and a gold bonus shows
        // whichever of DisCount and Bonus comes first in eMarketEventStyle.
        for (int i = 0; i < eventStyle.Count; i++)
        {
            if (eventStyle[i].objMark != null)
                evtStyle.Add(eventStyle[i].evtStyle);
        }
        evtStyle.Sort((a, b) => a.CompareTo(b));

        for (int i = 0; i < evtStyle.Count; i++)
        {
            eMarketEventStyle style = evtStyle[i];
            switch (style)
            {
                case eMarketEventStyle.Limit:
                    if (storeinfo.sell_start_date >= limitLine)
                        return eMarketEventStyle.Limit;
                    break;

                case eMarketEventStyle.DisCount:
                    if (storeinfo.discount_rate > 0)
                        return eMarketEventStyle.DisCount;
                    break;

                case eMarketEventStyle.Bonus:
                    //보너스 체크
                    if (storeinfo.add_gold > 0 || storeinfo.add_jewel > 0)
                        return eMarketEventStyle.Bonus;
                    break;

                // PctUp never matches, so checking moves on to the next style.
                case eMarketEventStyle.PctUp:
                    break;
            }
        }

        // None is returned when no configured style matches its condition.
        return eMarketEventStyle.None;
    }

    //이벤트타입에 따른 UI 활성화/비활성화
    public void ActiveEventStyle(eMarketEventStyle evtStyle, string text)
    {
        // Every entry is switched, so only entries whose style equals evtStyle stay visible;
        // objActiveObjects must be a non-null array because its Length is read.
        for (int i = 0; i < eventStyle.Count; i++)
        {
            bool flag = eventStyle[i].evtStyle == evtStyle;
            if (eventStyle[i].objMark != null)
                eventStyle[i].objMark.SetActive(flag);

            for (int j = 0; j < eventStyle[i].objActiveObjects.Length; j++)
            {
                if (eventStyle[i].objActiveObjects[j] != null)
                    eventStyle[i].objActiveObjects[j].SetActive(flag);
            }

            if (flag && eventStyle[i].uiText != null)
                eventStyle[i].uiText.text = text;
        }
    }

    //////////////////////////////////////
    
    //일반 구매
    private void SetNormalButton(int money, float price)
    {
        eMarketBtStyle style = eMarketBtStyle.normal;
        // Returns before other buttons are hidden when no normal button is configured, so the
        // previous button state stays on screen.
        int btIndex = objButtons.FindIndex((stMarketButton button) => button.style == style);
        if (btIndex < 0)
            return;
        ActiveButtonObject(style);
        ActiveObject(objButtons[btIndex].objMoneyIcon, money);

        // A price of zero or less shows a language-table text instead of a number. Market code 11
        // keeps up to two decimals (4.99 shows 4.99, 5 shows 5), and other markets show whole
        // units with group separators.
        if (price <= 0)
            objButtons[btIndex].uiPrice.text = Util.GetStringLanguageTable(7119);
        else if (storeinfo.market_code == 11)   //스팀전용
            objButtons[btIndex].uiPrice.text = string.Format("{0:#,##0.##}", price); //소숫점 둘째까지 남으면 표시
        else
            objButtons[btIndex].uiPrice.text = string.Format("{0:n0}", price);
    }
    //할인 구매
    private void SetDiscountButton(int money, float price, int discount)
    {
        eMarketBtStyle style = eMarketBtStyle.discount;
        int btIndex = objButtons.FindIndex((stMarketButton button) => button.style == style);
        if (btIndex < 0)
            return;
        ActiveButtonObject(style);
        ActiveObject(objButtons[btIndex].objMoneyIcon, money);

        // On the discount button, uiPrice still shows the original price; the reduced price goes
        // to uinewPrice.
        if (price <= 0)
            objButtons[btIndex].uiPrice.text = Util.GetStringLanguageTable(7119);
        else if (storeinfo.market_code == 11)   //스팀전용
            objButtons[btIndex].uiPrice.text = string.Format("{0:#,##0.##}", price); //소숫점 둘째까지 남으면 표시
        else
            objButtons[btIndex].uiPrice.text = string.Format("{0:n0}", price);

        //할인 후 가격
        float discountPrice = price - (price * (discount * 0.01f));
        // The discount is a percentage. For example, price 999 with discount 15 gives 999 - 149.85
        // = 849.15, which is cut to 849 outside market code 11.
        if (storeinfo.market_code != 11)
            discountPrice = (int)discountPrice;
        if (discountPrice <= 0)
            uinewPrice.text = Util.GetStringLanguageTable(7119);
        else if (storeinfo.market_code == 11)   //스팀전용
            uinewPrice.text = string.Format("{0:#,##0.##}", discountPrice); //소숫점 둘째까지 남으면 표시
        else
            uinewPrice.text = string.Format("{0:n0}", discountPrice);

        // The line sprite is sized to the new price label's width plus 14.
        if (uinewPriceLine != null)
            uinewPriceLine.width = uinewPrice.width + 14;

        if (uiDiscountText != null)
            uiDiscountText.text = discount.ToString();

        if (uiDiscountArrowText != null)
            uiDiscountArrowText.text = discount.ToString();

        if (uiDiscountSignText != null)
            uiDiscountSignText.text = discount.ToString();
    }

    //지정 버튼 활성화
    private void ActiveButtonObject(eMarketBtStyle style)
    {
        // All buttons are hidden first, then only the first button with the requested style is
        // shown; every objButton must be assigned.
        for (int i = 0; i < objButtons.Count; i++)
        {
            objButtons[i].objButton.SetActive(false);
        }

        int btIndex = objButtons.FindIndex((stMarketButton bt) => bt.style == style);
        if (btIndex < 0)
            return;

        objButtons[btIndex].objButton.SetActive(true);
    }

    //화폐종류에 따른 이미지 선택 활성화/비활성화
    private void ActiveObject(GameObject[] objs, int index)
    {
        // An out-of-range index, including the -1 produced by a sell type of 0, leaves every icon
        // hidden.
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(false);
        }
        if (index < 0 || index >= objs.Length)
            return;

        objs[index].SetActive(true);
    }
}
