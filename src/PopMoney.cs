/*
 * Builds the money shop popup. Opening it with Stamina, Gold or Jewel sets the current type,
 * clears the three item grids, and refills them from sellable factory items of type F by part
 * type. It then selects the matching tab. SelectSlot allows every toggle to be off while it clears
 * and sets them, then turns that option off again.
 */
using System;

using UnityEngine;

using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

public class PopMoney : PopUpPage
{
    public static PopMoney instance = null;

    public GameObject[] objGrid;

    [HideInInspector]
    public EMoneyType eCurrentMoneyType = EMoneyType.None;

    public GameObject[] uiSlotToggle;

    void Awake()
    {
        if (instance == null) { instance = this; }

        bPopUpOpen = true;
    }

    public override void EnterPopUp(string type)
    {
        // Any other string leaves the previous eCurrentMoneyType unchanged.
        switch(type)
        {
            case "Stamina":
                eCurrentMoneyType = EMoneyType.Stamina;
                break;
            case "Gold":
                eCurrentMoneyType = EMoneyType.Gold;
                break;
            case "Jewel":
                eCurrentMoneyType = EMoneyType.Jewel;
                break;
        }

        for (int i = 0; i < objGrid.Length; i++ )
        {
            objGrid[i].GetComponent<LobbyGrid>().DeleteAllChild();
            // Rows are deleted and detached so the refill starts from empty grids.
            objGrid[i].GetComponent<UIGrid>().transform.DetachChildren();
        }

        var iter = Core.Presenter.Get<GameFactory>().GetEnumerator<dfItemInfo>();
        while (iter.MoveNext())
        {
            var item = (dfItemInfo)iter.Current;
            // Null entries and items not flagged issell_s are skipped.
            if (item == null)
                continue;

            if (!item.issell_s)
                continue;

            if (item.itemtype.Equals("F"))
            {
                // Part type M goes to grid 0, G to grid 1 and J to grid 2; items with other part
                // types are not listed.
                switch (item.part_type)
                {
                    case "M":
                        objGrid[0].GetComponent<LobbyGrid>().AddMoneyShopItem(item);
                        break;

                    case "G":
                        objGrid[1].GetComponent<LobbyGrid>().AddMoneyShopItem(item);
                        break;

                    case "J":
                        objGrid[2].GetComponent<LobbyGrid>().AddMoneyShopItem(item);
                        break;
                }
            }
        }

        for (int i = 0; i < objGrid.Length; i++)
        {
            objGrid[i].GetComponent<UIGrid>().Reposition();
            // Each grid's parent must carry a UIScrollView, which is scrolled back to the start.
            objGrid[i].GetComponent<UIGrid>().transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        SelectSlot(eCurrentMoneyType);
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    public void SelectSlot(EMoneyType type)
    {
        // optionCanBeNone is turned on so every toggle can be cleared, and turned off again at the
        // end.
        SetRadioBtnControl(true);
        for (int i = 0; i < uiSlotToggle.Length; i++)
        {
            uiSlotToggle[i].GetComponent<UIToggle>().value = false;
        }

        // EMoneyType.None leaves every toggle off.
        switch(type)
        {
            case EMoneyType.Stamina:
                uiSlotToggle[0].GetComponent<UIToggle>().value = true;
                break;
            case EMoneyType.Gold:
                uiSlotToggle[1].GetComponent<UIToggle>().value = true;
                break;
            case EMoneyType.Jewel:
                uiSlotToggle[2].GetComponent<UIToggle>().value = true;
                break;
        }
        SetRadioBtnControl(false);
    }

    public void SetRadioBtnControl(bool set)
    {
        for(int i = 0; i < uiSlotToggle.Length; i++)
        {
            uiSlotToggle[i].GetComponent<UIToggle>().optionCanBeNone = set;
        }
    }

}
