using System.Collections.Generic;
using Assets.Scripts.Cores;

/// <summary>
/// The dispatch maps of the dfSendTroopInfo table, at most one of them picked.
/// </summary>
public class stSendTroopMapList
{
	public List<stSendTroopMapData> list = new List<stSendTroopMapData>();

	public stSendTroopMapList()
	{
		Init();
	}

	public void Init()
	{
		list.Clear();
		foreach (dfFactoryItemBase map in Core.Presenter.Get<GameFactory>().GetFactoryItems<dfSendTroopInfo>())
		{
			list.Add(new stSendTroopMapData(map.iFactoryIndex));
		}
	}

	/// <summary>
	/// Picks the map at index, dropping any other pick; picking the picked map again drops it
	/// and returns false.
	/// </summary>
	public bool SelectMap(int index)
	{
		if (index < 0 || index >= list.Count)
		{
			return false;
		}

		bool select = !list[index].isSelect;
		foreach (stSendTroopMapData map in list)
		{
			map.isSelect = false;
		}

		list[index].isSelect = select;
		return select;
	}
}
