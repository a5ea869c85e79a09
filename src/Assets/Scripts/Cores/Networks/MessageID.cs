namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// Sub ids of a PacketID.CoopGameData broadcast; the receiver dispatches them as PTP_ID.
	/// </summary>
	public enum MessageID : ushort
	{
		TriggerOnCondition = 21, // PTP_ID.TRIGGERCONDITION
	}
}
