/*
 * Scroll-list row showing one rank with its experience range, taking entries from the experience
 * table in reverse so that row 0 is the last table entry.
 */
using UnityEngine;
using System.Text;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class RankExpItem : HM_ScrollObject
{
    public UILabel uiRankName;
    public UISprite uiRankClass;
    public UISprite uiRankSubClass;

    public UILabel uiExpRange;

    public GameObject objSelect;

    public override void Draw(object data, poolingInfo drawData)
    {
        int drawIndex = drawData.dataIndex;
        Set(drawIndex);
    }

    public void Set(int level)
    {
        // 총 테이블 개수 가져오기
        dfExpTableInfo rFactory = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfExpTableInfo>(0); // expTable id = 0
        int tableCount = rFactory.Table.Length;

        // Rows count down from the end of the table. With 50 entries, level 0 gives arrayIndex 50
        // and level 1 gives 49.
        int arrayIndex = tableCount - level;
        int nextArrayIndex = tableCount - level + 1;
        dfRankInfo rRank = UIUtil.GetRankInfo(arrayIndex);

        uiRankName.text = rRank.strRepresentName;

        uiRankClass.spriteName = UIUtil.GetCurrRankIcon(arrayIndex, string.Empty);

        uiRankSubClass.spriteName = UIUtil.GetCurrSubRankIcon(arrayIndex);

        StringBuilder sb = new StringBuilder();
        sb.Append(rFactory.Table[arrayIndex - 1].exp);
        sb.Append(" ~ ");
        // With 50 entries, level 0 reads Table[49] and nextArrayIndex 51 fails this check, so the
        // range is left open as "exp ~ ".
        if (tableCount > nextArrayIndex - 1)
        {
            sb.Append(rFactory.Table[nextArrayIndex - 1].exp);
        }
        uiExpRange.text = sb.ToString();

        int myRankLevel = Core.Singleton.Get<GameRegistry>().User.Level;
        // Highlights the row whose arrayIndex equals the user's level.
        objSelect.SetActive(myRankLevel == arrayIndex);
    }


}
