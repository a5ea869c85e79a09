/// <summary>
/// The rest of WebViewPopupStack: the terms and event web-view popups it holds.
/// </summary>
public partial class WebViewPopupStack
{
    public Pop_Terms pop_terms;
    public Pop_EventWebView pop_event;
}
