/// <summary>
/// Three kinds numbered 0 to 2: Male, Female and Robot.
/// </summary>
public enum eSexKind
{
	Male,
	Female,
	Robot
}
