using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Scripts.Cores;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's data tables. At Awake it reads Resources/Factory/Tables (one row class name per line;
/// the line order numbers the tables for NetPackageUIDType), then Resources/Factory/&lt;class&gt;.json
/// for each: a JSON array of rows whose keys are the row's field names. A row may name a derived
/// class in "class" (skills do). Rows are served by their table's row class and factory index.
/// </summary>
public class GameFactory : Presenter
{
	public const string FACTORY_PATH = "Factory/";
	public const string TABLE_LIST = "Tables";
	public const string CLASS_KEY = "class";
	// Unity's serializer goes no deeper into nested serializable classes.
	private const int MAX_SERIALIZE_DEPTH = 10;

	private readonly List<dfFactoryBase> _tables = new List<dfFactoryBase>();
	private readonly Dictionary<Type, dfFactoryBase> _tablesByType = new Dictionary<Type, dfFactoryBase>();
	private readonly Dictionary<string, dfItemInfo> _itemsByCode = new Dictionary<string, dfItemInfo>(StringComparer.OrdinalIgnoreCase);
	private bool _isLoaded;

	protected override void Awake()
	{
		base.Awake();
		_Load();
	}

	/// <summary>
	/// The row of T's table (or of the nearest base class that has a table) with that index, or
	/// the default when there is none or it is not a T.
	/// </summary>
	public T GetFactoryItem<T>(int index)
	{
		dfFactoryBase table = _FindTable(typeof(T));
		if (table == null)
			return default(T);

		dfFactoryItemBase item = table.Get(index);
		if (item is T)
			return (T)(object)item;

		return default(T);
	}

	public dfItemInfo GetItemInfo(string itemCode)
	{
		if (string.IsNullOrEmpty(itemCode))
			return null;

		_Load();
		dfItemInfo info;
		_itemsByCode.TryGetValue(itemCode, out info);
		return info;
	}

	/// <summary>
	/// Replaces the list's contents with every T row of T's table, in file order.
	/// </summary>
	public void GetFactoryItems<T>(ref List<T> list)
	{
		if (list == null)
			list = new List<T>();
		list.Clear();

		dfFactoryBase table = _FindTable(typeof(T));
		if (table == null)
			return;

		foreach (dfFactoryItemBase item in table)
		{
			if (item is T)
				list.Add((T)(object)item);
		}
	}

	/// <summary>
	/// T's whole table, or null when it has none.
	/// </summary>
	public dfFactoryBase GetFactoryItems<T>()
	{
		return _FindTable(typeof(T));
	}

	public int GetFactoryItemCount<T>()
	{
		dfFactoryBase table = _FindTable(typeof(T));
		return table != null ? table.Count : 0;
	}

	public IEnumerator<dfFactoryItemBase> GetEnumerator<T>()
	{
		dfFactoryBase table = _FindTable(typeof(T));
		if (table == null)
			return new List<dfFactoryItemBase>().GetEnumerator();

		return table.GetEnumerator();
	}

	public dfFactoryItemBase GetNetPackageItem(NetPackageUIDType netPackageUID)
	{
		if (netPackageUID == null)
			return null;

		_Load();
		if (netPackageUID.factoryType < 0 || netPackageUID.factoryType >= _tables.Count)
			return null;

		return _tables[netPackageUID.factoryType].Get(netPackageUID.factoryID);
	}

