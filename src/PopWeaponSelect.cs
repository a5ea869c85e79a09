/*
 * Popup that lists the weapons of one selection table, lets the player pick one, and claims it
 * either from a mail or as a direct item selection. Either EnterPopUp overload resets the
 * selection and rebuilds the grid from LobbyUI.instance.strWeaponSelectItemCode. CheckWeaponList
 * takes an item code, a gunstar and the item's GameObject, toggles that selection and fills the
 * info panel. WeaponSelectBtnClick then runs the WeaponSelect coroutine, whose request depends on
 * which EnterPopUp overload was used, and on success opens POP_GetWeapon.
 */
using System;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class PopWeaponSelect : PopUpPage
{
    public static PopWeaponSelect instance = null;

    public GameObject objWeaponInfo;

    public UISprite uiGrade; 
    public UILabel uiName;
    public UILabel uiLevel;
    public UILabel uiDamage;
    public UISprite uiImage;
    public UISprite uiSkillImage;

    public GameObject objGrid;

    private string strSelectTableCode;

    private string strSelectWeaponCode;

    private int iSelectWeaponGunstar;

    private GameObject objSelectWeapon;

    private long mail_box_seq;

    /// <summary>
    /// True only after the string overload of EnterPopUp, and it makes WeaponSelect call
    /// MailGetItemSelect instead of GetItemSelect.
    /// </summary>
    private bool isMailProcess;

    /// <summary>
    /// Blocks repeat clicks on the select button. Only EnterPopUp clears it, so after one request
    /// the button does nothing until the popup is entered again.
    /// </summary>
    private bool bProcess;

    private void Awake()
    {
        if (instance == null)
            instance = this;

        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        bProcess = false;

        isMailProcess = false;

        _EnterPopup();
    }

    public override void EnterPopUp(string _main_box_seq)
    {
        bProcess = false;

        isMailProcess = true;

        // Convert.ToInt64 gives 0 for null and throws FormatException on text that is not a
        // number.
        this.mail_box_seq = System.Convert.ToInt64(_main_box_seq);

        _EnterPopup();
    }

    private void _EnterPopup()
    {
        objWeaponInfo.SetActive(false);
        iSelectWeaponGunstar = 0;
        strSelectWeaponCode = string.Empty;
        objSelectWeapon = null;

        strSelectTableCode = LobbyUI.instance.strWeaponSelectItemCode;

        SetGrid();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    private void SetWeaponInfo()
    {
        WeaponSpec stWeapon = Core.Presenter.Get<SFManager>().GetWeaponSpec(strSelectWeaponCode);

        if (uiGrade != null)
        {
            uiGrade.spriteName = "GunClassICON_C_0" + stWeapon.weaponGrade;
        }

        if (uiName != null)
        {
            uiName.text = stWeapon.weaponName;
        }

        if (uiImage != null)
        {
            uiImage.spriteName = stWeapon.weaponImage;
        }

        if (uiDamage != null)
        {
            // The damage shown is the attack value at the weapon's maximum level, so
            // weaponMaxLevel must parse as an integer or int.Parse throws.
            uiDamage.text = Core.Presenter.Get<SFManager>().GetShopWeaponAttPoint(strSelectWeaponCode, int.Parse(stWeapon.weaponMaxLevel)).ToString();
        }

        if (uiLevel != null)
        {
            uiLevel.text = stWeapon.weaponLevel;
        }

        if (uiSkillImage != null)
        {
            uiSkillImage.spriteName = stWeapon.skillIamge;
        }

        objWeaponInfo.SetActive(true);
    }


    private void SetGrid()
    {
        dfWeaponSelectTable table = Core.Presenter.Get<SFManager>().GetWeaponSelectTable(strSelectTableCode);

        if (table == null)
            return;

        // Old items are deleted and detached first so that Reposition lays out only the entries
        // added below, one per TableData row.
        objGrid.GetComponent<LobbyGrid>().DeleteAllChild();
        objGrid.GetComponent<UIGrid>().transform.DetachChildren();

        for (int i = 0; i < table.TableData.Length; i++)
        {
            dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(table.TableData[i].itemcode);

            objGrid.GetComponent<LobbyGrid>().AddWeaponItem(item, table.TableData[i].gunstar);
        }

        objGrid.GetComponent<UIGrid>().Reposition();
        // The grid's parent must carry a UIScrollView, and resetting it scrolls the rebuilt list
        // back to its start position.
        objGrid.GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    private bool IsInSelect(string itemcode)
    {
        if (itemcode == strSelectWeaponCode)
            return true;

        return false;
    }

    /// <summary>
    /// Clicking the selected code again clears the selection and hides the panel. Any other code
    /// replaces the selection after deselecting the previous item. Selection is compared by item
    /// code, so two entries with the same code act as one.
    /// </summary>
    public void CheckWeaponList(string itemcode, int gunstar, GameObject obj)
    {
        if (IsInSelect(itemcode) == true)
        {
            objSelectWeapon.GetComponent<WeaponItem>().DeactivateSelect();
            strSelectWeaponCode = string.Empty;
            objSelectWeapon = null;
            iSelectWeaponGunstar = 0;
            objWeaponInfo.SetActive(false);
        }
        else
        {
            if (objSelectWeapon != null)
                objSelectWeapon.GetComponent<WeaponItem>().DeactivateSelect();

            strSelectWeaponCode = itemcode;
            objSelectWeapon = obj;
            iSelectWeaponGunstar = gunstar;
            objSelectWeapon.GetComponent<WeaponItem>().ActivateSelect();

            SetWeaponInfo();
        }
    }

    public void DetailViewBtnClick()
    {
        // Stores the selected code on LobbyUI before opening the detail popup. With nothing
        // selected, the code passed is empty.
        LobbyUI.instance.iPlaceView = 1;
        LobbyUI.instance.iPlaceType = 1;
        LobbyUI.instance.strViewWeaponCode = strSelectWeaponCode;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDetailView);
    }

    public void WeaponSelectBtnClick()
    {
        if (bProcess == true)
            return;

        if (objSelectWeapon == null)
            return;
        // POP_AlphaStop opens before the request starts, and each outcome in the callback closes
        // two popups.
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AlphaStop);
        bProcess = true;
  
        StartCoroutine(WeaponSelect(bSuccess =>
        {
            if (bSuccess == false)
            {
                GlobalUI.instance.PopUpClose();
                GlobalUI.instance.PopUpClose();
                return;
            }

            GlobalUI.instance.PopUpClose();
            GlobalUI.instance.PopUpClose();
            LobbyUI.instance.strNewItemcCode = strSelectWeaponCode;
            LobbyUI.instance.iNewWeaponGunStar = iSelectWeaponGunstar;
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GetWeapon);
        }));

    }

    private IEnumerator WeaponSelect(Action<bool> onComplete)
    {
        // Both codes become factory indexes. The mail path sends only the weapon index with the
        // mail sequence, while the other path sends the table index, the weapon index, the literal
        // 1 and the gunstar.
        int tableid = strSelectTableCode.ItemCodeToFactoryItem<dfItemInfo>().iFactoryIndex;
        int selectid = strSelectWeaponCode.ItemCodeToFactoryItem<dfItemInfo>().iFactoryIndex;

        bool isSuccess = false;
        if (isMailProcess == true)
        {
            yield return StartCoroutine(Core.Presenter.Get<SFManager>().MailGetItemSelect(mail_box_seq, selectid, (bool bSuccess) =>
            {
                isSuccess = bSuccess;
            }));
        }
        else
        {            
            yield return StartCoroutine(Core.Presenter.Get<SFManager>().GetItemSelect(tableid, selectid, 1, iSelectWeaponGunstar, (bool bSuccess) =>
            {
                isSuccess = bSuccess;
            }));
        }

        // isSuccess stays false unless the SFManager callback sets it true, so a callback that
        // never runs counts as failure.
        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        onComplete(true);
    }
}
