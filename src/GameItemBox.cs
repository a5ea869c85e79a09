using Assets.Scripts.Cores;
using Assets.Scripts.User;

/// <summary>
/// A supply box a level spawns. The server picks which of its items the player who opened it
/// gets; the box restores that player's health, shows the item to the local player and goes.
/// </summary>
[GameActorUsage(ActorPlacable.NotPlacable)]
public class GameItemBox : GameActor
{
	// The on-screen name of each item the box may hold.
	public string[] itemTexts = new string[0];

	public bool IsOpened { get; private set; }
	public int OpenedItemIndex { get; private set; } = -1;

	public void OpenGameItemBox(uint netID, int itemIndex)
	{
		if (IsOpened)
			return;
		IsOpened = true;
		OpenedItemIndex = itemIndex;
		Player player = Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayer(netID);
		GameCharacter opener = player != null ? player.GameCharacter : null;
		if (opener != null && !opener.IsDead())
		{
			opener.InitHealth();
			opener.Healing();
			if (opener.IsMyPlayerActor() && GameUI.instance != null && itemIndex >= 0 && itemIndex < itemTexts.Length)
				GameUI.instance.SetShowGameItemBoxEffectText(itemTexts[itemIndex]);
		}
		gameObject.SetActive(false);
	}
}
