// Stand-in for Stan's Assets IOS Native's InAppPurchaseState (third-party plug-in).

/// <summary>
/// Where a StoreKit transaction ended.
/// </summary>
public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed
}
