/*
 * Fills a clan notice row: a header with the date, the poster's position name and nickname, and
 * the colored message below.
 */
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{
    public class ClanBoard_NoticeItem : MonoBehaviour
    {
        public UILabel uiText1;
        public UILabel uiText2;

        public void SetItem(ClanBoard_Notice info)
        {
            if (info == null)
                return;

            // The header reads as the date, then the position and nickname inside brackets.
            uiText1.text = info.reg_Date.ToString("yyyy.MM.dd")
                + " ["
                + ClanUtil.GetPositionString(info.position)
                + ": " + info.nickname + "]";

            uiText2.text = UIUtil.BBColor(info.message, "a4d2fc");
        }
    }
}
