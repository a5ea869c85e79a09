/*
 * Displays one weapon cell in the lobby's weapon lists, filled either from an owned weapon by its
 * serial number or from a dictionary item code. SetItem resets every overlay, reads the weapon
 * spec from SFManager and writes name, icons, damage, grade, experience and remaining time into
 * whichever widgets are assigned. It also stores clickType, which WeaponClick later uses to send a
 * tap to the detail popup, weapon selection, sale, troop dispatch or the select-weapon popup.
 * Update refreshes the remaining-time label from the stored spec twice a second.
 */
using UnityEngine;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores;

public class WH_WeaponItem : MonoBehaviour
{
    public UISprite uiWeaponClass;
    public UILabel uiWeaponClassName;
    public GameObject objKindWeaponName;        //종류별 무기 선택의 이름을 단순히 On/Off시키기 위한 용도로만 쓰인다.
    public UILabel uiKindWeaponName;            //단순 무기 별 이름만 쓰는 곳.
    public UILabel uiWeaponName;
    public UISprite uiWeaponImage;
    public UILabel uiWeaponDamage;
    public UILabel uiWeaponLevel;
    public GameObject[] objWeaponGrade;
    public UISprite uiSkillImage;
    public UISprite uiWeaponChapter;
    public UIButton uiBtn;
    public GameObject objLock;
    public GameObject objInUse;                 //현재 출격으로 구매되어있는지.
    public GameObject objDispatch;              //파견에 빠져있는지.
    public UILabel uiOwner;
    public GameObject objSelect;
    public UISlider uiExpGage;                  //exp 게이지.
    public UILabel uiExpTxt;
    public UILabel uiRemainTime;

    long weaponIsn;
    string weaponCode;
    bool bCanClick;

    /// <summary>
    /// True after the dictionary overload of SetItem; DetailViewBtnClick then passes weaponCode
    /// instead of weaponIsn.
    /// </summary>
    bool bIsDictionary;
    int clickType;  //0 = 출격모드 버튼 | 1 = 상세보기 | 2 = weapon select창에서 열림 | 3 = 국민판매
    
    /// <summary>
    /// Refresh interval of 500 milliseconds for the remaining-time label.
    /// </summary>
    System.TimeSpan updateTimeValue = new System.TimeSpan(0, 0, 0, 0, 500);
    /// <summary>
    /// Next moment the label may refresh; it starts at the default DateTime, so the first Update
    /// always refreshes.
    /// </summary>
    System.DateTime updateTime = new System.DateTime();

    /// <summary>
    /// Spec of the owned weapon loaded by SetItem(long); UpdateRemainTimer reads its remainTime on
    /// every refresh.
    /// </summary>
    WeaponSpec WS = new WeaponSpec();
    
    UserSlotType GetWeaponSlotMaster()
    {
        return LobbyUI.instance.GetWeaponSlotMaster();
    }

