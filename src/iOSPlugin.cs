/*
 * A Presenter registered with Core for iOS. It declares native entry points with
 * DllImport("__Internal"), but GetTimeZoneName returns a fixed zone name and GetIDFA returns an
 * empty string without calling them. SendToIOSPlugin packs a method name and its arguments into a
 * JSON object and passes it to RequestToNativeiOS.
 */
using Assets.Scripts.Cores;
using JsonFx.Json;
using System.Collections.Generic;

using UnityEngine;
using System.Runtime.InteropServices;
using Assets.Scripts.Cores.Interfaces;

public class iOSPlugin : Presenter, IInitializer
{

    [DllImport("__Internal")]
    private static extern void RequestToNativeiOS(string message);

    [DllImport("__Internal")]
    private static extern System.IntPtr NativeGetTimeZoneName();

    [DllImport("__Internal")]
    private static extern System.IntPtr NativeGetIDFA();

    public iOSPlugin()
    {

    }



    public string GetTimeZoneName()
    {
        return "Asia/Seoul";
    }

    public string GetIDFA()
    {
        return string.Empty;
    }

    
    //해당 함수 구현 iOS에는 없는 함수
    private void SendToIOSPlugin(string methodName, params object[] args)
    {
        Debug.Log("Send del ");

        object[] values = null;

        // Null arguments and an empty argument array are treated alike: neither adds any numbered
        // keys.
        if( (args != null) && (args.Length > 0) )
        {
            values = args;
        }

        // iOS에는 팝업 메시지를 출력하면 로그를 볼 수 없기 때문에 임시로 로그를 json형태로 만든 후 Native에 보냄
        RequestToNativeiOS(GetData(methodName, values));
    }

    /// <summary>
    /// Arguments are keyed by position. For example, ("Show", ["a", 3]) gives
    /// {"callMethod":"Show","0":"a","1":3}. Numeric keys cannot collide with "callMethod".
    /// </summary>
    private string GetData(string methodName, object[] values)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("callMethod", methodName);

        if((values != null) && (values.Length > 0))
        {
            for (int i = 0; i < values.Length; ++i)
            {
                dic.Add(i.ToString(), values[i]);
            }
        }

        return WriteData(dic);
    }

    public string WriteData(Dictionary<string, object> dic)
    {
        return JsonWriter.Serialize(dic);
    }

    public void OnClick_IOS_WebView()
    {
        string webviewlink = Core.Presenter.Get<SFManager>().webviewLink;
        // With no link configured the method does nothing. Otherwise Application.OpenURL hands the
        // link to the system.
        if (string.IsNullOrEmpty(webviewlink))
        {
            return;
        }

        Application.OpenURL(webviewlink);
    }

    public void Initialize()
    {
    }
}
