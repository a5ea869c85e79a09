/*
 * Renders one clan history entry as a dated line, coloring the nickname inside the event text and
 * then coloring the whole message.
 */
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Clan
{
    public class ClanBoard_HistoryItem : MonoBehaviour
    {
        public UILabel uiText;

        public void SetItem(ClanBoard_History info)
        {
            if (info == null) { return; }

            string nickname = UIUtil.BBColor(info.nickname, "e3a51a");
            string historyMsg = ClanUtil.GetHistoryString((eClanHistoryEvent)info.eventID, nickname);
            // When there is no text for the event ID, the label keeps whatever it showed before.
            if (!string.IsNullOrEmpty(historyMsg))
            {
                historyMsg = UIUtil.BBColor(historyMsg, "a4d2fc");
                uiText.text = info.reg_Date.ToString("yyyy.MM.dd") + "   " + historyMsg;
            }
        }
    }
}