	private dfFactoryBase _FindTable(Type type)
	{
		_Load();
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			dfFactoryBase table;
			if (_tablesByType.TryGetValue(t, out table))
				return table;
		}
		return null;
	}

	/// <summary>
	/// Reads every table once; a presenter used before its Awake loads on first use.
	/// </summary>
	private void _Load()
	{
		if (_isLoaded)
			return;
		_isLoaded = true;

		TextAsset tableList = Resources.Load(FACTORY_PATH + TABLE_LIST, typeof(TextAsset)) as TextAsset;
		if (tableList == null)
		{
			Debug.LogError("GameFactory: no table list at " + FACTORY_PATH + TABLE_LIST);
			return;
		}

		foreach (string line in tableList.text.Split('\n'))
		{
			string typeName = line.Trim();
			if (typeName.Length == 0 || typeName.StartsWith("#"))
				continue;

			// The table keeps its number even when its class is not in this build, so the
			// numbers stay the same for every peer.
			Type itemType = _FindRowType(typeName, typeof(dfFactoryItemBase));
			dfFactoryBase table = new dfFactoryBase(itemType, _tables.Count);
			_tables.Add(table);
			if (itemType == null)
			{
				Debug.LogWarning("GameFactory: no row class " + typeName);
				continue;
			}

			_tablesByType[itemType] = table;
			_ReadTable(table, typeName);
		}

		List<dfFactoryItemBase> rows = new List<dfFactoryItemBase>();
		foreach (dfFactoryBase table in _tables)
			rows.AddRange(table);

		foreach (dfFactoryItemBase row in rows)
		{
			row.SecureInit();
			dfItemInfo itemInfo = row as dfItemInfo;
			if (itemInfo != null && !string.IsNullOrEmpty(itemInfo.itemcode))
				_itemsByCode[itemInfo.itemcode] = itemInfo;
		}

		foreach (dfFactoryItemBase row in rows)
			row.Awake();
	}

	private void _ReadTable(dfFactoryBase table, string fileName)
	{
		TextAsset asset = Resources.Load(FACTORY_PATH + fileName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
			return;

		JArray rows;
		try
		{
			rows = JArray.Parse(asset.text);
		}
		catch (Exception e)
		{
			Debug.LogError("GameFactory: " + fileName + ": " + e.Message);
			return;
		}

		JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		});

		foreach (JToken token in rows)
		{
			JObject row = token as JObject;
			if (row == null)
				continue;

			Type rowType = table.ItemType;
			JToken className;
			if (row.TryGetValue(CLASS_KEY, out className))
			{
				rowType = _FindRowType((string)className, table.ItemType);
				row.Remove(CLASS_KEY);
			}

			if (rowType == null)
			{
				Debug.LogError("GameFactory: " + fileName + ": no row class " + className);
				continue;
			}

			try
			{
				dfFactoryItemBase item = (dfFactoryItemBase)row.ToObject(rowType, serializer);
				_FillSerialized(item, 0);
				item.netPackageID = new NetPackageUIDType(table.FactoryType, item.iFactoryIndex);
				table.Add(item);
			}
			catch (Exception e)
			{
				Debug.LogError("GameFactory: " + fileName + " row " + row["iFactoryIndex"] + ": " + e.Message);
			}
		}
	}

	/// <summary>
	/// Gives the serialized fields the file leaves out what Unity's loading gives them: empty
	/// strings, arrays and lists, and new instances of serializable classes, filled the same way.
	/// </summary>
	private static void _FillSerialized(object target, int depth)
	{
		if (depth > MAX_SERIALIZE_DEPTH)
			return;

		for (Type t = target.GetType(); t != typeof(UnityEngine.Object) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsInitOnly || field.IsNotSerialized || (!field.IsPublic && !field.IsDefined(typeof(SerializeFieldAttribute), false)))
					continue;

				object value = field.GetValue(target);
				if (value == null)
				{
					value = _NewSerialized(field.FieldType);
					field.SetValue(target, value);
				}
				_FillContents(value, depth + 1);
			}
		}
	}

	private static void _FillContents(object value, int depth)
	{
		if (value == null)
			return;

		Type type = value.GetType();
		Type elementType = type.IsArray && type.GetArrayRank() == 1 ? type.GetElementType()
			: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		if (elementType == null)
		{
			if (_IsSerializableClass(type))
				_FillSerialized(value, depth);
			return;
		}

		IList list = (IList)value;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == null)
				list[i] = _NewSerialized(elementType);
			_FillContents(list[i], depth);
		}
	}

	private static object _NewSerialized(Type type)
	{
		if (type == typeof(string))
			return string.Empty;
		if (type.IsArray && type.GetArrayRank() == 1)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type);
		if (!_IsSerializableClass(type))
			return null;
		return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(type, true)
			: RuntimeHelpers.GetUninitializedObject(type);
	}

	private static bool _IsSerializableClass(Type type)
	{
		return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
			&& !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
			&& (type.Namespace == null || !type.Namespace.StartsWith("System"));
	}

	private static Type _FindRowType(string name, Type baseType)
	{
		Type type = typeof(GameFactory).Assembly.GetType(name);
		if (type == null || !baseType.IsAssignableFrom(type))
			return null;
		return type;
	}
}
