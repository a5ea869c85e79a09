/// <summary>
/// A store purchase as Google's billing reports it.
/// </summary>
public class stPurchaseItemInfo
{
    public string sku = string.Empty;
    public string payload = string.Empty;
    public string token = string.Empty;
    public string orderID = string.Empty;
    public string originalJson = string.Empty;
    public string signature = string.Empty;
}
