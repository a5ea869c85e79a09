using System;
using UnityEngine;

/// <summary>
/// Cartridge row: name, picture and text colour of a cartridge of a set, grade and level.
/// </summary>
[Serializable]
public class dfCartridgeTableInfo : dfFactoryItemBase
{
	public string Itemcode;
	public string CartridgeName;
	public string ImageName;
	public Color FontColor = Color.white;
	public string StrFontColor;
}
