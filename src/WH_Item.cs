using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// One owned item (not a weapon) in the warehouse list (MainWarehouse): icon, grade, name, how
/// many are held and, for a timed item, the time left.
/// </summary>
public class WH_Item : MonoBehaviour
{
	public UISprite uiItemImage;
	public UISprite uiItemGrade;
	public UILabel uiItemName;
	public UILabel uiItemCount;
	public UILabel uiRemainTime;

	public void SetItem(long isn)
	{
		ItemInven inven = Core.Singleton.Get<GameRegistry>().User.GetItemFromIsn(isn);
		dfItemInfo info = inven != null ? Core.Presenter.Get<GameFactory>().GetItemInfo(inven.itemCode) : null;
		gameObject.SetActive(info != null);
		if (info == null)
		{
			return;
		}
		uiItemImage.spriteName = info.itemimage;
		uiItemGrade.spriteName = info.itemgradecolor;
		uiItemName.text = info.strRepresentName;
		uiItemCount.text = inven.use_cnt.ToString();
		bool timed = Util.IsExpiryItem(info);
		uiRemainTime.gameObject.SetActive(timed);
		if (timed)
		{
			uiRemainTime.text = Util.NowRemainDate(Core.Singleton.Get<GameRegistry>().nowTime, inven.endDate_dateTime, 2, 1);
		}
	}
}
