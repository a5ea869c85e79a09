/*
 * Two clan marks, each followed by its color slot; Count is 4.
 */
namespace Assets.Scripts.Clan
{
	public enum eClanMarkType
	{
		Mark1,
		Mark1_Color,
		Mark2,
		Mark2_Color,
		Count
	}
}
