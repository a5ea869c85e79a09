// Stand-in for Stan's Assets IOS Native's IOSStoreKitRestoreResult (third-party plug-in).
using SA.Common.Models;

/// <summary>
/// The outcome of restoring earlier purchases.
/// </summary>
public class IOSStoreKitRestoreResult : Result
{
    public IOSStoreKitRestoreResult(Error error) : base(error)
    {
    }
}
