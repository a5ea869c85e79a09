using System.Collections.Generic;

/// <summary>
/// A large machine character. It remembers which of its hit boxes are weak points, so attackers
/// can aim at them.
/// </summary>
public class MechCharacter : GameCharacter
{
	public List<int> weakBoxIndexList = new List<int>();

	protected override void StartActor()
	{
		base.StartActor();

		weakBoxIndexList.Clear();
		if (hitBoxArray == null)
			return;
		for (int i = 0; i < hitBoxArray.Length; i++)
		{
			if (hitBoxArray[i].bWeakPoint)
				weakBoxIndexList.Add(i);
		}
	}
}