    /// <summary>
    /// Owned-weapon mode: isn identifies the weapon and _clickType selects what WeaponClick does;
    /// the default 0 matches no branch there.
    /// </summary>
    public void SetItem(long isn, int _clickType = 0)
    {
        if (uiExpGage != null)
        {
            uiExpGage.gameObject.SetActive(true);
        }
        if (uiExpTxt != null)
        {
            uiExpTxt.gameObject.SetActive(true);
        }
        clickType = _clickType;
        bIsDictionary = false;
        weaponIsn = isn;
        
        // Overlays are cleared before being re-evaluated, so marks from a previous SetItem call do
        // not remain.
        if (objInUse != null)
        {
            objInUse.SetActive(false);
            uiBtn.enabled = true;
        }
        if (uiBtn != null)
        {
            if (objLock != null)
                objLock.SetActive(false);

            uiBtn.enabled = true;
        }
        if (objDispatch != null)
        {
            objDispatch.SetActive(false);
        }

        bool haveFactorySlot = UIUtil.GetDispatchSlotForWeapon(isn) > 0;        //파견지에 무기가 꽂혀 있다면 true, 아니면 false
        if (haveFactorySlot)
        {
            if (objDispatch != null)
            {
                objDispatch.SetActive(true);
            }
        }
        if (IsInUse())
        {
            if (objInUse != null)
            {
                objInUse.SetActive(true);
            }
        }

        WS = Core.Presenter.Get<SFManager>().GetWeaponSpec(weaponIsn, 0);
        User user = Core.Singleton.Get<GameRegistry>().User;
        // Raw weapon experience becomes an int, then a percentage through SFManager for the
        // Gun1Grade type.
        int CurrentExp = System.Convert.ToInt32(WS.weaponExp);
        CurrentExp = Core.Presenter.Get<SFManager>().GetExpPercentFromExp(EExpType.Gun1Grade, CurrentExp);

        weaponCode = user.GetWeaponItemCodeFromIsn(weaponIsn);
        if (uiWeaponClass != null)
        {
            uiWeaponClass.spriteName = UIUtil.GetWeaponTypeIconName(WS.itemcode);
        }
        if (uiWeaponClassName != null)
        {
            uiWeaponClassName.text = UIUtil.GetWeaponTypeToString(WS.itemcode);
        }
        if(uiWeaponName != null)
        {
            uiWeaponName.gameObject.SetActive(true);
            uiWeaponName.text = WS.weaponName;
        }
        if (uiWeaponLevel != null)
        {
            uiWeaponLevel.gameObject.SetActive(true);
            uiWeaponLevel.text = WS.weaponLevel;
        }
        if (uiKindWeaponName != null)
        {
            uiKindWeaponName.gameObject.SetActive(false);
        }
        if (objKindWeaponName != null)
        {
            objKindWeaponName.SetActive(true);
        }

        if (uiWeaponImage != null)
        {
            // The sprite name is the spec's weaponImage with the suffix "_m" appended.
            uiWeaponImage.spriteName = WS.weaponImage + "_m";
        }
        if (uiWeaponDamage != null)
        {
            // The attack value is truncated to a whole number for display.
            uiWeaponDamage.text = ((int)Core.Presenter.Get<SFManager>().GetWeaponAttPoint(weaponIsn, 0)).ToString() ;
        }
        

        // All grade objects are hidden, then the one at the index UIUtil derives from the star
        // value is shown. The array must be assigned, since its Length is read without a null
        // check.
        if (objWeaponGrade.Length > 0)
        {
            for (int i = 0; i < objWeaponGrade.Length; ++i)
            {
                objWeaponGrade[i].SetActive(false);
            }

            objWeaponGrade[UIUtil.GetWeaponGradeColorIndex(WS.weaponGunStar)].SetActive(true);
        }

        if (uiSkillImage != null)
        {
            uiSkillImage.spriteName = WS.skillIamge;
        }
        
        if(uiExpGage != null)
        {
            // The slider takes the percentage scaled to 0..1: 75 becomes 0.75, and the text reads
            // "75%".
            uiExpGage.value = (float)(CurrentExp) * 0.01f;
        }
        if(uiExpTxt != null)
        {
            uiExpTxt.text = CurrentExp + "%";
        }

        if (objSelect != null)
        {
            objSelect.SetActive(false);
        }

        bCanClick = true;

        // The label shows only for limited-time weapons; UpdateRemainTimer keeps rewriting its
        // text afterwards.
        if (uiRemainTime != null)
        {
            uiRemainTime.gameObject.SetActive( WS.isLimitedTime);
            
            if(WS.isLimitedTime)
                uiRemainTime.text = WS.remainTime;
        }
    }

    /// <summary>
    /// Dictionary mode always uses clickType 1 (detail view). It hides experience and the
    /// per-weapon name and level, shows the kind name, blanks damage and shows the grade for the
    /// fixed value 6.
    /// </summary>
    public void SetItem(dfItemInfo iteminfo)
    {
        clickType = 1;
        bIsDictionary = true;

        if (uiExpGage != null)
        {
            uiExpGage.gameObject.SetActive(false);
        }
        if (uiExpTxt != null)
        {
            uiExpTxt.gameObject.SetActive(false);
        }

        if (objInUse != null)
        {
            objInUse.SetActive(false);
            uiBtn.enabled = true;
        }
        if (objDispatch != null)
        {
            objDispatch.SetActive(false);
        }
        if (uiBtn != null)
        {
            if (objLock != null)
                objLock.SetActive(false);

            uiBtn.enabled = true;
        }
        

        weaponCode = iteminfo.itemcode;
        // This local spec shadows the WS field, so the remaining-time block below and
        // UpdateRemainTimer read the field, which still holds whatever the owned-weapon overload
        // loaded last.
        WeaponSpec WS = Core.Presenter.Get<SFManager>().GetWeaponSpec(weaponCode);
        
        if (uiWeaponClass != null)
        {
            uiWeaponClass.spriteName = UIUtil.GetWeaponTypeIconName(WS.itemcode);
        }
        if (uiWeaponClassName != null)
        {
            uiWeaponClassName.text = UIUtil.GetWeaponTypeToString(WS.itemcode);
        }
        if (uiWeaponName != null)
        {
            uiWeaponName.gameObject.SetActive(false);
        }
        if (uiWeaponLevel != null)
        {
            uiWeaponLevel.gameObject.SetActive(false);
        }
        if(uiKindWeaponName != null)
        {
            uiKindWeaponName.gameObject.SetActive(true);
            uiKindWeaponName.text = WS.weaponName;
        }
        if (objKindWeaponName != null)
        {
            objKindWeaponName.SetActive(true);
        }
        


        if (uiWeaponImage != null)
        {
            uiWeaponImage.spriteName = WS.weaponImage + "_m";
        }
        if (uiWeaponDamage != null)
        {
            uiWeaponDamage.text = "";
        }
        if (uiWeaponLevel != null)
        {
            uiWeaponLevel.text = WS.weaponLevel;

        }

        if (uiSkillImage != null)
        {
            uiSkillImage.spriteName = WS.skillIamge;
        }

        if (objSelect != null)
        {
            objSelect.SetActive(false);
        }

        if (objWeaponGrade.Length > 0)
        {
            for (int i = 0; i < objWeaponGrade.Length; ++i)
            {
                objWeaponGrade[i].SetActive(false);
            }

            objWeaponGrade[UIUtil.GetWeaponGradeColorIndex(6)].SetActive(true);
        }

        bCanClick = true;

        if (uiRemainTime != null)
        {
            uiRemainTime.gameObject.SetActive( this.WS.isLimitedTime );

            if (this.WS.isLimitedTime)
                uiRemainTime.text = this.WS.remainTime;
        }
    }

