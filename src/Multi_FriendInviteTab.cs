/*
 * Lists friends who can be invited to the current party in a pooled scroll view, with a
 * rate-limited refresh button. Init requests the friend list through the parent's coroutine. When
 * that request completes, the scroll callbacks are registered and the view is sized. DrawItems
 * later fills the rows from the same filtered list, sorted. isProcessingNetwork and onReflashTime
 * together gate the refresh button, and both the cooldown coroutine and the request callback
 * re-check them, so the button comes back only after both have finished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

public class Multi_FriendInviteTab : MonoBehaviour
{
    MultiBase parent;
    public HM_ScrollView objFriendView;
    public HM_ScrollGrid objFriendGrid;
    LobbyGrid objFriendLobbyGrid;

    public UIButton uiReflash_Bt;
    bool isProcessingNetwork = false;
    DateTime onReflashTime = new DateTime();
    int nextReflashsecond = 3;

    public void Init(MultiBase p)
    {
        parent = p;

        isProcessingNetwork = false;
        onReflashTime = DateTime.Now;
        CheckReflashUI();
        // The callback ignores bSuccess, so the view is built from whatever friend data the
        // registry holds.
        parent.StartCoroutine(Core.Presenter.Get<SFManager>().FriendList(FriendTab.Normal, (bool bSuccess) =>
        {
            Core.Presenter.Get<SFManager>().UpdateOnlineFriend();
            _Init();
        }));
    }

    void _Init()
    {
        if (objFriendView != null)
        {
            // Callbacks are registered only once; later calls only resize the view.
            if (objFriendView.draw_func == null)
            {
                objFriendView.RegisterValues(objFriendGrid, CreateItems, DrawItems);
                objFriendLobbyGrid = objFriendGrid.GetComponent<LobbyGrid>();
            }

            var list = GetInvitableFriendList();
            objFriendView.Init(list.Count);
        }
    }

    public void RefreshUI_FriendList(long usn = 0)
    {
        if (objFriendView != null)
        {
            List<stFriendInfo> list = GetInvitableFriendList();
            // A usn of 0 clears every invite flag and a positive usn clears only that friend's
            // flag. A negative value, such as the -1 from RefreshFriendList, leaves the flags
            // untouched.
            if (usn >= 0)
            {
                InitFriendInviteState(list, usn);
            }
            objFriendView.Init(list.Count);
        }
    }

    List<stFriendInfo> GetInvitableFriendList()
    {
        PartyInviteInfo inviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
        List<stFriendInfo> list = new List<stFriendInfo>();
        List<stFriendInfo> friendlist = Core.Singleton.Get<GameRegistry>().User.friendData[FriendTab.AllFriendList];
        for (int i = 0; i < friendlist.Count; i++)
        {
            // Offline friends are kept only when kakao_f is set, and anyone already in the party
            // is left out.
            if (friendlist[i].isOnline == false && friendlist[i].kakao_f == false)
                continue;

            PartyMemberInfo m = inviteInfo.GetPartyMember(friendlist[i].usn);
            if (m != null)
                continue;

            list.Add(friendlist[i]);
        }
        return list;
    }

    void InitFriendInviteState(List<stFriendInfo> friendList, long usn)
    {
        if (usn == 0)
        {
            for (var i = 0; i < friendList.Count; ++i)
            {
                // The list holds the registry's own friend objects, so clearing inviteState here
                // changes the stored data.
                friendList[i].inviteState = false;
            }
        }
        else
        {
            for (var i = 0; i < friendList.Count; ++i)
            {
                if (friendList[i].usn == usn)
                {
                    friendList[i].inviteState = false;
                    break;
                }
            }
        }
    }

    public void RefreshFriendList()
    {
        RefreshUI_FriendList(-1);
    }

    public void OnClick_RefreshFriendList()
    {
        // Clicks are ignored during the cooldown or while a request is in flight.
        if (DateTime.Now < onReflashTime || isProcessingNetwork)
            return;

        // For example, a click at 12:00:00 allows the next one at 12:00:03 at the earliest, and
        // only if the response has arrived by then.
        onReflashTime = DateTime.Now + new TimeSpan(0, 0, nextReflashsecond);
        isProcessingNetwork = true;
        parent.StartCoroutine(WaitReflash(nextReflashsecond));

        parent.StartCoroutine(Core.Presenter.Get<SFManager>().FriendList(FriendTab.Normal, (bool bSuccess) =>
        {
            isProcessingNetwork = false;

            //참가중인 파티원의 접속 상태 / 참가 소스
            Core.Presenter.Get<SFManager>().UpdateOnlineFriend();

            RefreshUI_FriendList(-1);
            CheckReflashUI();
        }));
    }
    IEnumerator WaitReflash(int sec)
    {
        UIUtil.SetButtonActive(uiReflash_Bt, false);
        yield return new WaitForSeconds(sec);
        CheckReflashUI();
        yield break;
    }
    void CheckReflashUI()
    {
        bool buse = (DateTime.Now >= onReflashTime && isProcessingNetwork == false);
        UIUtil.SetButtonActive(uiReflash_Bt, buse);
    }

    /// <summary>
    /// 아이템 생성
    /// </summary>
    public void CreateItems(HM_ScrollGrid _grid, int create_cnt)
    {
        if(objFriendLobbyGrid == null)
        {
            return;
        }

        for (int i = 0; i < create_cnt; i++)
        {
            objFriendLobbyGrid.AddItem();
        }
    }

    /// <summary>
    /// 아이템 설정
    /// </summary>
    public void DrawItems(HM_ScrollGrid grid, poolingInfo[] drawInfo)
    {
        // The count passed to objFriendView.Init comes from the same filter, so dataIndex lines up
        // with this sorted list as long as the friend data has not changed in between.
        List<stFriendInfo> friendList = GetInvitableFriendList();
        // Online friends come first, then higher level, then higher exp, then nickname in
        // ascending order.
        friendList = friendList.OrderByDescending(s => s.isOnline).ThenByDescending(s => s.level).ThenByDescending(s => s.exp).ThenBy(s => s.nick).ToList();

        // Any exception, such as a dataIndex past the end of the list, stops drawing the remaining
        // rows without a report.
        try
        {
            int index = 0;

            //data_index == 0부터 시작함.
            for (int row = 0; row < drawInfo.Length; row++)
            {
                index = drawInfo[row].dataIndex;

                stFriendInfo friend = friendList[index];
                FriendItem_Invite item = drawInfo[row].uiObj.GetComponent<FriendItem_Invite>();
                item.Init();
                item.SetItem(friend, index);
            }
        }
        catch (Exception)
        {
        }
    }
}
