/// <summary>
/// Image-font digit sets. The value is the prefix of the digit sprite names ("28_7" is a 7 of
/// the Health set), so a value must match the atlas; Health is 28.
/// </summary>
public enum EImageFontSize
{
	Health = 28,
	BulletFull,
	Timer,
}
