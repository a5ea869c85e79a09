/*
 * Shows one friend-invite mission: the target invite count as digit sprites, up to three reward
 * slots, and a button state taken from the user's invite and reward counters. Click_Reward opens a
 * reward popup built from the mission's three rewards. Update runs reward tooltips, opening them
 * while a slot is pressed and sending a single close call on release, tracked through each slot's
 * bActive flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Model.NonSerialized.Factory;
using Assets.Scripts.User;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class UIKakaoInviteMission : MonoBehaviour
{
    public UISprite[] uiInviteCount;

    private int index;
    /// <summary>
    /// Digit sprite names indexed by digit value 0–9; _SetCount picks entries by each decimal
    /// digit.
    /// </summary>
    string[] _count = new string[10] { "64_0", "64_1", "64_2", "64_3", "64_4", "64_5", "64_6", "64_7", "64_8", "64_9" };

    [System.Serializable]
    public class _UIkakaoInviteMissionItem
    {
        public GameObject objUI;
        public UILabel uiItemCount;
        public UISprite uiItemImage;
        public UISprite uiItemGrade;
        public UITooltipEx objTooltip;
        /// <summary>
        /// Set while this slot's tooltip is shown, so the release frame sends exactly one close
        /// call.
        /// </summary>
        [HideInInspector] public bool bActive;
        /// <summary>
        /// Factory index of the reward shown in this slot, used to look up tooltip data.
        /// </summary>
        [HideInInspector] public int itemindex;
    }

    public _UIkakaoInviteMissionItem[] item;
    public GameObject[] objButton;

    /// <summary>
    /// Cached index identifies this mission for the button state and for Click_Reward.
    /// </summary>
    public void SetItem(dfInviteMission info)
    {
        index = info.iFactoryIndex;
        _SetCount(info.iInviteFriend);
        // A reward slot is shown only for a positive count; hidden slots skip the item lookup.
        item[0].objUI.SetActive(info.iReward1_Item_Count > 0);
        if (item[0].objUI.activeSelf)
        {
            _SetItem(0, info.iReward1_Item_Index, info.iReward1_Item_Count);
        }
        item[1].objUI.SetActive(info.iReward2_Item_Count > 0);
        if (item[1].objUI.activeSelf)
        {
            _SetItem(1, info.iReward2_Item_Index, info.iReward2_Item_Count);
        }
        item[2].objUI.SetActive(info.iReward3_Item_Count > 0);
        if (item[2].objUI.activeSelf)
        {
            _SetItem(2, info.iReward3_Item_Index, info.iReward3_Item_Count);
        }

        User user = Core.Singleton.Get<GameRegistry>().User;

        // Claimed up to or past this mission shows button 1. Otherwise button 0 needs the invite
        // target met and this to be the next mission, e.g. rewards 2, index 3, invites 5 against
        // target 5; any other case hides all buttons.
        if (user.kakao_invite_reward >= index)
        {
            ChangeObject(objButton, 1);
        }
        else if (user.kakao_invite >= info.iInviteFriend && index - 1 == user.kakao_invite_reward)
        {
            ChangeObject(objButton, 0);      //보상 수령 가능
        }
        else
        {
            ChangeObject(objButton, -1);     //보상 수령 불가
        }
    }

    /// <summary>
    /// Writes digits least significant first, so uiInviteCount[0] holds the units; e.g. 12 with two
    /// sprites gives "64_2" then "64_1". Missing high digits show "64_0", and digits beyond the
    /// sprite count are dropped.
    /// </summary>
    private void _SetCount(int count)
    {
        int _number = count;
        for (int i = 0; i < uiInviteCount.Length; ++i)
        {
            int number = _number % 10;
            uiInviteCount[i].spriteName = _count[number];
            _number /= 10;
        }
    }

    static public string NormalItemGradeImg = "C_f_AuniversalC04";

    void _SetItem(int index, int itemfactoryindex, int count)
    {
        dfItemInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemfactoryindex);

        item[index].uiItemImage.spriteName = info.itemimage;

        // Grade colour sprite is used only if the atlas contains it; otherwise the fallback grade
        // sprite is shown.
        UISpriteData grade = item[index].uiItemGrade.atlas.GetSprite(info.itemgradecolor);
        if (grade == null)
        {
            item[index].uiItemGrade.spriteName = NormalItemGradeImg;
        }
        else
    	{
            item[index].uiItemGrade.spriteName = info.itemgradecolor;
        }

        item[index].uiItemCount.text = count.ToString();
        item[index].itemindex = itemfactoryindex;
    }

    /// <summary>
    /// All objects are switched off first; an index out of range, such as -1, leaves them all off.
    /// </summary>
    public void ChangeObject(GameObject[] ary, int idx)
    {
        for (int i = 0; i < ary.Length; i++)
        {
            ary[i].SetActive(false);
        }

        if (idx >= ary.Length || idx < 0)
            return;

        ary[idx].SetActive(true);
    }

    public void Click_Reward()
    {
        // Mission data is fetched again by the cached index; a missing entry opens nothing.
        dfInviteMission info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfInviteMission>(index);
        if (info == null)
        {
            return;
        }
        RewardStepInfo _info = new RewardStepInfo();
        _info.action = null;
        _info.title = "초대 보상";
        _info.message = "친구 초대 미션 달성 보상으로 다음의\n아이템을 받으시겠습니까?";
        _info.rewardIndex = index;
        _info.items = new List<RewardStepItem>();

        // All three reward pairs are passed to AddItem, including slots with a zero count.
        _info.AddItem(new RewardStepItem(info.iReward1_Item_Index, info.iReward1_Item_Count));
        _info.AddItem(new RewardStepItem(info.iReward2_Item_Index, info.iReward2_Item_Count));
        _info.AddItem(new RewardStepItem(info.iReward3_Item_Index, info.iReward3_Item_Count));
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_RewardStep, _info);
    }

    /// <summary>
    /// While a slot is pressed, the tooltip is called every frame with bPressed true; on the first
    /// frame after release it is called once with false.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < item.Length; ++i)
        {
            if (item[i].objTooltip.bPressed)
            {
                item[i].bActive = true;

                dfItemInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(item[i].itemindex);
                Vector2 uiPosition = UIUtil.ConvertLocalPosToLocalPos(item[i].objTooltip.gameObject, LobbyUI.UiRoot);

                Main_Friend.Instance.ToolTip(info, (uiPosition + item[i].objTooltip.vLocalOffset), item[i].objTooltip.bPressed);
            }
            else
            {
                if (item[i].bActive == true)
                {
                    item[i].bActive = false;

                    dfItemInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(item[i].itemindex);
                    Vector2 uiPosition = UIUtil.ConvertLocalPosToLocalPos(item[i].objTooltip.gameObject, LobbyUI.UiRoot);

                    Main_Friend.Instance.ToolTip(info, (uiPosition + item[i].objTooltip.vLocalOffset), item[i].objTooltip.bPressed);
                }
            }
        }

    }
}
