using System;

/// <summary>
/// Chapter row: the last act (stage) index of the chapter.
/// </summary>
[Serializable]
public class dfChapterInfo : dfFactoryItemBase
{
	public int iActEndIndex;
}
