/*
 * Marks a store item with the probability-up style, set before the base initializes; SetEvent only
 * draws the base mark.
 */
using Protocol;

public class BuyEventPctUpUI : BuyEventBaseUI
{
    public override void Init()
    {
        evtStyle = eMarketEventStyle.PctUp;
        base.Init();
    }
    public override void SetEvent(stStoreInfo storeinfo)
    {
        SetEventMark(storeinfo);
    }

    protected override void SetEventMark(stStoreInfo storeinfo)
    {
        base.SetEventMark(storeinfo);
    }
}
