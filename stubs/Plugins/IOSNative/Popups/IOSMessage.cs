// Stand-in for Stan's Assets IOS Native's IOSMessage (third-party plug-in).

/// <summary>
/// A native message box with an OK button. Nothing is shown here; the message is only kept.
/// </summary>
public class IOSMessage
{
    public string title;

    public string message;

    public static IOSMessage Create(string title, string message)
    {
        IOSMessage popup = new IOSMessage();
        popup.title = title;
        popup.message = message;
        return popup;
    }
}
