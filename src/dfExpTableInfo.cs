using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Experience table: the row index is the EExpType; entry n holds the total experience of level
/// n + 1.
/// </summary>
[Serializable]
public class dfExpTableInfo : dfFactoryItemBase
{
	[Serializable]
	public class ExpData
	{
		public int exp;
	}

	public class ExpData_s
	{
		public ObscuredInt exp;
		public ObscuredInt level;
	}

	public ExpData[] Table = new ExpData[] { };

	[HideInInspector]
	public ExpData_s[] Table_s = new ExpData_s[] { };

	public override void SecureInit()
	{
		Table_s = new ExpData_s[Table.Length];
		for (int i = 0; i < Table.Length; i++)
		{
			Table_s[i] = new ExpData_s();
			Table_s[i].exp = Table[i].exp;
			Table_s[i].level = i + 1;
		}
	}
}
