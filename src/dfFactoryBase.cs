using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One table of GameFactory: its rows in file order, looked up by factory index.
/// </summary>
public class dfFactoryBase : IEnumerable<dfFactoryItemBase>
{
	private readonly List<dfFactoryItemBase> _items = new List<dfFactoryItemBase>();
	private readonly Dictionary<int, dfFactoryItemBase> _itemsByIndex = new Dictionary<int, dfFactoryItemBase>();

	public dfFactoryBase(Type itemType, int factoryType)
	{
		ItemType = itemType;
		FactoryType = factoryType;
	}

	/// <summary>
	/// The row class the table holds; rows may be of classes derived from it.
	/// </summary>
	public Type ItemType { get; private set; }

	/// <summary>
	/// The table's number in NetPackageUIDType.
	/// </summary>
	public int FactoryType { get; private set; }

	public int Count
	{
		get { return _items.Count; }
	}

	/// <summary>
	/// A later row with the same index replaces the earlier one in lookups by index.
	/// </summary>
	public void Add(dfFactoryItemBase item)
	{
		_items.Add(item);
		_itemsByIndex[item.iFactoryIndex] = item;
	}

	public dfFactoryItemBase Get(int index)
	{
		dfFactoryItemBase item;
		_itemsByIndex.TryGetValue(index, out item);
		return item;
	}

	public IEnumerator<dfFactoryItemBase> GetEnumerator()
	{
		return _items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
