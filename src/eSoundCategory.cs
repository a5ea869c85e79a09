/// <summary>
/// Sound categories; SND_None is -1, and SND_COUNT is 11, one past SND_Voice.
/// </summary>
public enum eSoundCategory
{
	SND_None = -1,
	SND_BGM,
	SND_Character,
	SND_Enemy,
	SND_Weapon,
	SND_Effect,
	SND_Object,
	SND_Ambience,
	SND_UI,
	SND_Skill,
	SND_Cutscene,
	SND_Voice,
	SND_COUNT
}
