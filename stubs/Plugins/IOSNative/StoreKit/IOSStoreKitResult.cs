// Stand-in for Stan's Assets IOS Native's IOSStoreKitResult (third-party plug-in).
using SA.Common.Models;

/// <summary>
/// The outcome of a StoreKit transaction. Only failed transactions are made here, so receipt and
/// transaction id stay empty.
/// </summary>
public class IOSStoreKitResult : Result
{
    private readonly string _productIdentifier;

    public IOSStoreKitResult(string productIdentifier, Error error) : base(error)
    {
        _productIdentifier = productIdentifier;
    }

    public string ProductIdentifier
    {
        get { return _productIdentifier; }
    }

    public InAppPurchaseState State
    {
        get { return IsSucceeded ? InAppPurchaseState.Purchased : InAppPurchaseState.Failed; }
    }

    public string Receipt
    {
        get { return string.Empty; }
    }

    public string TransactionIdentifier
    {
        get { return string.Empty; }
    }
}
