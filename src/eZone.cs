/// <summary>
/// Server zones numbered 1 to 5, so the default 0 matches no name; Count is 6.
/// </summary>
public enum eZone
{
	IDC_Korea = 1,
	AWS_Sydney,
	AWS_Verginia,
	AWS_Seoul,
	AWS_Tokyo,
	Count = 6
}
