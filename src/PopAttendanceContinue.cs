/*
 * Shows the continuous-attendance reward board, whose slots and date range come from
 * continuous-attendance data that SFManager prepares on entry. Before filling the grid it works
 * out bInsidePeriod from the user's server time and the end date of entry 1. Exit controls appear
 * two seconds after the grid is filled, as with the daily board. Closing clears the first-show
 * flag, then runs a stored callback or, unless packages were opened by hand, opens the package
 * popup.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Utility;
using Assets.Scripts.User;

public class PopAttendanceContinue : PopUpPage
{
    /// <summary>
    /// Only the first instance to wake is stored; later ones leave it unchanged.
    /// </summary>
    public static PopAttendanceContinue instance = null;

    public AttendanceItem[] Items;
    public UILabel uiPrevMonth;
    public UILabel uiPrevDate;
    public UILabel uiPrevDateTime;

    public UILabel uiNextMonth;
    public UILabel uiNextDate;
    public UILabel uiNextDateTime;

    public UILabel uiTitle;


    public GameObject objExit;
    public GameObject objTouch;
    public GameObject objFx;

    [HideInInspector]
    public bool bInsidePeriod = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        objExit.SetActive(false);
        objTouch.SetActive(false);
        if (objFx != null)
        {
            objFx.SetActive(false);
        }


        // Must come before InsidePeriodCheck, SettingGrid and the GetAttendanceContinueInfo calls
        // below, which all read the data it prepares.
        Core.Presenter.Get<SFManager>().SetAttendaceContinueInfo();

        // Worked out before SettingGrid, so the flag is already current while the slots are being
        // filled.
        bInsidePeriod = InsidePeriodCheck();

        SettingGrid();

        AttendanceInfo info = Core.Presenter.Get<SFManager>().GetAttendanceContinueInfo(1);
        // Language entry 501 formats a month and day; the start date goes to the "prev" label and
        // the end date to the "next" label.
        uiPrevDateTime.text = Util.GetIntLanguageTable(501, info.startdate.Month, info.startdate.Day);
        uiNextDateTime.text = Util.GetIntLanguageTable(501, info.enddate.Month, info.enddate.Day);
    }

    public override void EnterPopUp(ProcessAction Func)
    {
        base.EnterPopUp(Func);
        EnterPopUp();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();

        Core.Presenter.Get<SFManager>().bAttendanceContinueFirst = false;

        if (ActionFunc != null)
        {
            ActionFunc();
            // The callback is cleared after it runs, so it fires only once.
            ActionFunc = null;
        }
        else if (LobbyUI.instance.bManualPackageCheck == false)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Package);
        }
    }

    private void SettingGrid()
    {
        for (int i = 0; i < Items.Length; ++i)
        {
            AttendanceInfo info = new AttendanceInfo();
            // Slot i shows entry i+1; the true argument marks the slot as a continuous-attendance
            // item.
            info = Core.Presenter.Get<SFManager>().GetAttendanceContinueInfo(i + 1); //무조건 1부터 넣어줘야함
            Items[i].SetInfo(info, true);
        }
        Invoke("ExitScreenOn", 2f);
    }

    void ExitScreenOn()
    {
        objExit.SetActive(true);
        objTouch.SetActive(true);
    }

    public void StartFx(Transform tr)
    {
        objFx.transform.parent = tr;
        objFx.transform.position = Vector3.zero;
        // localPosition is assigned last, so the effect sits at the origin of tr.
        objFx.transform.localPosition = Vector3.zero;

        if (objFx.activeSelf == false)
        {
            objFx.SetActive(true);
        }
        else
        {
            objFx.GetComponent<ParticleSystem>().Play(true);
        }
    }

    //기간내 에 있는지 체크 -> 기간내 보상 체크는 기간내에서만 수령하도록 허용되고 그 기간이 지나면 패키지 보상을 수령하도록 구현된다.
    private bool InsidePeriodCheck()
    {
        // Uses the user's dbTime, not the device clock, for the comparison.
        User user = Core.Singleton.Get<GameRegistry>().User;

        // Entry 1's end date stands for the end of the whole period.
        AttendanceInfo info = Core.Presenter.Get<SFManager>().GetAttendanceContinueInfo(1);

        //일단 일자 무조건 체크해서 일자에 종료일보다 크면 체크하지 않는다.
        if (user.dbTime.Day <= info.enddate.Day)
        {
            return true;
        }

        if (user.dbTime.Month <= info.enddate.Month)
        {
            return true;
        }

        if (user.dbTime.Year <= info.enddate.Year)
        {
            return true;
        }

        return false;
    }
}
