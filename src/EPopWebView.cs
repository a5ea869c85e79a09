/// <summary>
/// The web-view popups that GlobalUI.uiwebview stacks.
/// </summary>
public enum EPopWebView
{
    None,
    Notice,
    NoticeBoard,
    Event,
    Exit,
}
