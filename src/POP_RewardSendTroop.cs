using Assets.Scripts.Cores;

/// <summary>
/// The reward of a finished dispatch: the item SFManager.rewardDispatch names and how many.
/// </summary>
public class POP_RewardSendTroop : PopUpPage
{
    public UISprite uiImage;
    public UILabel uiName;
    public UILabel uiCount;

    public override void EnterPopUp(int slotIndex)
    {
        base.EnterPopUp(slotIndex);
        stRewardSendTroopInfo reward = Core.Presenter.Get<SFManager>().rewardDispatch;
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(reward.itemID);
        if (item != null)
        {
            uiImage.spriteName = item.itemimage;
            uiName.text = item.strRepresentName;
        }
        uiCount.text = "x" + reward.give_count;
    }
}
