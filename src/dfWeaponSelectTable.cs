/*
 * Table row listing selectable items, each with a code, count, gun star and extra text.
 */
using System;

public class dfWeaponSelectTable : dfFactoryItemBase
{
	public string itemcode;
	
	[Serializable]
	public class ItemData
	{
		public string itemcode;
		public int count;
		public int gunstar;
		public string etc;
	}
	
	public ItemData[]	TableData				= new ItemData[]{};
}
