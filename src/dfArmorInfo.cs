using System;

/// <summary>
/// Armor row; an equipped armor piece pairs it with its level.
/// </summary>
[Serializable]
public class dfArmorInfo : dfFactoryItemBase
{
}
