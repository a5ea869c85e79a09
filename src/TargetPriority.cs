using System;

/// <summary>
/// How much an AI prefers targets carrying a tag.
/// </summary>
[Serializable]
public class TargetPriority
{
	public string strTag;
	public float fPriority;

	public TargetPriority(string tag, float priority)
	{
		strTag = tag;
		fPriority = priority;
	}
}
