using Assets.Scripts.Cores;
using Assets.Scripts.User;
using UnityEngine;

/// <summary>
/// One row of the mailbox (PopMail): the item a mail gives, how many and when it came. uiindex is
/// the row's place on the page; clicking the row claims the mail, pressing it shows the tooltip.
/// </summary>
public class MailItem : MonoBehaviour
{
	public UISprite uiItemImage;
	public UILabel uiItemName;
	public UILabel uiItemCount;
	public UILabel uiRegDate;
	public GameObject objNew;

	[HideInInspector]
	public int uiindex;

	private dfItemInfo _itemInfo;

	/// <summary>
	/// view_f is the mailbox's read mode; a mail not yet read shows the new mark outside it.
	/// </summary>
	public void SetItem(Maildata data, bool view_f)
	{
		MailInfo mail = Core.Singleton.Get<GameRegistry>().User.MailDatas[data.dataseq];
		_itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(mail.give_itemid);
		if (_itemInfo != null)
		{
			uiItemImage.spriteName = _itemInfo.itemimage;
			uiItemName.text = _itemInfo.strRepresentName;
		}
		uiItemCount.text = "x" + mail.give_count;
		uiRegDate.text = mail.regdate.ToString("yyyy-MM-dd");
		objNew.SetActive(!view_f && !mail.view_f);
	}

	public void OnClick_GetItem()
	{
		PopMail.instance.GetItem(PopMail.instance.UItoIndex(uiindex));
	}

	public void OnPress_ToolTip(bool press)
	{
		if (_itemInfo != null)
		{
			PopMail.instance.ToolTip(_itemInfo, transform.localPosition, press);
		}
	}
}
