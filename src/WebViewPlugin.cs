/*
 * Wraps a native Android WebViewManager object and forwards web view requests to it, each naming a
 * web view by a string key. The lazily built singleton from instance runs init once, which gets
 * the manager through AndroidJavaClass, except in the editor, where webviewmng stays null and
 * every method returns at once (0 for the size getters). Rects and positions given in Unity screen
 * pixels are scaled to the native resolution by a ratio worked out on the first conversion.
 */
using UnityEngine;

public class WebViewPlugin
{
    static WebViewPlugin _instance = null;
    public static WebViewPlugin instance
    {
        get
        {
            if (_instance == null)
            {
                // init runs right after construction, so callers of instance always get an object
                // that has already tried to reach the native manager.
                _instance = new WebViewPlugin();
                _instance.init();
            }
            return _instance;
        }
    }

    // For Android

    // 웹뷰의 영역을 구한다 아리 월드 좌표값이 아니다.
    private Vector2 and_resolution = new Vector2(0, 0);

    // 빌드 화살표 해상도에 대한 비율(오른쪽기준)
    private Vector2 displaypct = new Vector2(0, 0);


    private int _aridwidth;
    private int _aridheight;

    public WebViewPlugin()
    {
    }

    void GetRect()
    {
        if (webviewmng == null) return;
        string strSize = webviewmng.Call<string>("GetWndSize");
        string[] size = strSize.Split(',');
        _aridwidth = int.Parse(size[0]);
        _aridheight = int.Parse(size[1]);
    }

    public int aridwidth
    {
        get
        {
            // The native size is fetched again on every read while the stored value is zero or
            // less, so it is only cached once the native side reports a positive size.
            if (_aridwidth <= 0)
            {
                GetRect();
            }
            return _aridwidth;
        }
    }

    public int aridheight
    {
        get
        {
            if (_aridheight <= 0)
            {
                GetRect();
            }
            return _aridheight;
        }
    }

    AndroidJavaObject webviewmng { get; set; }

    public void init()
    {
        if (Application.isEditor) return;

        // The Java class name is the app's PluginManager.BundleID followed by ".WebViewManager",
        // and GetInstance must be a static method on it.
        var webview = new AndroidJavaClass(PluginManager.BundleID + ".WebViewManager");
        webviewmng = webview.CallStatic<AndroidJavaObject>("GetInstance");
    }

    // 웹뷰 매니저의 표시 요청을 수행한다.
    public void DisplayCall()
    {
        if (webviewmng == null) return;

        webviewmng.Call("DisplayCall");
    }

    // 웹뷰의 영역을 구한다 아리 월드 좌표값이 아니다.
    void ConvertDisplayToAndroid(ref Rect _rc)
    {
        // A zero x ratio means not yet computed, so the native width and height are read once and
        // the ratio is kept for later calls. This method does not check webviewmng itself; its
        // callers do so first.
        if (displaypct.x == 0)
        {
            and_resolution.x = webviewmng.Get<int>("width");
            and_resolution.y = webviewmng.Get<int>("height");
            displaypct.x = (float)and_resolution.x / Screen.width;
            displaypct.y = (float)and_resolution.y / Screen.height;
        }
        // Example: a native width of 1080 on a 720-pixel Unity screen gives x ratio 1.5, so a rect
        // at x 100 with width 200 becomes x 150 with width 300.
        _rc.Set(_rc.x * displaypct.x, _rc.y * displaypct.y, _rc.width * displaypct.x, _rc.height * displaypct.y);
    }

    public void AddWebView(string key, string _gameObject, string _sendFunc)
    {
        if (webviewmng == null) return;
        webviewmng.Call("AddWebView", key, _gameObject, _sendFunc);
    }

    public void AddWebView(string key, string _gameObject, string _sendFunc, string url, bool visible)
    {
        if (webviewmng == null) return;
        webviewmng.Call("AddWebView", key, _gameObject, _sendFunc, url, visible);
    }

    public void AddWebView(string key, string _gameObject, string _sendFunc, string url, int l, int t, int w, int h, bool visible)
    {
        if (webviewmng == null) return;
        webviewmng.Call("AddWebView", key, _gameObject, _sendFunc, url, l, t, w, h, visible);
    }

    public void RemoveWebView(string key)
    {
        if (webviewmng == null) return;
        webviewmng.Call("RemoveWebView", key);
    }

    public void Clear()
    {
        if (webviewmng == null) return;
        webviewmng.Call("Clear");
    }

    public void LoadURL(string key, string url)
    {
        if (webviewmng == null) return;
        webviewmng.Call("LoadURL", key, url);
    }

    // 웹뷰를 보이기
    public void VisibleWebView(string key, bool visibility)
    {
        if (webviewmng == null) return;
        webviewmng.Call("ShowWebView", key,visibility);
    }

    // 웹뷰의 영역 설정
    public void SetRect(string key,Rect _rc)
    {
        if (webviewmng == null) return;
        ConvertDisplayToAndroid(ref _rc);
        // The int casts drop the fraction, so a scaled 150.9 is sent as 150.
        webviewmng.Call("SetRect", key, (int)_rc.x, (int)_rc.y, (int)_rc.width, (int)_rc.height);
    }

    // 웹뷰의 포지션 설정
    public void SetPosition(string key, float x, float y)
    {
        if (webviewmng == null) return;
        // Width and height are zero because only the scaled position is sent.
        Rect _rc = new Rect(x, y, 0, 0);
        ConvertDisplayToAndroid(ref _rc);
        webviewmng.Call("SetPosition", key, (int)_rc.x, (int)_rc.y);
    }

    // 웹뷰의 사이즈 설정
    public void SetSize(string key,float w, float h)
    {
        if (webviewmng == null) return;
        // Position is zero because only the scaled size is sent.
        Rect _rc = new Rect(0, 0, w, h);
        ConvertDisplayToAndroid(ref _rc);
        webviewmng.Call("SetSize", key, (int)_rc.width, (int)_rc.height);
    }

    // Back Key를 눌렀을때
    public void Back(string key)
    {
        if (webviewmng == null) return;
        Debug.Log("Unity::WebViewBack");
        webviewmng.Call("WebViewBack", key);
    }

    public int GetWidth()
    {
        if (webviewmng == null) return 0;
        return webviewmng.Call<int>("GetWidth");
    }

    public int GetHeight()
    {
        if (webviewmng == null) return 0;
        return webviewmng.Call<int>("GetHeight");
    }

    // For Android End

    private void CallFromNative(string msg)
    {
        Debug.Log(msg);
    }
}
