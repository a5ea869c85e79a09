/*
 * Runs the mail popup: it loads the player's mail, sorts each mail into a Locker, Gacha or Stamina
 * category by the first two letters of its item code, and shows one category five mails per page.
 * Opening the popup starts _Init, which rebuilds the category map, reads mail and selects the
 * starting toggle; Refrush later repeats the read. Claiming goes through GetItem for one mail or
 * AllGetLists for the current page. Both end in _ProcessDispatch, which routes each mail to a
 * package, gacha, character or plain item request. The isdispatch flag, sendcategoryindex, and the
 * shared reward, update and fail lists tie these coroutines together, so only one claim may run at
 * a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using JsonFx.Json;
using UnityEngine;
using Assets.Scripts.Quest;

public class PopMail : PopUpPage
{
	/// <summary>
	/// Zero-based page within the current category; RefreshCategory clamps it to the category's
	/// last page.
	/// </summary>
	private int currentpage;

	private const int _createcount = 5;

	public enum EMailType
	{
		Locker,
		Gacha,
		Stamina,
		count,
		None
	}

	/// <summary>
	/// One reward line shown in the reward window; the two-argument constructor leaves isn at zero.
	/// </summary>
	private class _RewardItem
	{
		public string itemCode;

		public int itemCount;

		public long isn;

		public _RewardItem()
		{
		}

		public _RewardItem(string _itemCode, int _itemCount)
		{
			itemCode = _itemCode;
			itemCount = _itemCount;
			isn = 0L;
		}

		public _RewardItem(string _itemCode, int _itemCount, long _isn)
		{
			itemCode = _itemCode;
			itemCount = _itemCount;
			isn = _isn;
		}
	}

	public static PopMail instance = null;

	public CreateMail createMail;

	public UILabel uimaxpage;

	public UILabel uinowpage;

	public GameObject bt_pagenextbtn;

	public GameObject bt_pagebackbtn;

	public UILabel ui_mailadvice;

	public UIButton bt_allget;

	public List<tMailCategoryInfo> categorys = new List<tMailCategoryInfo>();

	/// <summary>
	/// Maps each EMailType to its category, rebuilt in ClearMail from the position of each entry in
	/// categorys.
	/// </summary>
	private Dictionary<EMailType, tMailCategoryInfo> dcategorys = new Dictionary<EMailType, tMailCategoryInfo>();

	/// <summary>
	/// Seqs of mails whose claim the server refused during the current claim run; a non-empty list
	/// triggers a full mail reload and an error popup.
	/// </summary>
	private List<long> failList = new List<long>();

	/// <summary>
	/// Time of the last accepted Refrush; default(DateTime) lets the first call through.
	/// </summary>
	private DateTime reftime = default(DateTime);

	private float waitrefsec = 1.2f;

	private Pop_SingleGetWnd singlepopup;

	/// <summary>
	/// List index of the mail being claimed within now.datas; _ProcessDispatch resets it to -1 when
	/// a dispatch finishes.
	/// </summary>
	private int sendcategoryindex;

	private bool view_f;

	private bool isReview;

	public GameObject objTooltip;

	public UILabel uiTooltipName;

	public UILabel uiTooltipDesc;

	public UILabel uiAllgetBtnText;

	private List<_RewardItem> rewardList = new List<_RewardItem>();

	/// <summary>
	/// Item codes collected through InputUpdateList during a claim and sent to SFManager.UpdateList
	/// afterwards.
	/// </summary>
	private List<int> updateList = new List<int>();

	/// <summary>
	/// Value passed to the reward window when it opens, set to 210 or 110 by the claim paths.
	/// </summary>
	private int rewardOpenValue;

	public bool isTest;

	/// <summary>
	/// Running amount added by claimed mails with item 5851 in one claim run, so _ProcessDispatch
	/// can check the limit before the server totals are refreshed.
	/// </summary>
	private int t_friendpoint;

	public static int createcount => 5;

	public EMailType nowType { get; private set; }

	public tMailCategoryInfo now
	{
		get
		{
			if (dcategorys.ContainsKey(nowType))
			{
				return dcategorys[nowType];
			}
			return null;
		}
	}

	/// <summary>
	/// True while a claim is in progress; GetItem and AllGetLists ignore new requests until it is
	/// cleared.
	/// </summary>
	public bool isdispatch { get; private set; }

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		bPopUpOpen = true;
	}

	/// <summary>
	/// nowType is set to Locker before _Init starts because _Init runs synchronously up to its
	/// first yield. The RefreshCategory inside ClearMail therefore reads a category that exists,
	/// not a null `now`.
	/// </summary>
	public override void EnterPopUp()
	{
		isReview = false;
		if (isdispatch)
		{
			StopDispatch();
		}
		isdispatch = false;
		nowType = EMailType.Locker;
		StartCoroutine("_Init");
		base.EnterPopUp();
		objTooltip.SetActive(value: false);
	}

	/// <summary>
	/// Puts every toggle back to its starting state and turns instant tweening off again, so the
	/// next open animates normally. After a gacha claim has set isReview, the review popup opens
	/// once this popup closes.
	/// </summary>
	public override void ClosePopUp()
	{
		for (int i = 0; i < categorys.Count; i++)
		{
			categorys[i].bt_toggle.value = categorys[i].bt_toggle.startsActive;
			categorys[i].bt_toggle.instantTween = false;
		}
		if (isReview)
		{
			isReview = false;
			base.ClosePopUp();
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_review);
		}
		else
		{
			base.ClosePopUp();
		}
	}

	/// <summary>
	/// Shows the tooltip while press is true and hides it when false, placing it at the given local
	/// position.
	/// </summary>
	public void ToolTip(dfItemInfo iteminfo, Vector2 pos, bool press)
	{
		uiTooltipName.text = iteminfo.strRepresentName;
		uiTooltipDesc.text = iteminfo.strDescription;
		objTooltip.transform.localPosition = pos;
		objTooltip.SetActive(press);
	}

	/// <summary>
	/// Empties the user's mail store and rebuilds dcategorys. categorys[0] becomes Locker, [1]
	/// Gacha and [2] Stamina, so the inspector order must follow the enum order. The grid is then
	/// padded to createcount rows. If it already has that many or more, num is zero or negative and
	/// no rows are added.
	/// </summary>
	private void ClearMail()
	{
		Core.Singleton.Get<GameRegistry>().User.MailDatas.Clear();
		dcategorys.Clear();
		for (int i = 0; i < categorys.Count; i++)
		{
			dcategorys.Add((EMailType)i, categorys[i]);
		}
		int num = createcount - createMail.lobbygrid.transform.childCount;
		for (int j = 0; j < num; j++)
		{
			createMail.AddUi();
		}
		RefreshData();
		RefreshCategory();
	}

	/// <summary>
	/// nowType is set to None before the read so that EnterCategory, which ignores a call for the
	/// type already shown, accepts the toggle marked startsActive. Instant tween is set so that
	/// selection snaps without animation.
	/// </summary>
	private IEnumerator _Init()
	{
		ClearMail();
		view_f = false;
		nowType = EMailType.None;
		yield return StartCoroutine(Core.Presenter.Get<SFManager>().ReadMail(view_f, delegate
		{
		}));
		RefreshData();
		for (int j = 0; j < categorys.Count; j++)
		{
			categorys[j].bt_toggle.instantTween = true;
			if (categorys[j].bt_toggle.startsActive)
			{
				EnterCategory(categorys[j].mail_type);
			}
		}
	}

	public void Init()
	{
	}

	/// <summary>
	/// Drops calls that arrive within waitrefsec of the last accepted one. For example, a call 0.5
	/// s after the previous refresh does nothing, and one 1.3 s after it starts _Refreshing.
	/// </summary>
	public void Refrush(bool _view_f = false)
	{
		if (!((DateTime.Now - reftime).TotalSeconds < (double)waitrefsec))
		{
			reftime = DateTime.Now;
			view_f = _view_f;
			StartCoroutine("_Refreshing");
		}
	}

	private IEnumerator _Refreshing()
	{
		ClearMail();
		yield return StartCoroutine(Core.Presenter.Get<SFManager>().ReadMail(view_f, delegate
		{
		}));
		RefreshData();
		RefreshCategory();
	}

	/// <summary>
	/// Re-buckets every mail in the user's mail store. Mails whose give_itemid has no factory item
	/// are left out of all categories. The item code must be at least two characters long for the
	/// Substring call.
	/// </summary>
	public void RefreshData()
	{
		ClearAllCategoryDatas();
		int key = 0;
		foreach (KeyValuePair<long, MailInfo> mailData in Core.Singleton.Get<GameRegistry>().User.MailDatas)
		{
			key = mailData.Value.give_itemid;
			dfItemInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(key);
			if (!(factoryItem == null))
			{
				EMailType mailType = GetMailType(factoryItem.itemcode.Substring(0, 2));
				dcategorys[mailType].AddData(mailData.Value.seq);
			}
		}
		for (int i = 0; i < categorys.Count; i++)
		{
			categorys[i].Refrush();
		}
	}

	/// <summary>
	/// Only the first two letters decide the category: "FP", "FU" and "RR" go to Gacha, "FM" and
	/// "FY" to Stamina, and every other prefix goes to Locker.
	/// </summary>
	public EMailType GetMailType(string itemType)
	{
		switch (itemType)
		{
		case "FP":
		case "FU":
		case "RR":
			return EMailType.Gacha;
		case "FM":
		case "FY":
			return EMailType.Stamina;
		default:
			return EMailType.Locker;
		}
	}

	/// <summary>
	/// Fills the five rows from the current page. Example: with currentpage 2 and countitem 12, num
	/// is 10 and num2 is min(max(0, 2), 5) = 2. Rows 0 and 1 show datas[10] and datas[11], and rows
	/// 2 to 4 are hidden. The bulk claim button is hidden in the Gacha category, where
	/// StartAllGetLists would not run.
	/// </summary>
	public void RefreshCategory()
	{
		currentpage = Mathf.Min(currentpage, Mathf.Max(0, now.max_page_num - 1));
		int num = currentpage * createcount;
		int num2 = Mathf.Min(Mathf.Max(0, dcategorys[nowType].countitem - num), createcount);
		for (int i = 0; i < createcount; i++)
		{
			if (i < num2)
			{
				createMail.uis[i].gameObject.SetActive(value: true);
				createMail.uis[i].SetItem(now.datas[num + i], view_f);
			}
			else
			{
				createMail.uis[i].gameObject.SetActive(value: false);
			}
		}
		createMail.lobbygrid.GetComponent<UIGrid>().Reposition();
		uiAllgetBtnText.text = Util.GetIntLanguageTable(436, currentpage + 1);
		UIButton uIButton = NGUITools.FindInParents<UIButton>(uiAllgetBtnText.gameObject);
		if (uIButton != null)
		{
			uIButton.gameObject.SetActive(nowType != EMailType.Gacha);
		}
		uinowpage.text = (currentpage + 1).ToString();
		uimaxpage.text = Mathf.Max(now.max_page_num, 1).ToString();
		bt_pagebackbtn.gameObject.SetActive(currentpage > 0);
		bt_pagenextbtn.gameObject.SetActive(currentpage < now.max_page_num - 1);
	}

	/// <summary>
	/// Maps Normal to child 0, Pressed to child 1 and Disabled to child 2. Any other state, such as
	/// Hover, falls back to child 0.
	/// </summary>
	private void SettingBtnState(GameObject btnobj, UIButtonColor.State state)
	{
		UIButton component = btnobj.GetComponent<UIButton>();
		if (!(component == null))
		{
			component.SetState(state, immediate: true);
			int index = 0;
			if (state == UIButtonColor.State.Normal)
			{
				index = 0;
			}
			else if (state == UIButtonColor.State.Pressed)
			{
				index = 1;
			}
			if (state == UIButtonColor.State.Disabled)
			{
				index = 2;
			}
			ToggleChildObject(btnobj, index);
		}
	}

	/// <summary>
	/// Shows only the child at index and hides its siblings. An index at or past the child count
	/// leaves every child unchanged.
	/// </summary>
	private void ToggleChildObject(GameObject btn, int index)
	{
		int childCount = btn.transform.childCount;
		if (index >= childCount || childCount < 0)
		{
			return;
		}
		for (int i = 0; i < childCount; i++)
		{
			btn.transform.GetChild(i).gameObject.SetActive(value: false);
		}
		btn.transform.GetChild(index).gameObject.SetActive(value: true);
	}

	private void ClearAllCategoryDatas()
	{
		for (int i = 0; i < categorys.Count; i++)
		{
			categorys[i].ClearCategory();
		}
	}

	/// <summary>
	/// Converts a row on the current page into its list entry. For example, page 2, row 3 reads
	/// datas[13].
	/// </summary>
	public Maildata UItoData(int _uiindex)
	{
		return now.datas[currentpage * createcount + _uiindex];
	}

	public int UItoIndex(int _uiindex)
	{
		return currentpage * createcount + _uiindex;
	}

	public void EMailTypeSetGacha()
	{
		EnterCategory(EMailType.Gacha);
	}

	public void EMailTypeSetStamina()
	{
		EnterCategory(EMailType.Stamina);
	}

	public void EMailTypeSetLocker()
	{
		EnterCategory(EMailType.Locker);
	}

	/// <summary>
	/// Does nothing for the type already shown or for a type missing from dcategorys, such as None.
	/// Switching always returns to the first page.
	/// </summary>
	public void EnterCategory(EMailType _type)
	{
		if (nowType != _type && dcategorys.ContainsKey(_type))
		{
			nowType = _type;
			dcategorys[_type].bt_toggle.value = true;
			currentpage = 0;
			RefreshCategory();
		}
	}

	public void NextPageMove()
	{
		// Clamped to the last page of the current category; the scroll view is reset before the
		// rows are refilled.
		currentpage = Mathf.Min(currentpage + 1, now.max_page_num - 1);
		createMail.scrollview.ResetPosition();
		RefreshCategory();
	}

	public void BackPageMove()
	{
		currentpage = Mathf.Max(currentpage - 1, 0);
		createMail.scrollview.ResetPosition();
		RefreshCategory();
	}

	public void PopMailReset()
	{
		RefreshCategory();
	}

	/// <summary>
	/// An empty category or a claim already running ends the request here. Otherwise isdispatch is
	/// taken before the coroutine starts.
	/// </summary>
	public void AllGetLists()
	{
		if (now.datas.Count <= 0 || isdispatch)
		{
			return;
		}
		isdispatch = true;
		StartAllGetLists();
	}

	private void StartAllGetLists()
	{
		if (nowType != EMailType.Gacha)
		{
			StartCoroutine("_AllGetLists");
		}
	}

	/// <summary>
	/// Three paths. FU mails open weapon selection with the mail seq, and isdispatch is released at
	/// once because no claim runs here. Buff items ask for confirmation first, with StartGetItem as
	/// the callback. Everything else is claimed immediately.
	/// </summary>
	public void GetItem(int _categoryindex)
	{
		if (!isdispatch)
		{
			isdispatch = true;
			sendcategoryindex = _categoryindex;
			int give_itemid = Core.Singleton.Get<GameRegistry>().User.MailDatas[now.datas[sendcategoryindex].dataseq].give_itemid;
			dfItemInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(give_itemid);
			if (factoryItem.itemcode.Substring(0, 2).Contains("FU"))
			{
				LobbyUI.instance.strWeaponSelectItemCode = factoryItem.itemcode;
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponSelect, Convert.ToString(now.datas[sendcategoryindex].dataseq));
				isdispatch = false;
			}
			else if (Util.IsBuffItem(factoryItem.itemcode))
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_MessageStep, StartGetItem, 8);
			}
			else
			{
				StartGetItem();
			}
		}
	}

	private void StartGetItem()
	{
		StartCoroutine("_GetItem");
	}

	/// <summary>
	/// Stops every coroutine on this component, including _Init, _Refreshing and any claim
	/// coroutine.
	/// </summary>
	public void StopDispatch()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Claims every eligible mail on the current page, at most five. Example: on page 1 with 7
	/// mails, possible_idx starts at 5 and _count is min(7 - 5, 5) = 2. A mail refused by
	/// PossibleAllGetItem is skipped by moving the index forward. After a successful dispatch, the
	/// dispatcher has called RemoveData on that slot, so the index stays and the next mail is read
	/// at the same position.
	/// </summary>
	private IEnumerator _AllGetLists()
	{
		t_friendpoint = 0;
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
		SFManager sfManager = Core.Presenter.Get<SFManager>();
		updateList.Clear();
		failList.Clear();
		rewardList.Clear();
		int possible_idx = currentpage * 5;
		int _count = Mathf.Min(now.datas.Count - possible_idx, 5);
		rewardOpenValue = 210;
		int success = -1;
		int isPossibleAllGetItem = 0;
		for (int i = 0; i < _count; i++)
		{
			sendcategoryindex = possible_idx;
			if (!PossibleAllGetItem(sendcategoryindex))
			{
				possible_idx++;
				isPossibleAllGetItem++;
				continue;
			}
			yield return StartCoroutine(_ProcessDispatch(delegate(int Sucess)
			{
				success = Sucess;
			}));
			// -10 means the friend point cap would be exceeded and -1 means the server refused the
			// mail; either way the mail stays, so the index moves past it.
			if (success < 0)
			{
				possible_idx++;
			}
		}
		// When every mail on the page was ineligible, nothing was sent. The blocking popup is
		// closed and the run ends without any refresh.
		if (isPossibleAllGetItem == _count)
		{
			failList.Clear();
			GlobalUI.instance.PopUpClose();
			isdispatch = false;
			yield break;
		}
		yield return StartCoroutine(sfManager.UpdateList(updateList));
		if ((bool)LobbyUI.instance)
		{
			LobbyUI.instance.UpdateUserInfo();
		}
		yield return StartCoroutine(sfManager.GetUserInfo(delegate
		{
		}));
		if ((bool)LobbyUI.instance)
		{
			LobbyUI.instance.UpdateUserInfo();
		}
		// Merges rewards by item code before the weapon count check. For example, two lines of the
		// same code with counts 3 and 2 become one entry of 5.
		Dictionary<string, int> itemcodes = new Dictionary<string, int>();
		itemcodes.Clear();
		for (int j = 0; j < rewardList.Count; j++)
		{
			if (itemcodes.ContainsKey(rewardList[j].itemCode))
			{
				itemcodes[rewardList[j].itemCode] += rewardList[j].itemCount;
			}
			else
			{
				itemcodes.Add(rewardList[j].itemCode, rewardList[j].itemCount);
			}
		}
		yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().Check_WeaponCount(WeaponCountType.Mail, itemcodes));
		if (rewardList.Count > 0)
		{
			GlobalUI.instance.PopUpClose();
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SingleGetWnd, rewardOpenValue);
			singlepopup = (Pop_SingleGetWnd)GlobalUI.instance.currentPopUpPage;
			for (int k = 0; k < rewardList.Count; k++)
			{
				singlepopup.AddItem(rewardList[k].itemCode, rewardList[k].itemCount, rewardList[k].isn);
			}
			singlepopup.ShowButton(0);
			singlepopup.OpenUI();
		}
		LobbyUI.instance.MatchingUserInfo();
		LobbyUI.instance.UpdatePage();
		// After failures the whole mail list is read again so that the refused mails reappear;
		// otherwise only the mail count is refreshed. When there are no failures, success keeps
		// the value of the last dispatch.
		if (failList.Count > 0)
		{
			yield return StartCoroutine(sfManager.ReadMail(view_f, delegate
			{
			}));
			// -1 when every mail that was tried failed, -2 when only some failed; ProcessError
			// shows a different message for each.
			if (failList.Count == _count - isPossibleAllGetItem)
			{
				success = -1;
			}
			else
			{
				success = -2;
			}
		}
		else
		{
			yield return StartCoroutine(sfManager.ReadMailCount(delegate
			{
			}));
		}
		failList.Clear();
		RefreshData();
		RefreshCategory();
		singlepopup = null;
		if (rewardList.Count <= 0)
		{
			GlobalUI.instance.PopUpClose();
		}
		ProcessError(success);
		isdispatch = false;
	}

	/// <summary>
	/// Claims the single mail chosen in GetItem at sendcategoryindex. It follows the same steps as
	/// _AllGetLists, but the reward window opens only when the dispatch did not return a negative
	/// code. It saves the user level locally before the user info is fetched again.
	/// </summary>
	private IEnumerator _GetItem()
	{
		t_friendpoint = 0;
		SFManager sfManager = Core.Presenter.Get<SFManager>();
		updateList.Clear();
		failList.Clear();
		rewardList.Clear();
		int success = -1;
		GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
		rewardOpenValue = 110;
		yield return StartCoroutine(_ProcessDispatch(delegate(int Sucess)
		{
			success = Sucess;
		}));
		yield return StartCoroutine(sfManager.UpdateList(updateList));
		if ((bool)LobbyUI.instance)
		{
			LobbyUI.instance.SaveUserLevel_LocalSave();
		}
		yield return StartCoroutine(sfManager.GetUserInfo(delegate
		{
		}));
		if ((bool)LobbyUI.instance)
		{
			LobbyUI.instance.UpdateUserInfo();
		}
		Dictionary<string, int> itemcodes = new Dictionary<string, int>();
		itemcodes.Clear();
		for (int j = 0; j < rewardList.Count; j++)
		{
			if (itemcodes.ContainsKey(rewardList[j].itemCode))
			{
				itemcodes[rewardList[j].itemCode] += rewardList[j].itemCount;
			}
			else
			{
				itemcodes.Add(rewardList[j].itemCode, rewardList[j].itemCount);
			}
		}
		yield return StartCoroutine(Core.Presenter.Get<WebProtocols>().Check_WeaponCount(WeaponCountType.Mail, itemcodes));
		if (success >= 0)
		{
			GlobalUI.instance.PopUpClose();
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SingleGetWnd, rewardOpenValue);
			singlepopup = (Pop_SingleGetWnd)GlobalUI.instance.currentPopUpPage;
			for (int k = 0; k < rewardList.Count; k++)
			{
				singlepopup.AddItem(rewardList[k].itemCode, rewardList[k].itemCount, rewardList[k].isn);
			}
			singlepopup.ShowButton(0);
			singlepopup.OpenUI();
		}
		LobbyUI.instance.MatchingUserInfo();
		LobbyUI.instance.UpdatePage();
		if (failList.Count > 0)
		{
			yield return StartCoroutine(sfManager.ReadMail(view_f, delegate
			{
			}));
			success = -1;
		}
		else
		{
			yield return StartCoroutine(sfManager.ReadMailCount(delegate
			{
			}));
		}
		failList.Clear();
		isdispatch = false;
		RefreshData();
		RefreshCategory();
		singlepopup = null;
		if (rewardList.Count <= 0)
		{
			GlobalUI.instance.PopUpClose();
		}
		ProcessError(success);
	}

	/// <summary>
	/// Returns false for mails that the bulk claim must skip: item codes starting with FP, FT, RR,
	/// FN or FZ, and expiry items reported by Util.IsExpiryItem. These can still be claimed one at
	/// a time through GetItem.
	/// </summary>
	public bool PossibleAllGetItem(int _categoryindex)
	{
		long dataseq = now.datas[_categoryindex].dataseq;
		int give_itemid = Core.Singleton.Get<GameRegistry>().User.MailDatas[dataseq].give_itemid;
		dfItemInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(give_itemid);
		if (factoryItem.itemcode.StartsWith("FP"))
		{
			return false;
		}
		if (factoryItem.itemcode.StartsWith("FT"))
		{
			return false;
		}
		if (factoryItem.itemcode.StartsWith("RR"))
		{
			return false;
		}
		if (factoryItem.itemcode.StartsWith("FN"))
		{
			return false;
		}
		if (factoryItem.itemcode.StartsWith("FZ"))
		{
			return false;
		}
		if (Util.IsExpiryItem(factoryItem.itemcode))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Requests the package for the mail. On success it reads package entries by index from 0 until
	/// GetPackageItemInfo returns null. For example, with three entries it reads 0, 1 and 2, then
	/// stops at 3. Each entry is added to rewardList and updateList before the mail is removed from
	/// the category.
	/// </summary>
	private IEnumerator _Dispatch_Package(Action<bool> onComplete)
	{
		bool Success = false;
		long seq = now.datas[sendcategoryindex].dataseq;
		SFManager sfManager = Core.Presenter.Get<SFManager>();
		yield return StartCoroutine(sfManager.GetPostPackage(seq, delegate(bool bSuccess)
		{
			Success = bSuccess;
			if (bSuccess)
			{
				LobbyUI.instance.MatchingUserInfo();
				LobbyUI.instance.UpdatePage();
			}
		}));
		if (Success)
		{
			stPackageInfo packageItemInfo = sfManager.GetPackageItemInfo(0);
			int num = 0;
			while (packageItemInfo != null)
			{
				_RewardItem item = new _RewardItem
				{
					itemCode = packageItemInfo.itemCode,
					itemCount = packageItemInfo.use_cnt,
					isn = packageItemInfo.isn
				};
				rewardList.Add(item);
				num++;
				sfManager.InputUpdateList(ref updateList, packageItemInfo.itemCode);
				packageItemInfo = sfManager.GetPackageItemInfo(num);
			}
			rewardOpenValue = 210;
			now.RemoveData(sendcategoryindex);
		}
		else
		{
			failList.Add(now.datas[sendcategoryindex].dataseq);
		}
		onComplete(Success);
	}

	/// <summary>
	/// SetBuyItemId is called before either request. RR mails go through MailGetCartridgeItem and
	/// FP mails through PullOutGachaMail. For any other code no request is sent and success stays
	/// false.
	/// </summary>
	private IEnumerator _Dispatch_Gacha(Action<bool> onComplete)
	{
		bool success = false;
		long seq = now.datas[sendcategoryindex].dataseq;
		int itemid = Core.Singleton.Get<GameRegistry>().User.MailDatas[seq].give_itemid;
		dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemid);
		Core.Presenter.Get<SFManager>().SetBuyItemId(item.iFactoryIndex, 1);
		if (item.itemcode.Substring(0, 2).Contains("RR"))
		{
			yield return StartCoroutine(Core.Presenter.Get<SFManager>().MailGetCartridgeItem(seq, delegate(bool bSuccess)
			{
				success = bSuccess;
				if (bSuccess)
				{
					InputGachaRewardData();
					now.RemoveData(sendcategoryindex);
				}
			}));
		}
		else if (item.itemcode.Substring(0, 2).Contains("FP"))
		{
			yield return StartCoroutine(Core.Presenter.Get<SFManager>().PullOutGachaMail(itemid, itemid, 1, seq, delegate(bool bSuccess)
			{
				success = bSuccess;
				if (bSuccess)
				{
					InputGachaRewardData();
					now.RemoveData(sendcategoryindex);
				}
			}));
		}
		onComplete(success);
	}

	/// <summary>
	/// The reward count is taken from the mail's give_count rather than from the server's item
	/// info, and that count is read before RemoveData drops the entry.
	/// </summary>
	private IEnumerator _Dispatch_Character(Action<bool> onComplete)
	{
		bool success = false;
		yield return StartCoroutine(Core.Presenter.Get<SFManager>().RequestMercenaryByPost(now.datas[sendcategoryindex].dataseq, delegate(bool bSuccess)
		{
			success = bSuccess;
			if (success)
			{
				long seq = now.datas[sendcategoryindex].dataseq;
				int give_count = Core.Singleton.Get<GameRegistry>().User.MailDatas[seq].give_count;
				SFManager sfManager = Core.Presenter.Get<SFManager>();
				NewItemInfo gachaItemInfo = sfManager.GetGachaItemInfo(0);
				rewardList.Add(new _RewardItem(gachaItemInfo.itemCode, give_count, gachaItemInfo.isn));
				now.RemoveData(sendcategoryindex);
			}
			else
			{
				failList.Add(now.datas[sendcategoryindex].dataseq);
			}
		}));
		onComplete(success);
	}

	/// <summary>
	/// seq and item are read before the request because the callback removes the entry at
	/// sendcategoryindex. A successful claim of item 5851 adds 20 to t_friendpoint, so the limit
	/// check in _ProcessDispatch counts it for later mails in the same run.
	/// </summary>
	private IEnumerator _Dispatch_Item(Action<bool> onComplete)
	{
		bool success = false;
		long seq = now.datas[sendcategoryindex].dataseq;
		int itemid = Core.Singleton.Get<GameRegistry>().User.MailDatas[seq].give_itemid;
		dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemid);
		yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetMailResult(now.datas[sendcategoryindex].dataseq, delegate(bool bSuccess)
		{
			success = bSuccess;
			if (bSuccess)
			{
				long seq2 = now.datas[sendcategoryindex].dataseq;
				int give_itemid = Core.Singleton.Get<GameRegistry>().User.MailDatas[seq2].give_itemid;
				SFManager sfManager = Core.Presenter.Get<SFManager>();
				NewItemInfo gachaItemInfo = sfManager.GetGachaItemInfo(0);
				rewardList.Add(new _RewardItem(gachaItemInfo.itemCode, gachaItemInfo.use_cnt, gachaItemInfo.isn));
				now.RemoveData(sendcategoryindex);
				Core.Presenter.Get<SFManager>().InputUpdateList(ref updateList, item.itemcode);
				if (give_itemid == 5851)
				{
					t_friendpoint += 20;
				}
			}
			else
			{
				failList.Add(now.datas[sendcategoryindex].dataseq);
			}
		}));
		onComplete(success);
	}

	/// <summary>
	/// Reports 1 on success, -1 on failure, and -10 when the limit check blocks the claim before
	/// any request. Example: friend_point 9990, t_friendpoint 0 and give_count 20 give 10010, which
	/// is above 10000, so the result is -10. The routing order matters: FT packages are checked
	/// before the category, so an FT mail is dispatched as a package even in Gacha.
	/// </summary>
	private IEnumerator _ProcessDispatch(Action<int> onComplete)
	{
		if (sendcategoryindex == -1)
		{
			yield break;
		}
		User user = Core.Singleton.Get<GameRegistry>().User;
		bool success = false;
		long seq = now.datas[sendcategoryindex].dataseq;
		int itemid = Core.Singleton.Get<GameRegistry>().User.MailDatas[seq].give_itemid;
		dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemid);
		if (item.iFactoryIndex == 5851)
		{
			int give_count = Core.Singleton.Get<GameRegistry>().User.MailDatas[seq].give_count;
			if (user.friend_point + t_friendpoint + give_count > 10000)
			{
				onComplete(-10);
				yield break;
			}
		}
		if (item.itemcode.Substring(0, 2).Contains("FT"))
		{
			yield return StartCoroutine(_Dispatch_Package(delegate(bool bSuccess)
			{
				success = bSuccess;
			}));
		}
		else if (nowType == EMailType.Gacha)
		{
			CheckReview(itemid);
			yield return StartCoroutine(_Dispatch_Gacha(delegate(bool bSuccess)
			{
				success = bSuccess;
			}));
		}
		else if (item.itemcode.Substring(0, 2).Contains("CY") || item.itemcode.Substring(0, 2).Contains("CZ"))
		{
			yield return StartCoroutine(_Dispatch_Character(delegate(bool bSuccess)
			{
				success = bSuccess;
			}));
		}
		else
		{
			yield return StartCoroutine(_Dispatch_Item(delegate(bool bSuccess)
			{
				success = bSuccess;
			}));
		}
		onComplete(success ? 1 : (-1));
		sendcategoryindex = -1;
	}

	/// <summary>
	/// Gathers every gacha result by index until GetGachaItemInfo returns null. It sets
	/// rewardOpenValue to 210 when more than one item came back and to 110 for a single item.
	/// </summary>
	private void InputGachaRewardData()
	{
		SFManager sfManager = Core.Presenter.Get<SFManager>();
		NewItemInfo gachaItemInfo = sfManager.GetGachaItemInfo(0);
		int num = 0;
		while (gachaItemInfo != null)
		{
			_RewardItem item = new _RewardItem
			{
				itemCode = gachaItemInfo.itemCode,
				itemCount = gachaItemInfo.use_cnt,
				isn = gachaItemInfo.isn
			};
			rewardList.Add(item);
			num++;
			sfManager.InputUpdateList(ref updateList, gachaItemInfo.itemCode);
			gachaItemInfo = sfManager.GetGachaItemInfo(num);
		}
		if (num > 1)
		{
			rewardOpenValue = 210;
		}
		else
		{
			rewardOpenValue = 110;
		}
	}

	/// <summary>
	/// Only -10, -1 and -2 open a message; 1 and any other code show nothing.
	/// </summary>
	private void ProcessError(int code)
	{
		switch (code)
		{
		case -10:
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7056));
			break;
		case -1:
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(134));
			break;
		case -2:
			GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(135));
			break;
		}
	}

	/// <summary>
	/// A stage ID of 1 or less is treated as 101. Stages below chapter 1's iActEndIndex never
	/// trigger the review. Otherwise it finds the first quest event with iEventNum 1, condition
	/// Act_Clear and 108 among its clear values. When that event's reward item has the claimed
	/// item's factory index, isReview becomes true only if popup_count is zero or less.
	/// </summary>
	public void CheckReview(int itemid)
	{
		isReview = false;
		int valueInt = (int)Core.Singleton.Get<GameRegistry>().User.CurrentStageID;
		if (valueInt <= 1)
		{
			valueInt = 101;
		}
		dfChapterInfo factoryItem = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfChapterInfo>(1);
		if (valueInt < factoryItem.iActEndIndex)
		{
			return;
		}
		List<dfQuestEvent> factoryItems = new List<dfQuestEvent>();
		Core.Presenter.Get<GameFactory>().GetFactoryItems<dfQuestEvent>(ref factoryItems);
		int num = factoryItems.FindIndex((dfQuestEvent info) => info.iEventNum == 1 && info.eCondition == ENewCondition.Act_Clear && info.iClearValue.Exists((int _item) => _item == 108));
		if (num >= 0 && Core.Presenter.Get<GameFactory>().GetItemInfo(factoryItems[num].RewardItemCode).iFactoryIndex == itemid)
		{
			isReview = Core.Singleton.Get<GameRegistry>().User.popup_count <= 0;
		}
	}

	/// <summary>
	/// _uiindex is a row on the current page, converted to the list index with UItoIndex. None is
	/// ignored because it has no entry in dcategorys.
	/// </summary>
	public void MailItemClose(EMailType _type, int _uiindex)
	{
		if (_type != EMailType.None)
		{
			dcategorys[_type].RemoveData(UItoIndex(_uiindex));
			RefreshCategory();
		}
	}
}
