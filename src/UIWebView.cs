/*
 * Places a native web view from WebViewPlugin over the rectangle of an NGUI widget and forwards
 * load, visibility, position and back requests to it. The view is identified by currentkey, the
 * game object's instance ID as a string; CallWebView sets it and RemoveWebView destroys the view
 * and clears it, after which LoadURL and WebViewVisible do nothing. Native messages go to a named
 * method on a chosen game object, by default CallFromNative here, which only logs them.
 */
using System;
using UnityEngine;

[Serializable]
public class UIWebView : MonoBehaviour
{
    public UIWidget widget;

    public GameObject iosWebViewPrefab;

    private iOSWebView iosWebView;

    private UIRoot root;

    private GameObject callbackobj;

    private string callbackfunc = string.Empty;

    public string currenturl
    {
        get;
        private set;
    }

    public string currentkey
    {
        get;
        private set;
    }

    public bool isVisible
    {
        get;
        private set;
    }

    public void CallWebView(string _url, bool visible = true, GameObject _callbackobj = null, string _callbackfunc = null)
    {
        if (widget == null)
        {
            return;
        }
        // The key lasts until RemoveWebView, so calling again without removing sends the same key
        // to the plugin.
        if (currentkey == null)
        {
            currentkey = this.gameObject.GetInstanceID().ToString();
        }
        if (root == null)
        {
            this.root = NGUITools.GetRoot(widget.gameObject).GetComponent<UIRoot>();
            if (root == null)
            {
                root = widget.gameObject.GetComponent<UIRoot>();
            }
        }
        if (_callbackobj == null)
        {
            _callbackobj = this.gameObject;
        }
        if (string.IsNullOrEmpty(_callbackfunc))
        {
            _callbackfunc = "CallFromNative";
        }
        callbackobj = _callbackobj;
        callbackfunc = _callbackfunc;

        isVisible = visible;

        Rect rc = GetIOSPosition();

        Debug.Log("Ios_Webview Position: " + rc.x + ", " + rc.y + ", " + rc.width + ", " + rc.height);
		Vector2 pos = GetTopLeftPos();
		// Example: root 1280 by 720, widget top-left at local (-100, 50) becomes (540, 310),
		// counted from the top-left corner with y down.
		ConvertToPos(ref pos);

        // Scales design units to the plugin's resolution; with aridwidth 1920 over manualWidth
        // 1280, an x of 540 becomes 810.
        float fWidthRatio = (float)WebViewPlugin.instance.aridwidth / (float)root.manualWidth;
        float fHeightRatio = (float)WebViewPlugin.instance.aridheight / (float)root.manualHeight;

        // The plugin receives only the callback object's name and method name; the widget's width
        // and height are scaled by the same ratios.
        WebViewPlugin.instance.AddWebView(
            currentkey,
            _callbackobj.name,
            _callbackfunc,
            _url,
            (int)(pos.x * fWidthRatio),
            (int)(pos.y * fHeightRatio),
            (int)(widget.width * fWidthRatio),
            (int)(widget.height * fHeightRatio),
            visible
        );
    }

    private void onLoadComplete_IOS(bool success)
    {
        Debug.Log("onLoadComplete_UIWebView");
        Rect rc = GetIOSPosition();

        Debug.Log("Ios_Webview Position: " + rc.x + ", " + rc.y + ", " + rc.width + ", " + rc.height);

        iosWebView.ReSize((int)rc.y, (int)rc.x, (int)rc.height, (int)rc.width);
    }

    public void RemoveWebView()
    {
        if (currentkey == null)
        {
            return;
        }
        WebViewPlugin.instance.RemoveWebView(currentkey);
        isVisible = false;
        // With the key cleared, the next CallWebView creates a fresh view.
        currentkey = null;
        callbackfunc = string.Empty;
        callbackobj = null;
    }

    public void LoadURL(string _url)
    {
        if (currentkey == null)
        {
            return;
        }
        WebViewPlugin.instance.LoadURL(currentkey, _url);
    }

    public void WebViewVisible(bool _v)
    {
        if (currentkey == null)
        {
            return;
        }
        isVisible = _v;
        WebViewPlugin.instance.VisibleWebView(currentkey, _v);
    }

