using System;

namespace Assets.Scripts.Model.NonSerialized.Factory
{
	/// <summary>
	/// Invite mission row: the number of invited friends it needs and up to three rewards (item
	/// index and count; count 0 means no reward).
	/// </summary>
	[Serializable]
	public class dfInviteMission : dfFactoryItemBase
	{
		public int iInviteFriend;
		public int iReward1_Item_Index;
		public int iReward1_Item_Count;
		public int iReward2_Item_Index;
		public int iReward2_Item_Count;
		public int iReward3_Item_Index;
		public int iReward3_Item_Count;
	}
}
