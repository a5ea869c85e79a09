/*
 * Result code of a connect attempt, one byte wide; zero means success.
 */
namespace Assets.Scripts.GameNetwork.Data
{
	public enum eCONNECT_RESULT : byte
	{
		SUCCESS = 0,
	}
}
