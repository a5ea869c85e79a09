using System;
using System.Collections;
using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// Sends one of the device ids that PluginManager holds (the push token or the advertising id)
/// to the server for the logged-in player.
/// </summary>
public class AndroidMetaDataRegister : MonoBehaviour
{
    public IEnumerator Start_MetaDataRegister(eProtocol protocol, Action<bool> onComplete)
    {
        PluginManager plugin = Core.Presenter.Get<PluginManager>();
        WebProtocols protocols = Core.Presenter.Get<WebProtocols>();
        bool success = false;

        switch (protocol)
        {
            case eProtocol.PROTOCOL_SAVE_GCM_TOKEN:
                yield return StartCoroutine(protocols.SaveGcmToken(Core.Singleton.Get<GameRegistry>().User.USN, plugin.GetGcmToken(), PluginManager.PhoneNumber, bSuccess => success = bSuccess));
                break;
            case eProtocol.PROTOCOL_SAVE_ADID:
                yield return StartCoroutine(protocols.Save_ADID(plugin.GetADID(), bSuccess => success = bSuccess));
                break;
        }

        onComplete(success);
    }
}
