/// <summary>
/// A purchase in the billing flow: the store's receipt and the shop entry it pays for.
/// </summary>
public class stPurchaseData
{
    public stPurchaseItemInfo pInfo = new stPurchaseItemInfo();
    public stBuyInfo iInfo;
}
