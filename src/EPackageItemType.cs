/// <summary>
/// Market tab of a package row.
/// </summary>
public enum EPackageItemType
{
	Recommend,
	Armor,
	Part,
	Exp,
	Special,
}
