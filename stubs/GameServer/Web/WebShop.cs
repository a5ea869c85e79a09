// Part of the web server stand-in: the shop's ten-box draws (90), packages and their dated
// rewards (98, 112, 118), store receipts (104, 106), coupons (122), the VIP reward (119), the mail
// count and the package, selection and cartridge mails (52, 128-130) and Kakao invites (133).
using System.Collections.Generic;
using System.Linq;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        // The single box each ten-box bundle opens ten times, as the shipped dfItemInfo rows.
        static readonly Dictionary<string, string> TenBoxTable = new Dictionary<string, string>
        {
            { "FP05503", "FP05501" },
            { "FP05504", "FP05502" },
        };

        // args: usn, area, box item id, select area. The bundle is paid as the store sells it and
        // its ten boxes are opened at once.
        object _BuyTenBoxes(WebUser user, int itemId)
        {
            StoreRow row = StoreTable.FirstOrDefault(r => ItemId(r.ItemCode) == itemId && r.SellType != "C");
            if (row == null || !TenBoxTable.ContainsKey(row.ItemCode))
            {
                return _Error(ErrNoData);
            }
            if (row.SellType == "G" ? user.Gold < row.Price : user.Jewel < row.Price)
            {
                return _Error(row.SellType == "G" ? ErrLackGold : ErrLackJewel);
            }
            if (row.SellType == "G")
            {
                user.Gold -= row.Price;
            }
            else
            {
                user.Jewel -= row.Price;
            }
            return _Ok(Enumerable.Range(0, 10).Select(i => _OpenBox(user, TenBoxTable[row.ItemCode])).ToArray());
        }
    }
}
