// Stand-in for Stan's Assets IOS Native's IOSInAppPurchaseManager (third-party plug-in).
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;

/// <summary>
/// StoreKit on a device where in-app purchases are not available: loading the store fails and
/// every purchase comes back failed as cancelled, so nothing is ever paid.
/// </summary>
public class IOSInAppPurchaseManager : Singleton<IOSInAppPurchaseManager>
{
    private const int StoreUnavailableCode = 0;
    private const string StoreUnavailableMessage = "In-app purchases are not available on this device.";
    private const int PaymentCancelledCode = 2;
    private const string PaymentCancelledMessage = "Payment cancelled.";

    private readonly List<IOSProductTemplate> _products = new List<IOSProductTemplate>();

    public static event Action<Result> OnStoreKitInitComplete = delegate { };

    public static event Action<IOSStoreKitResult> OnTransactionComplete = delegate { };

    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete = delegate { };

    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete = delegate { };

    public bool IsInAppPurchasesEnabled
    {
        get { return false; }
    }

    public List<IOSProductTemplate> Products
    {
        get { return _products; }
    }

    public void AddProductId(string productId)
    {
        _products.Add(new IOSProductTemplate(productId));
    }

    public void LoadStore()
    {
        OnStoreKitInitComplete(new Result(new Error(StoreUnavailableCode, StoreUnavailableMessage)));
    }

    public void BuyProduct(string productId)
    {
        OnTransactionComplete(new IOSStoreKitResult(productId, new Error(PaymentCancelledCode, PaymentCancelledMessage)));
    }

    public void destory()
    {
        _products.Clear();
    }
}
