using System;

/// <summary>
/// Enemy row: a character that levels place through spawners, with its own table.
/// </summary>
[Serializable]
public class dfMonsterInfo : dfCharacterInfo
{
}
