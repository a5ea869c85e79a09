/*
 * Shows the monthly attendance reward board in a popup, one grid slot per day, filled from
 * attendance data that SFManager prepares on entry. The exit and touch controls are hidden on
 * entry and switched on by a timed Invoke two seconds after the grid is filled. An item tooltip
 * and a particle effect that can be moved onto a slot are exposed to other code through the static
 * instance. On close it runs a stored callback once or, unless attendance was opened by hand,
 * chains to the continuous-attendance or package popup.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;
using Assets.Scripts.User;

public class PopAttendance : PopUpPage
{
    /// <summary>
    /// Only the first PopAttendance to wake is kept here; later instances leave it unchanged.
    /// </summary>
    public static PopAttendance instance = null;

    public AttendanceItem[] Items;
    public UILabel uiMonth;
    public UILabel uiDate;
    public UILabel uiTitle;

    public GameObject objExit;

    public GameObject objTouch;

    public GameObject objFx;

    public UILabel rewardDesc;
    public UILabel rewardCompleteDesc;

    public GameObject objTooltip;
    public UILabel uiTooltipName;
    public UILabel uiTooltipDesc;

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

        // Must run before SettingGrid, because GetAttendanceInfo reads the data this call
        // prepares.
        Core.Presenter.Get<SFManager>().SetAttendaceInfo();
        SettingGrid();

        uiDate.text = Core.Presenter.Get<SFManager>().iLastAttendanceDate.ToString();
        if (rewardDesc != null)
        {
            // Both reward labels get the same last-attendance date text as uiDate.
            rewardDesc.text = rewardCompleteDesc.text = uiDate.text;
        }

        User user = Core.Singleton.Get<GameRegistry>().User;
        uiMonth.text = user.dbTime.Month.ToString();
        uiMonth.gameObject.SetActive(false);

        // Levels 1 to 3 pick language strings 7012 to 7014; any other level leaves the title text
        // as it was.
        switch (Core.Presenter.Get<SFManager>().iUserAttendanceLevel)
        {
            case 1:
                uiTitle.text = Util.GetStringLanguageTable(7012);
                break;
            case 2:
                uiTitle.text = Util.GetStringLanguageTable(7013);
                break;
            case 3:
                uiTitle.text = Util.GetStringLanguageTable(7014);
                break;

        }
    }

    public override void EnterPopUp(ProcessAction Func)
    {
        base.EnterPopUp(Func);
        EnterPopUp();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();

        // Cleared first, so the first-login flag is off whatever the branch below opens next.
        Core.Presenter.Get<SFManager>().bAttendanceFirst = false;

        if (ActionFunc != null)
        {
            ActionFunc();
            // Cleared after the call so the callback runs only once, and a later close falls
            // through to the lobby chain instead.
            ActionFunc = null;
        }
        else if (LobbyUI.instance.bManualAtteandanceCheck == false)
        {
            if(Core.Presenter.Get<SFManager>().GetAttendanceContinueOpen() == true)
            {
                //보상 연속 패키지 상품이 있으면 보여줘야 하는 첫 로그인인지 아닌지에 따른 처리 (패키지 상품은 ActionFuc 처리부분에 넣음)
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_AttendanceContinue);
            }
            else
            {
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Package);
            }
        }
    }

    private void SettingGrid()
    {
        // Slot i shows day i+1, so Items[0] shows day 1.
        for(int i = 0; i < Items.Length; ++i)
        {
            AttendanceInfo info = new AttendanceInfo();
            info = Core.Presenter.Get<SFManager>().GetAttendanceInfo(i+1); //무조건 1부터 넣어줘야함
            Items[i].SetInfo(info, false);
        }
        // Schedules ExitScreenOn by name, so the popup cannot be left during its first two
        // seconds.
        Invoke("ExitScreenOn", 2f);
    }

    public void ToolTip(dfItemInfo iteminfo, Vector2 pos, bool press)
    {
        uiTooltipName.text = iteminfo.strRepresentName;
        uiTooltipDesc.text = iteminfo.strDescription;

        objTooltip.transform.localPosition = pos;
        // The same method shows the tooltip on press and hides it on release; the text and
        // position are updated in both cases.
        objTooltip.SetActive(press);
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
        // localPosition is set last, so the effect ends up centred on tr.
        objFx.transform.localPosition = Vector3.zero;

        if (objFx.activeSelf == false)
        {
            objFx.SetActive(true);
        }
        else
        {
            // If the effect is already active, it replays its ParticleSystem, children included,
            // rather than toggling the object.
            objFx.GetComponent<ParticleSystem>().Play(true);
        }
    }
}
