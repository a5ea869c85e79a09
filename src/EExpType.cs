/// <summary>
/// Experience targets, User, Character1 or Gun1Grade, with None as zero.
/// </summary>
public enum EExpType
{
	None,
	User,
	Character1,
	Gun1Grade
}
