namespace Assets.Scripts.Quest
{
	/// <summary>
	/// The screens a mission's MoveLocation can send the player to; None stays put.
	/// </summary>
	public enum HallTutorialQuestCode
	{
		None,
		Stage,
		Shop,
		Shop2,
		상점슬라임,
		상점배너,
		CharacterManagement,
		Workshop,
		CircleFriend,
		Mess,
	}
}
