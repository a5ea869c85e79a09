// Stand-in for Stan's Assets IOS Native's IOSNativePopUpManager (third-party plug-in).

/// <summary>
/// Native alert boxes; nothing is shown here.
/// </summary>
public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
    }
}
