using System;

/// <summary>
/// Dialog row: the lines of one conversation, each with the voice prefab that speaks it.
/// </summary>
[Serializable]
public class dfDialogList : dfFactoryItemBase
{
	[Serializable]
	public class DialogInfo
	{
		public int iTextIndex;
		public string voiceSoundPrefabName = string.Empty;
	}

	public DialogInfo[] dialogInfo = new DialogInfo[] { };
}
