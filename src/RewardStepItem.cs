/// <summary>
/// One reward of a reward step: the item's table index and how many are given.
/// </summary>
public class RewardStepItem
{
	public int itemIndex;
	public int count;

	public RewardStepItem(int itemIndex, int count)
	{
		this.itemIndex = itemIndex;
		this.count = count;
	}
}