    public void CallFromNative(string _strlog)
    {
        Debug.Log(_strlog);
    }

    public void SetRect(Rect _rc)
    {
        Vector2 pos = new Vector2(_rc.x, _rc.y);
        ConvertToPos(ref pos);
        _rc.x = pos.x;
        _rc.y = pos.y;
        WebViewPlugin.instance.SetRect(currentkey, _rc);
    }

    public void SetPosition(float _x, float _y)
    {
        Vector2 pos = new Vector2(_x, _y);
        ConvertToPos(ref pos);
        WebViewPlugin.instance.SetPosition(currentkey, pos.x, pos.y);
    }

    public void SetSize(float _w, float _h)
    {
        Vector2 pos = new Vector2(_w, _h);
        ConvertToPos(ref pos);
        WebViewPlugin.instance.SetSize(currentkey, _w, _h);
    }

    public void Process_back()
    {
        WebViewPlugin.instance.Back(currentkey);
    }

    public Vector2 GetTopLeftPos()
    {
        Matrix4x4 toWorldMatrix = root.transform.worldToLocalMatrix;
        // NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so index 1 is
        // the top-left; the matrix maps it into the root's local space, centred with y up.
        Vector3[] v = widget.worldCorners;
        Vector3 pos = toWorldMatrix.MultiplyPoint3x4(v[1]);
        return pos;
    }    

    public Rect GetIOSPosition()
    {
        Vector3[] corners = widget.worldCorners;

        Vector3[] positions = new Vector3[corners.Length];
        for (int i = 0, imax = corners.Length; i < imax; ++i)
        {
            Vector3 position = UICamera.mainCamera.WorldToViewportPoint(corners[i]);
            positions[i] = position;
        }

        int iScreenWidth = UniWebViewHelper.screenWidth;
        int iScreenHeight = UniWebViewHelper.screenHeight;

        Rect rc = new Rect();
        // Viewport values run 0 to 1 from the bottom-left; x and y are the top-left corner's
        // offsets from the left and top, while width and height are the bottom-right corner's
        // distances to the right and bottom edges. Example on 1000 by 800 with corners (0.1, 0.9)
        // and (0.8, 0.2): x 100, y 80, width 200, height 160.
        rc.x = positions[1].x * iScreenWidth;
        rc.y = iScreenHeight - (positions[1].y * iScreenHeight);
        rc.width = iScreenWidth - (positions[3].x * iScreenWidth);
        rc.height = positions[3].y * iScreenHeight;

        return rc;
    }

    public Rect GetPosition()
    {
        Vector3[] corners = widget.worldCorners;

        Vector3[] positions = new Vector3[corners.Length];
        for (int i = 0, imax = corners.Length; i < imax; ++i)
        {
            Vector3 position = UICamera.mainCamera.WorldToScreenPoint(corners[i]);
            positions[i] = position;
        }

        // Example: screen corners (100, 700) and (400, 500) on an 800-pixel-high screen give x
        // 100, y 100, width 300, height 200.
        return new Rect
        {
            x = positions[1].x,
            y = (Screen.height - positions[1].y),
            width = (positions[3].x - positions[1].x),
            height = (positions[1].y - positions[3].y)
        };
    }

    private void ConvertToPos(ref Vector2 _position)
    {
        // Turns root-local coordinates, centred with y up, into design units from the top-left
        // with y down.
        _position.x += root.manualWidth / 2f;
        _position.y = -_position.y + root.manualHeight / 2f;
    }

    private void ConvertToPos_IOS(ref Vector2 _position)
    {
        _position.x += Screen.width / 2f;
        _position.y = -_position.y + Screen.height / 2f;
    }

    private float ReSizeXPos(float value)
    {
        // Example: 640 of a 1280 design width on a 1920-pixel screen gives 960.
        float rv = value / (float)root.manualWidth;
        return (float)Screen.width * rv;
    }

    private float ReSizeYPos(float value)
    {
        float rv = value / (float)root.manualHeight;
        return (float)Screen.height * rv;
    }

    public delegate void RecallFunc();
}
