/*
 * Compares the weapon equipped in the current lobby slot (left) with a candidate weapon (right),
 * and lets the user equip, sell, disassemble or evolve. Init reads both specs, fills each side
 * through MatchingInfo and marks the larger value of each stat pair through CompareWeapon. The
 * toggle handlers switch either side between its current spec and a level-5 spec, then redo the
 * comparison. LobbyUI's slot owner, weapon slot and view fields decide what is shown, so they must
 * be set before the pop-up opens.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using UnityEngine;

public class PopWeaponChange : PopUpPage {
    /// <summary>
    /// Candidate weapon; isn 0 means it is known only by item code and is not an owned weapon.
    /// </summary>
    long weaponIsn;
    string weaponCode;

    /// <summary>
    /// UI references for one side: WeaponSlot[0] is the left, equipped weapon and [1] the
    /// candidate. uiOption and objArrow are indexed 0 to 7 in the stat order that MatchingInfo and
    /// CompareWeapon share.
    /// </summary>
    [Serializable]
    public class WeaponSlotData {
        public UISprite uiClass;
        public UILabel uiClassName;
        public UILabel uiName;
        public UISprite uiWeaponImage;
        public GameObject[] objGrade;
        public UILabel uiLevel;
        public UILabel[] uiOption;
        public GameObject[] objArrow;
        public UISlider uiExpGage;
        public UILabel uiExpTxt;
        public UISprite uiSkillImage;
        public UILabel uiSkillName;
        public UILabel uiSkillLevel;
        public UILabel uiSkillDesc;
    }

    public WeaponSlotData[] WeaponSlot;
    WeaponSpec weaponLeft;
    WeaponSpec weaponRight;

    public UILabel uiText;

    public UIToggle[] uiLeftToggle;
    public UIToggle[] uiRightToggle;

    /// <summary>
    /// True when that side shows the level-5 spec instead of the current one.
    /// </summary>
    bool bLeftMax = false;
    bool bRightMax = false;

    UserSlotType GetWeaponSlotMaster()
    {
        return LobbyUI.instance.GetWeaponSlotMaster();
    }

    void Awake()
    {
        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        Init();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    /// <summary>
    /// Shows a message and stops when CanChangeWeaponType fails. The lines after StartCoroutine run
    /// once the coroutine first yields, not after its callback, so the page update, model attach
    /// and Init may see pre-change data; the callback only closes the stop pop-up and reports
    /// success.
    /// </summary>
    public void ChangeWeaponBtnClick()
    {
        if (!CanChangeWeaponType())
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7076));
            return;
        }

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);

        LobbyPlayer curPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        // Stores the isn equipped before the change in MainInven.
        SwitchWeapon();
        StartCoroutine(LobbyUI.instance.ChangeWeapon(weaponIsn, weaponCode, GetWeaponSlotMaster(), (bSuccess) =>
        {
            GlobalUI.instance.PopUpClose();
            if (bSuccess == true)
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7138));
            }
        }));

        MainWeaponInven.instance.UpdatePage();

        // Only the master's lobby character gets its weapon model swapped.
        if (GetWeaponSlotMaster() == UserSlotType.Master)
            LobbyUI.instance.GetLobbyCharacter.AttachWeapon(curPlayer.EquipData.a_itemcode);

        Init();
    }

    void Init()
    {
        // The left side is always the weapon equipped in the active slot.
        LobbyPlayer curPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
        weaponLeft = Core.Presenter.Get<SFManager>().GetWeaponSpec(curPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot));

        // The weapon its opener names: from a collection (iPlaceType 1) by item code, shown at
        // level 1, else an owned one by isn.
        weaponIsn = LobbyUI.instance.iPlaceType == 1 ? 0 : LobbyUI.instance.iViewWeaponIsn;
        User userde = Core.Singleton.Get<GameRegistry>().User;
        weaponCode = LobbyUI.instance.iPlaceType == 1 ? LobbyUI.instance.strViewWeaponCode : userde.GetWeaponItemCodeFromIsn(weaponIsn);
        weaponRight = weaponIsn == 0 ? Core.Presenter.Get<SFManager>().GetWeaponSpecForExLevel(weaponCode, 1) : Core.Presenter.Get<SFManager>().GetWeaponSpec(weaponIsn);

        MatchingInfo(weaponLeft, 0);
        MatchingInfo(weaponRight, 1);

        // The button label depends on the candidate's level: one wording above level 1, the other
        // at level 1 or below.
        if (int.Parse(weaponRight.weaponLevel) > 1)
        {
            uiText.text = "추출";
        }
        else
        {
            uiText.text = "분해";
        }

        // Each open or equip starts both sides at the current spec, with both radio groups reset.
        bLeftMax = false;
        bRightMax = false;

        Util.InitRadioBtnControl(uiLeftToggle);
        Util.InitRadioBtnControl(uiRightToggle);

        CompareWeapon();
    }

    void SwitchWeapon()
    {
        LobbyPlayer curPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
        MainInven.instance.SeletedWeaponIsn = curPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot);
    }

    /// <summary>
    /// Fills one side's UI. Arrows are hidden here and set again by CompareWeapon. Exp becomes a
    /// percent, e.g. 45 sets the gauge to 0.45 and the text to "45%"; a missing gauge or text label
    /// is skipped.
    /// </summary>
    void MatchingInfo(WeaponSpec spec, int index, int exGunstar=0)
    {
        for (int i = 0; i < WeaponSlot[index].objArrow.Length; ++i)
        {
            WeaponSlot[index].objArrow[i].SetActive(false);
        }

        WeaponSlot[index].uiClass.spriteName = UIUtil.GetWeaponTypeIconName(spec.itemcode);
        WeaponSlot[index].uiClassName.text = UIUtil.GetWeaponTypeToString(spec.itemcode);

        WeaponSlot[index].uiName.text = spec.weaponName;
        WeaponSlot[index].uiWeaponImage.spriteName = spec.weaponImage + "_m";

        WeaponSlot[index].uiOption[0].text = spec.weaponDamage;
        WeaponSlot[index].uiOption[1].text = spec.weaponInfo.weightRatio.ToString("0.##");
        WeaponSlot[index].uiOption[2].text = spec.weaponAccuracy;
        WeaponSlot[index].uiOption[3].text = spec.weaponCritical;
        WeaponSlot[index].uiOption[4].text = spec.weaponReloadSpeed;
        WeaponSlot[index].uiOption[5].text = spec.weaponRecoilForce;
        WeaponSlot[index].uiOption[6].text = spec.weaponFireRate;
        WeaponSlot[index].uiOption[7].text = spec.weaponMagazine;

        // An empty grade array skips the grade display; otherwise only the object at the grade
        // colour index is shown.
        if (WeaponSlot[index].objGrade.Length != 0)
        {
            for (int i = 0; i < WeaponSlot[index].objGrade.Length; ++i)
            {
                WeaponSlot[index].objGrade[i].SetActive(false);
            }
            WeaponSlot[index].objGrade[UIUtil.GetWeaponGradeColorIndex(spec.weaponGunStar)].SetActive(true);
        }
        int iPercent = Convert.ToInt32(spec.weaponExp);
        iPercent = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Gun1Grade, iPercent);
        if (WeaponSlot[index].uiExpGage != null)
            WeaponSlot[index].uiExpGage.value = iPercent * 0.01f;
        if (WeaponSlot[index].uiExpTxt != null)
            WeaponSlot[index].uiExpTxt.text = iPercent.ToString() + "%";
    }

    void CompareWeapon()
    {
        CompareOption(weaponLeft.weaponDamage, weaponRight.weaponDamage, 0);
        // Both sides format weight with the same pattern as the displayed value.
        CompareOption(weaponLeft.weaponInfo.weightRatio.ToString("0.##"), weaponRight.weaponInfo.weightRatio.ToString("0.##"), 1);
        CompareOption(weaponLeft.weaponAccuracy, weaponRight.weaponAccuracy, 2);
        CompareOption(weaponLeft.weaponCritical, weaponRight.weaponCritical, 3);
        CompareOption(weaponLeft.weaponReloadSpeed, weaponRight.weaponReloadSpeed, 4);
        CompareOption(weaponLeft.weaponRecoilForce, weaponRight.weaponRecoilForce, 5);
        CompareOption(weaponLeft.weaponFireRate, weaponRight.weaponFireRate, 6);
        CompareOption(weaponLeft.weaponMagazine, weaponRight.weaponMagazine, 7);
    }

    /// <summary>
    /// Strips '%' from both ends, parses each value as a float, and lights the arrow on the larger
    /// side only, for every stat; equal values light none. Example: "12%" against "10%" lights the
    /// left arrow.
    /// </summary>
    void CompareOption(string a, string b, int index)
    {
        //점수뒤에 % 붙어있을 때 때주기
        a = a.Trim(new char[] { '%' });
        b = b.Trim(new char[] { '%' });

        WeaponSlot[0].objArrow[index].SetActive(false);
        WeaponSlot[1].objArrow[index].SetActive(false);

        if (float.Parse(a) > float.Parse(b))
        {
            WeaponSlot[0].objArrow[index].SetActive(true);
        }
        else if (float.Parse(a) < float.Parse(b))
        {
            WeaponSlot[1].objArrow[index].SetActive(true);
        }
    }

    /// <summary>
    /// Applies only to the master slot: the candidate's weapon type must differ from the type of
    /// the weapon equipped in the other slot (A against B). Other slot owners always pass.
    /// </summary>
    bool CanChangeWeaponType()
    {
        if (GetWeaponSlotMaster() != UserSlotType.Master)
            return true;

        LobbyPlayer curPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
        EUIWeaponSlot reverseWeaponSlot = EUIWeaponSlot.None;

        if (LobbyUI.instance.EWeaponSlot == EUIWeaponSlot.SlotA)
            reverseWeaponSlot = EUIWeaponSlot.SlotB;
        else if (LobbyUI.instance.EWeaponSlot == EUIWeaponSlot.SlotB)
            reverseWeaponSlot = EUIWeaponSlot.SlotA;

        WeaponSpec anotherWeaponSpec = Core.Presenter.Get<SFManager>().GetWeaponSpec(curPlayer.GetEquippedWeaponISN(reverseWeaponSlot));

        if (weaponRight.weaponInfo.Status.eType == anotherWeaponSpec.weaponInfo.Status.eType)
            return false;

        return true;
    }

    /// <summary>
    /// Switches page only when WeaponEvolutionCheck allows further evolution, then closes this
    /// pop-up.
    /// </summary>
    public void ChangeInvenPage(ELobbyPage page, int gateway)
    {
        if (LobbyUI.instance.WeaponEvolutionCheck(GetWeaponSlotMaster(), LobbyUI.instance.EWeaponSlot) == false)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, "더 이상 진화가 불가능합니다.");
            return;
        }

        LobbyUI.instance.ChangeTargetPage(page, gateway);

        ClosePopUp();
    }

    /// <summary>
    /// Coming from the weapon inventory page, that page keeps its weapon view before the
    /// disassemble pop-up opens.
    /// </summary>
    public void WeaponDisassembleBtnClick()
    {
        if (LobbyUI.instance.GetCurrentPage() == ELobbyPage.MainWeaponInven)
        {
            MainWeaponInven.instance.StayWeaponView();
        }
        
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDisassemble);
    }

    public void WeaponSaleBtnClick()
    {
        // The sale target is passed through SFManager's sale type and isn fields, set before
        // POP_Sale opens.
        Core.Presenter.Get<SFManager>().eSaleType = ESaleType.Weapon;
        Core.Presenter.Get<SFManager>().iSailItemIsn = weaponIsn;

        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Sale);
    }

    public void ChangeLeftToggleCurrent()
    {
        bLeftMax = false;

        LeftToggleUpdate();
    }

    public void ChangeLeftToggleMax()
    {
        bLeftMax = true;

        LeftToggleUpdate();
    }

    /// <summary>
    /// Max mode requests the level-5 spec for the equipped isn, and current mode reads it again;
    /// only the left side is refilled, then every arrow is recomputed.
    /// </summary>
    void LeftToggleUpdate()
    {
        LobbyPlayer curPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());

        int iGunStar = 0;

        if (bLeftMax == false)
            weaponLeft = Core.Presenter.Get<SFManager>().GetWeaponSpec(curPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot));
        else
        {
            weaponLeft = Core.Presenter.Get<SFManager>().GetWeaponSpecForExLevel(curPlayer.GetEquippedWeaponISN(LobbyUI.instance.EWeaponSlot), 5, true);
            iGunStar = 8;
        }

        MatchingInfo(weaponLeft, 0, iGunStar);
        CompareWeapon();
    }

    public void ChangeRightToggleCurrent()
    {
        bRightMax = false;

        RightToggleUpdate();
    }

    public void ChangeRightToggleMax()
    {
        bRightMax = true;

        RightToggleUpdate();
    }

    /// <summary>
    /// Like LeftToggleUpdate, but a code-only candidate (isn 0) is looked up by item code, at level
    /// 1 for current and level 5 for max.
    /// </summary>
    void RightToggleUpdate()
    {
        int iGunStar = 0;

        if (bRightMax == false)
            weaponRight = weaponIsn == 0 ? Core.Presenter.Get<SFManager>().GetWeaponSpecForExLevel(weaponCode, 1) : Core.Presenter.Get<SFManager>().GetWeaponSpec(weaponIsn);
        else
        {
            weaponRight = weaponIsn == 0 ? Core.Presenter.Get<SFManager>().GetWeaponSpecForExLevel(weaponCode, 5) : Core.Presenter.Get<SFManager>().GetWeaponSpecForExLevel(weaponIsn, 5, true);
            iGunStar = 8;
        }

        MatchingInfo(weaponRight, 1, iGunStar);
        CompareWeapon();
    }
}
