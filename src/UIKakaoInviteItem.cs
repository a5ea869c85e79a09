/*
 * Holds references to an invite row's profile texture, nickname label and button objects;
 * stKakaoInviteInfo carries no fields, and SetItem, the image callback and the click handlers
 * perform no work when called.
 */
using UnityEngine;
using Assets.Scripts.User;
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class stKakaoInviteInfo
{
}

public class UIKakaoInviteItem : MonoBehaviour
{
    public UITexture uiImage;
    public UILabel uiNickName;
    public GameObject[] Bt_Invite;

    public void SetItem(stKakaoInviteInfo info, int _index)
    {
    }

    void onCompleteProfileImage(String uuid, Texture2D texture)
    {
    }

    void ChangeObject(GameObject[] objs, int index)
    {
    }

    public void Click_Invite()
    {
    }

    public void Click_Sended()
    {
    }

    public void Click_Impossible()
    {
    }

    void _Process_invite()
    {
    }

    public void Click_DontSend_Bt()
    {
    }
}
