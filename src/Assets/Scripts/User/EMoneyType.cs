/*
 * Currency kinds Stamina, Gold and Jewel; None, at 3, follows them.
 */
namespace Assets.Scripts.User
{
	public enum EMoneyType
	{
		Stamina,
		Gold,
		Jewel,
		None
	}
}
