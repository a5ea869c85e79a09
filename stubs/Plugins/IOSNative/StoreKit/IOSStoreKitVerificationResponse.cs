// Stand-in for Stan's Assets IOS Native's IOSStoreKitVerificationResponse (third-party plug-in).

/// <summary>
/// Apple's answer to a receipt verification.
/// </summary>
public class IOSStoreKitVerificationResponse
{
    public string receipt = string.Empty;

    public string productIdentifier = string.Empty;

    public string originalJSON = string.Empty;
}
