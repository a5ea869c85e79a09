/*
 * Shows one clan join request row. Init finds the child widgets by path under mainGO. SetItem
 * fills them from a ClanMemberInfo and keeps that record. The management click passes the member's
 * usn and nickname to the join popup through its static fields. Init must run before SetItem,
 * because SetData writes to the widgets Init found.
 */
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{ 
    public class ClanBoard_JoinReqItem : MonoBehaviour
    {
        [System.Serializable]
        public class UI_UserInfo : ControlHelper
        {
            [HideInInspector]
            public UISprite faceIcon; // 캐릭터 썸네일

            [HideInInspector]
            public UISprite rankIcon; // Rank 이미지

            [HideInInspector]
            public UISprite subRankIcon; // SubRank 이미지

            [HideInInspector]
            public UILabel nickname; // User닉네임

            [HideInInspector]
            public UILabel VIP_Level;

            [HideInInspector]
            public UILabel joinReqTime;


            public override void Init()
            {
                bUseLog = false;
                // If a lookup throws, the block ends there, leaving that field and every later one
                // unset, with no log.
                try
                {
                    faceIcon = GetUIControl<UISprite>(mainGO, "Info/Slot/Face_Icon");

                    rankIcon = GetUIControl<UISprite>(mainGO, "Info/Rank_Icon"); // PlayerRank
                    subRankIcon = GetUIControl<UISprite>(mainGO, "Info/Rank_Icon/Sub_Rank"); // SubRank

                    nickname = GetUIControl<UILabel>(mainGO, "Info/Nickname_Txt");
                    VIP_Level = GetUIControl<UILabel>(mainGO, "Info/Slot/VIP_Level");

                    joinReqTime = GetUIControl<UILabel>(mainGO, "Info/Contact_Icon/RequestTime_Txt");
                }
                catch { }
            }

            public void SetData(ClanMemberInfo info)
            {
                if (info == null)
                    return;

                nickname.text = info.nickname;

                faceIcon.spriteName = UIUtil.GetCharIcon(info.charItemCode, "Slot");
                // The rank and sub-rank icons both come from the same level value.
                rankIcon.spriteName = UIUtil.GetCurrRankIcon(info.level);
                subRankIcon.spriteName = UIUtil.GetCurrSubRankIcon(info.level);

                // A VIP level of zero or below hides the label, though its text is still written.
                VIP_Level.gameObject.SetActive(info.vip_Level > 0);
                VIP_Level.text = "VIP " + info.vip_Level;

                joinReqTime.text = info.joinDate.ToString("yyyy.MM.dd");
            }
        }


        public UI_UserInfo uiUserInfo;

        /// <summary>
        /// Kept from the last SetItem call so the management click knows which applicant it acts
        /// on.
        /// </summary>
        ClanMemberInfo data;
        
        public void Init()
        {
            uiUserInfo.Init();
        }

        public void SetItem(ClanMemberInfo item)
        {
            if(item == null)
            {
                return;
            }

            data = item;

            uiUserInfo.SetData(item);            
        }

        public void OnClick_Management()
        {
            // The static target fields are filled before the popup opens so it can read them when
            // shown.
            PopClan_PopupMenuJoin.target_usn = data.usn;
            PopClan_PopupMenuJoin.target_nickname = data.nickname;

            GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_PopupMenuJoin);
        }
    }    
}
