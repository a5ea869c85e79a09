namespace Assets.Scripts.Quest
{
	/// <summary>
	/// Counts matches won, filtered by game type like the matches played.
	/// </summary>
	public class Quest_Victory : Quest_IngamePlay
	{
		public Quest_Victory(ENewCondition _condition)
			: base(_condition)
		{
		}
	}
}
