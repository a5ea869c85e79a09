/*
 * Picks the discount or normal style for each store item, shows the discount badge only for a
 * discount, fills the single button and then draws the base mark.
 */
using UnityEngine;

public class BuyEventPriceOneButtonUI : BuyEventBaseUI
{
    public GameObject objDiscount;
    public UI_BuyEventDiscountButton Button;

    public override void Init()
    {
        base.Init();
        // Unlike objDiscount, Button is not null-checked and must be assigned.
        Button.Init();
    }

    public override void SetEvent(Protocol.stStoreInfo storeinfo)
    {
        // The style is worked out again on each call, so an item whose discount has ended goes
        // back to Normal.
        evtStyle = IsActiveEvent(storeinfo, eMarketEventStyle.DisCount) ? eMarketEventStyle.DisCount : eMarketEventStyle.Normal;

        if (objDiscount != null)
        {
            bool isDiscount = evtStyle == eMarketEventStyle.DisCount;
            objDiscount.SetActive(isDiscount);
        }

        Button.Setbutton(storeinfo);
        SetEventMark(storeinfo);
    }

    protected override void SetEventMark(Protocol.stStoreInfo storeinfo)
    {
        base.SetEventMark(storeinfo);
    }
}
