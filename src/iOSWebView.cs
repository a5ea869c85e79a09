/*
 * Exposes a web view API for showing, resizing, loading, going back and destroying, with default
 * insets of 150 and 430. Every method body is empty, so the calls do nothing and
 * OnLoadComplete_Func is never invoked here.
 */
using JsonFx.Json;

using UnityEngine;

public class iOSWebView : MonoBehaviour {
    public LoadComplete OnLoadComplete_Func;
	public delegate void LoadComplete(bool success);

    public void ShowWebView(string url, LoadComplete _onLoadComplete, int top = 150, int left = 430, int bottom = 150, int right = 430)
    {
        
    }

    public void DestoryWebView()
    {
        
    }

    public void ReSize(int top = 150, int left = 430, int bottom = 150, int right = 430)
    {
        
    }

    public void Load(string _url)
    {
        
    }

    public void GoBack()
    {
        
    }
}
