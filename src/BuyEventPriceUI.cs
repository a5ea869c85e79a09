/*
 * Holds a normal button and a discount button and shows one of them for each store item. SetEvent
 * checks whether the discount event is active, sets evtStyle to match, fills the chosen button and
 * then switches the other one off and the chosen one on. Init must run first so that both buttons
 * are initialized.
 */
using UnityEngine;

public class BuyEventPriceUI : BuyEventBaseUI
{
    public UI_BuyEventButton button;
    public UI_BuyEventDiscountButton discountButton;

    public override void Init()
    {
        base.Init();
        button.Init();
        discountButton.Init();
    }

    public override void SetEvent(Protocol.stStoreInfo storeinfo)
    {
        // discountButton is stored in a UI_BuyEventButton variable, so both buttons are handled
        // through the same Setbutton and mainGO members.
        UI_BuyEventButton currentButton = null, unCurrentButton = null;

        bool IsDiscountPrice = IsActiveEvent(storeinfo, eMarketEventStyle.DisCount);
        if (IsDiscountPrice)
        {
            currentButton = discountButton;
            unCurrentButton = button;

            evtStyle = eMarketEventStyle.DisCount;
        }
        else
        {
            currentButton = button;
            unCurrentButton = discountButton;

            // The non-discount style here is None, not Normal as in the one-button variant.
            evtStyle = eMarketEventStyle.None;
        }

        // The button is filled before it is shown, so it never appears with stale data.
        currentButton.Setbutton(storeinfo);
        unCurrentButton.mainGO.SetActive(false);
        currentButton.mainGO.SetActive(true);

        SetEventMark(storeinfo);
    }

    protected override void SetEventMark(Protocol.stStoreInfo storeinfo)
    {
        base.SetEventMark(storeinfo);
    }
}
