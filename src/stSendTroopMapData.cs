/// <summary>
/// A dispatch map in the map picker and whether it is the one picked.
/// </summary>
public class stSendTroopMapData
{
	public int MapID;
	public bool isSelect;

	public stSendTroopMapData(int mapID)
	{
		MapID = mapID;
	}
}