    /// <summary>
    /// Checks equipment held by other users first, then the lobby players in the Master, Mercenary1
    /// and Mercenary2 slots. It returns true at the first match, and missing players are skipped.
    /// </summary>
    bool IsInUse()
    {
        if (Core.Singleton.Get<GameRegistry>().IsEquip_InEtcUser(weaponIsn))
            return true;

        LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        if(lobbyPlayer != null&& lobbyPlayer.IsEquip(weaponIsn))
            return true;

        lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary1);
        if (lobbyPlayer != null && lobbyPlayer.IsEquip(weaponIsn))
            return true;

        lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary2);
        if (lobbyPlayer != null && lobbyPlayer.IsEquip(weaponIsn))
            return true;
        return false;
    }

    bool IsHave()
    {
        User user = Core.Singleton.Get<GameRegistry>().User;
        for (int i = 0; i < user.WeaponInvenData.Count; ++i )
        {
            if (user.WeaponInvenData[i].itemcode == weaponCode)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Routes by clickType: 1 detail, 2 selection, 3 sale, 4 troop-dispatch selection, 5
    /// select-weapon popup; any other value, including 0, does nothing.
    /// </summary>
    public void WeaponClick()
    {
        if (clickType == 1)//상세보기
        {
            DetailViewBtnClick();
        }
        else if (clickType == 2) //무기선택.
        {
            WeaponSelectBtnClick();
        }
        else if (clickType == 3) //무기판매
        {
            WeaponSaleBtnClick();
        }
        else if (clickType == 4) //출격 Phase 무기선택.
        {
            WeaponSelect_SendTroop();
        }
        else if (clickType == 5)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SelectWeapon);
        }
    }

    /// <summary>
    /// Returns early until a SetItem overload has run, since bCanClick starts false.
    /// </summary>
    public void DetailViewBtnClick()
    {
        if (bCanClick == false)
            return;

        // The lobby fields are written before the popup is opened. Dictionary entries pass the
        // item code with place type 1, and owned weapons pass the serial number with place type 0.
        LobbyUI.instance.iPlaceView = 1;
        if (bIsDictionary)
        {
            LobbyUI.instance.iPlaceType = 1;                        //도감에서는 1.
            LobbyUI.instance.strViewWeaponCode = weaponCode;
        }
        else
        {
            LobbyUI.instance.iPlaceType = 0;                   //단순 출고 or 선택창에서는 0
            LobbyUI.instance.iViewWeaponIsn = weaponIsn;
        }
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDetailView);
    }

    /// <summary>
    /// Does not check bCanClick; stores the sale type and serial number on SFManager before opening
    /// the sale popup.
    /// </summary>
    public void WeaponSaleBtnClick()
    {
        Core.Presenter.Get<SFManager>().eSaleType = ESaleType.Weapon;
        Core.Presenter.Get<SFManager>().iSailItemIsn = weaponIsn;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Sale);
    }


    public void WeaponSelectBtnClick()
    {
        if (bCanClick == false)
            return;

        // Passes this cell's GameObject along with the weapon's serial number and code.
        PopWeaponBatchProcess.instance.CheckWeaponList(weaponIsn, weaponCode, gameObject);
    }
    public void WeaponSelect_SendTroop()
    {
        // Does nothing when no troop-dispatch popup instance exists.
        if (POP_SendTroopsMain.instance != null)
        {
            POP_SendTroopsMain.instance.SelectWeapon(weaponIsn);
        }
    }

    public void ControlSelectMark(bool set)
    {
        // Shows or hides the selection mark; objSelect must be assigned here.
        objSelect.SetActive(set);
    }
    
    void Update()
    {
        UpdateRemainTimer();
    }

    void UpdateRemainTimer()
    {
        if ( uiRemainTime == null)
            return;

        // While the label is active it refreshes at most every 500 ms; while inactive the
        // timestamp is renewed and the text rewritten on every frame.
        if ( uiRemainTime.gameObject.activeSelf && System.DateTime.Now < updateTime )
            return;

        updateTime = System.DateTime.Now + updateTimeValue;
        uiRemainTime.text = WS.remainTime ;
    }
}
