/*
 * Shows a store item's purchase limit (remaining count out of a maximum), a sale-end countdown and
 * a whole-day count of time left. SetEvent calls SetBuylimit, which fills the count labels,
 * decides whether the countdown shows, stores the end time in endsaletime and refreshes the
 * countdown text; SetEventMark then writes the day label before the base mark. Both paths pick the
 * end time the same way: the between-buy window if now lies inside it, otherwise the sell window
 * if sell_start_date is at or after limitLine. UpdateRemainTime reads endsaletime, so SetBuylimit
 * must run before it.
 */
using Assets.Scripts.Cores;
using System;
using UnityEngine;

public class BuyEventLimitUI : BuyEventBaseUI
{
    public UILabel uiEventText;
    public MarketBuyEventUI.eMarketLimitUIStyle eLimitUIType;
    public UI_BuyEventTime objTime;
    public UI_BuyEventCount objLimitCount;

    /// <summary>
    /// Sell start dates earlier than this count as "no sell window", so the sell-date branches are
    /// skipped.
    /// </summary>
    static DateTime limitLine = new DateTime(1989, 1, 1);  //DateTime.MinValue는 안드로이드에서 Destroy를 시키므로 
    /// <summary>
    /// True only while now lies inside the chosen window; it controls whether the countdown object
    /// is shown.
    /// </summary>
    private bool isEndBuyTime = false;   
    /// <summary>
    /// End time that UpdateRemainTime counts down to; it is set on every SetBuylimit call.
    /// </summary>
    private DateTime endsaletime;

    public override void Init()
    {
        base.Init();
        if(objTime != null)
        {
            objTime.Init();
        }
        if (objLimitCount != null)
        {
            objLimitCount.Init();
        }
    }

    public override void SetEvent(Protocol.stStoreInfo storeinfo)
    {
        SetBuylimit(storeinfo);
        SetEventMark(storeinfo);
    }

    /// <summary>
    /// 이벤트 마크 설정상
    /// </summary>
    protected override void SetEventMark(Protocol.stStoreInfo storeinfo)
    {
        if (uiEventText != null)
        {
            // The label shows whole days only; 2 days 20 hours left shows "2일".
            uiEventText.text = GetLimitDayCount(storeinfo).ToString()+"일";
        }
        
        base.SetEventMark(storeinfo);
    }

    void SetBuylimit(Protocol.stStoreInfo storeinfo)
    {
        GameRegistry game = Core.Singleton.Get<GameRegistry>();
        int curRemainValue = 0;
        int maxRemainValue = 0;

        // A period limit wins over a daily limit when both are above zero.
        if(storeinfo.between_buy_limit > 0)
        {
            maxRemainValue = storeinfo.between_buy_limit;
            curRemainValue = maxRemainValue - game.GetBetweenBuyingItemCount(storeinfo.itemid, storeinfo.between_buy_end);      //  기간제 구매 아이템
            // Only the label is null-checked; objLimitCount itself must be assigned.
            if (objLimitCount.UILimitTypeText != null)
            {
                objLimitCount.UILimitTypeText.text = "총";
            }
            
        }
        else if(storeinfo.day_buy_limit > 0 )
        {
            maxRemainValue = storeinfo.day_buy_limit;
            curRemainValue = maxRemainValue - game.GetDailyBuyingItemCount(storeinfo.itemid);   //매일구매
            if (objLimitCount.UILimitTypeText != null)
            {
                objLimitCount.UILimitTypeText.text = "매일";
            }
        }
        else
        {
            maxRemainValue = 0;
            curRemainValue = 0;
        }
        // Buying more than the limit would go negative, so it is clamped: limit 3, bought 5 gives
        // -2, shown as 0.
        curRemainValue = Mathf.Max(curRemainValue, 0);

        // With neither limit set the max stays 0 and the remaining-count block is hidden.
        bool isActiveLimitValue = (maxRemainValue > 0);
        objLimitCount.objRemainBuy.SetActive(isActiveLimitValue);
		objLimitCount.uiCrtRemain.text = curRemainValue.ToString();
		objLimitCount.uiMaxRemain.text = maxRemainValue.ToString();

        DateTime nowTime = game.nowTime;

        //기간 타입 이벤트 중
        if (nowTime >= storeinfo.between_buy_start && nowTime <= storeinfo.between_buy_end)
        {
            isEndBuyTime = true;
            endsaletime = storeinfo.between_buy_end;
        }
        //일일 이벤트 중
        else if (storeinfo.sell_start_date >= limitLine)
        {
            // A sell window may be set while now lies outside it; the countdown is then hidden but
            // endsaletime is still set.
            isEndBuyTime = (nowTime >= storeinfo.sell_start_date && nowTime <= storeinfo.sell_end_date);
            endsaletime = storeinfo.sell_end_date;
        }
        //이벤트 종료
        else
        {
            isEndBuyTime = false;
            endsaletime = storeinfo.sell_end_date;
        }

        // Without the end-buy object the countdown text is not refreshed at all.
        if (objTime.objEndBuy != null)
        {
            objTime.objEndBuy.SetActive(isEndBuyTime);
            if (isEndBuyTime)
            {
                UpdateRemainTime();
            }
        }
    }

    int GetLimitDayCount(Protocol.stStoreInfo _storeinfo)
    {
        GameRegistry game = Core.Singleton.Get<GameRegistry>();
        DateTime nowTime = game.nowTime;
        // If neither branch matches, endtime stays DateTime.MinValue, the span is negative and the
        // method returns 0.
        DateTime endtime = new DateTime();
        if (nowTime >= _storeinfo.between_buy_start && nowTime <= _storeinfo.between_buy_end)
        {
            endtime = _storeinfo.between_buy_end;
        }
        else if (_storeinfo.sell_start_date >= limitLine)
        {
            endtime = _storeinfo.sell_end_date;
        }
        TimeSpan remainTime =  endtime - nowTime;
        if(remainTime <= TimeSpan.Zero)
        {
            return 0;
        }
        else
        {
            // The cast truncates toward zero, so 1.9 days gives 1.
            return (int)Math.Abs(remainTime.TotalDays);
        }

    }

    void UpdateRemainTime()
    {
        GameRegistry game = Core.Singleton.Get<GameRegistry>();
        DateTime nowTime = game.nowTime;

        TimeSpan remainSaleTime = endsaletime - nowTime;
        if (remainSaleTime <= TimeSpan.Zero)
        {
            // When the sale has ended, the lobby page is asked to refresh; the text below is still
            // written.
            LobbyUI.instance.UpdatePage();
        }

        // The remaining span becomes a DateTime so its hours, minutes and seconds can be
        // formatted; 1 day 02:03:04 left shows "1일 02:03:04".
        DateTime endSaleDateTime = new DateTime(remainSaleTime.Ticks);
        // Styles other than date and day leave the countdown text unchanged.
        if (eLimitUIType == MarketBuyEventUI.eMarketLimitUIStyle.date)
        {
            string striurrentTimer = remainSaleTime.Days + "일 ";
            objTime.uiEndBuyTime.text = striurrentTimer + endSaleDateTime.ToString("HH:mm:ss");
        }
        else if (eLimitUIType == MarketBuyEventUI.eMarketLimitUIStyle.day)
        {
            // Whole days left, e.g. 3 days 5 hours shows "3일".
            objTime.uiEndBuyTime.text = remainSaleTime.Days + "일";
        }
    }
}
