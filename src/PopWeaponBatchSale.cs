/*
 * Confirms and runs a batch sale of the weapons selected in PopWeaponBatchProcess, reading the
 * count, money and each isn and item code through its static instance. SaleBtnClick starts
 * BatchSale once. It sells one item at a time, each request waiting for the previous one, and
 * stops at the first failure. It then refreshes the user data and the lobby and rebuilds the batch
 * list.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopWeaponBatchSale : PopUpPage {
    public UILabel uiCount;
    public UILabel uiMoney;

    /// <summary>
    /// Blocks a second sale coroutine from repeated taps; only EnterPopUp clears it.
    /// </summary>
    bool bSaleClick = false;

    void Awake()
    {
        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        bSaleClick = false;

        uiCount.text = PopWeaponBatchProcess.instance.GetSelectCount.ToString();
        uiMoney.text = PopWeaponBatchProcess.instance.GetTotalSaleMoney.ToString();
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    public void SaleBtnClick()
    {
        if (bSaleClick)
            return;

        bSaleClick = true;

        StartCoroutine(BatchSale());
    }

    IEnumerator BatchSale()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);

        bool bFailed = false;

        // The selection is read by index on every pass, so it must not change until the loop ends;
        // UpdateBatchProcess clears it only in the final callback.
        for (int i = 0; i < PopWeaponBatchProcess.instance.WeaponListSize; ++i)
        {
            yield return StartCoroutine(Core.Presenter.Get<SFManager>().ItemSaleOneRoutine(PopWeaponBatchProcess.instance.GetWeaponListCode(i), PopWeaponBatchProcess.instance.GetWeaponListIsn(i), (bSuccess) =>
            {
                if (bSuccess == false)
                {
                    Debug.Log("BatchSale() 실패");
                    bFailed = true;

                    // A failed sale closes all pop-ups and stops the loop; the final user refresh
                    // still runs.
                    GlobalUI.instance.AllClosePopup();
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(147));
                }
            }));

            if (bFailed)
                break;
        }
        yield return StartCoroutine(Core.Presenter.Get<SFManager>().UpdateUserBatchProcess((bSuccess) =>
        {
            LobbyUI.instance.MatchingUserInfo();
            LobbyUI.instance.UpdatePage();
            PopWeaponBatchProcess.instance.UpdateBatchProcess();

            if (bFailed)
                return;

            // After a full run, two pop-ups are closed before the success message is shown.
            GlobalUI.instance.PopUpClose();
            GlobalUI.instance.PopUpClose();

            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(148));
        }));
    }
}
