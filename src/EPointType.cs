/// <summary>
/// Which of a character's points SFManager.GetUserTotalPoint adds up: its weapons' attack, its
/// own defence, its cartridges' attack, or all of them.
/// </summary>
public enum EPointType
{
	All,
	Weapon,
	Character,
	Cartridge,
}
