using System;
using System.Collections.Generic;

/// <summary>
/// What the reward-step popup asks the player to accept: a title, a message, the rewards of step
/// rewardIndex, and what to run when accepted.
/// </summary>
public class RewardStepInfo
{
	public string title;
	public string message;
	public int rewardIndex;
	public List<RewardStepItem> items = new List<RewardStepItem>();
	public Action action;

	public void AddItem(RewardStepItem item)
	{
		items.Add(item);
	}
}
