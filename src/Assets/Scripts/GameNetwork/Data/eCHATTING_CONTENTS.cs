namespace Assets.Scripts.GameNetwork.Data
{
	/// <summary>
	/// The chat window's grid a line goes to.
	/// </summary>
	public enum eCHATTING_CONTENTS : byte
	{
		CHAT_ALL = 0,
		CHAT_CLAN = 1,
		CHAT_WHISPER = 2,
	}
}
