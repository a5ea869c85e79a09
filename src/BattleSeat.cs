/// <summary>
/// A player's seat in the match. Each seat owns its own block of actor IDs, so that the actors
/// every player spawns (its character, its weapons, its summons) never share an ID.
/// </summary>
public class BattleSeat
{
	private const int SeatIDRange = 1000000;
	private const int FirstUniqueID = 100;

	private readonly int _baseID;
	private int _uniqueCount;

	public BattleSeat(int seatIndex)
	{
		SeatIndex = seatIndex;
		_baseID = (seatIndex + 1) * SeatIDRange;
	}

	public int SeatIndex { get; private set; }

	public int PlayerActorID
	{
		get { return _baseID; }
	}

	public int EquipActorID(int slotIndex)
	{
		return _baseID + 1 + slotIndex;
	}

	public int MakeUniqueID()
	{
		return _baseID + FirstUniqueID + ++_uniqueCount;
	}
}
