namespace Assets.Scripts.User
{
	/// <summary>
	/// One mission of an event: its table row and the user's progress in it (null while the
	/// mission has not been opened).
	/// </summary>
	public class stEvtQuestSlot
	{
		public dfQuestEvent factoryitem;
		public stEventMissionInfo info;

		public stEvtQuestSlot(dfQuestEvent _factoryitem)
		{
			factoryitem = _factoryitem;
		}
	}
}
