namespace Assets.Scripts.GameNetwork.Data
{
	/// <summary>
	/// Chat kinds on the wire. The chat window's all (0) and clan (1) are sent as 1 and 2; team
	/// chat is NGUSER_CHAT_MODE.NCM_PARTY.
	/// </summary>
	public enum eCHATTING_TYPE : byte
	{
		ALL = 1,
		CLAN = 2,
		TEAM = 3,
	}
}
