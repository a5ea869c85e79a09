using System;

/// <summary>
/// Weapon-record row: one per weapon type plus an "ALL" row; title_info names the record to the
/// server.
/// </summary>
[Serializable]
public class dfGunRecordInfo : dfFactoryItemBase
{
	public WeaponEnumType guntype = WeaponEnumType.NONE;
	public string title_info;
}
