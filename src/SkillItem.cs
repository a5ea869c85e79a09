/*
 * Shows one skill in a skill tab and forwards clicks to that tab. SetItem stores the owning
 * Skill_Tab, item code and factory index, marks the row if the tab already has it equipped, and
 * fills name, description, image, price and either the practice badge or the owned count. The
 * click handler asks the tab whether its equip slots are full and whether this skill is in them,
 * then passes the item code back so the tab can change its slots, and updates the selection mark
 * to match.
 */
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class SkillItem : MonoBehaviour
{
    public UISprite uiItemImage;
    public UILabel uiItemName;
    public UILabel uiItemDesc;
    public UILabel uiItemCnt;
    public UISprite uiPriceImage;
    public UILabel uiPrice;

    private string strItemCode;
    private int iItemId;

    public GameObject[] uiType;
    public GameObject uiSelected;

    private Skill_Tab parent_SkillTab;

    public void SetItem(dfItemInfo item, Skill_Tab tab)
    {
        // A null tab leaves the row untouched, including its previous item code.
        if (tab == null) return;

        parent_SkillTab = tab;
        strItemCode = item.itemcode;
        iItemId = item.iFactoryIndex;

        // Must come after parent_SkillTab and strItemCode are set, since the mark is read from the
        // tab using that code.
        InitSelectMark();

        if (uiItemName != null)
        {
            uiItemName.text = item.strRepresentName;
        }

        if (uiItemDesc != null)
        {
            uiItemDesc.text = item.strDescription;
        }

        if (uiItemImage != null)
        {
            uiItemImage.spriteName = item.itemimage;
        }

        if (uiPrice != null && uiPriceImage != null)
        {
            // Only G (gold sprite) and J (cash sprite) are handled; other sell types leave the
            // previous price and icon.
            switch (item.selltype)
            {
                case dfItemInfo.ESellType.G:
                    uiPrice.text = item.gold_price_s.ToString();
                    uiPriceImage.spriteName = "T_i_Fame";
                    break;
                case dfItemInfo.ESellType.J:
                    uiPrice.text = item.jewel_price_s.ToString();
                    uiPriceImage.spriteName = "T_i_Cash";
                    break;
            }
        }

        // uiType needs at least two entries: index 0 marks practice skills and index 1 marks
        // counted skills, which also show the inventory count.
        bool isPractice = Util.IsPracticeSkill(item.itemcode);
        if (isPractice)
        {
            uiType[0].SetActive(true);
            uiType[1].SetActive(false);
        }
        else
        {
            uiType[0].SetActive(false);
            uiType[1].SetActive(true);
            // Count shows the inventory entry's use_cnt, or "0" when the user has no entry for
            // this item code.
            ItemInven inven = Core.Singleton.Get<GameRegistry>().User.GetItemFromItemcode(strItemCode);
            if (inven != null)
            {
                uiItemCnt.text = inven.use_cnt.ToString();
            }
            else
            {
                uiItemCnt.text = "0";
            }
        }
    }

    void InitSelectMark()
    {
        ShowSelectUI(false);

        if (parent_SkillTab.IsInEquipSlot(strItemCode))
        {
            ShowSelectUI(true);
        }
    }

    public void SkillItemBtnClik()
    {
        SkillSlotCheck();
    }

    /// <summary>
    /// Purchase goes by factory index, then opens the quantity buy popup.
    /// </summary>
    public void SkillBuyItemBtnClik()
    {
        Core.Presenter.Get<SFManager>().SetBuyItemId(iItemId);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Buy_Count);
    }

    /// <summary>
    /// Full slots: only an already-equipped skill is passed to the tab, and the mark is cleared
    /// either way. Free slots: the click is always passed, and the mark flips, so equipped turns
    /// off and unequipped turns on.
    /// </summary>
    void SkillSlotCheck()
    {
        if (parent_SkillTab == null) return;

        if (parent_SkillTab.IsEquipSlotFull())
        {
            if (parent_SkillTab.IsInEquipSlot(strItemCode))
            {
                parent_SkillTab.ClickSkillBtn(strItemCode);
            }

            ShowSelectUI(false);
        }
        else
        {
            if (parent_SkillTab.IsInEquipSlot(strItemCode))
            {
                parent_SkillTab.ClickSkillBtn(strItemCode);
                ShowSelectUI(false);
            }
            else
            {
                parent_SkillTab.ClickSkillBtn(strItemCode);
                ShowSelectUI(true);
            }
        }
    }

    void ShowSelectUI(bool bShow)
    {
        uiSelected.SetActive(bShow);
    }
}
