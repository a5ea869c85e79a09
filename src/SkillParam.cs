using UnityEngine;

/// <summary>
/// The values a skill start carries to the skill and over the network: target actors, numbers,
/// five positions and five rotations. valueFlag marks which of them are set.
/// </summary>
public class SkillParam
{
	public const int VectorCount = 5;

	public int valueFlag;
	public GameActor actorVar1;
	public GameActor actorVar2;
	public GameActor actorVar3;
	public int intVar1;
	public int intVar2;
	public int intVar3;
	public float floatVar1;
	public float floatVar2;
	public float floatVar3;
	public Vector3[] vectorVar = new Vector3[VectorCount];
	public Quaternion[] quatVar = new Quaternion[VectorCount];

	public SkillParam()
	{
		Clear();
	}

	public void Clear()
	{
		valueFlag = 0;
		actorVar1 = actorVar2 = actorVar3 = null;
		intVar1 = intVar2 = intVar3 = 0;
		floatVar1 = floatVar2 = floatVar3 = 0.0f;
		for (int i = 0; i < VectorCount; ++i)
		{
			vectorVar[i] = Vector3.zero;
			quatVar[i] = Quaternion.identity;
		}
	}

	/// <summary>
	/// One bit per value, in the order they are written: the three actors, the three ints, the three
	/// floats, then the vectors and the rotations.
	/// </summary>
	public void CalcFlag()
	{
		valueFlag = 0;
		int bit = 0;
		valueFlag |= (actorVar1 != null ? 1 : 0) << bit++;
		valueFlag |= (actorVar2 != null ? 1 : 0) << bit++;
		valueFlag |= (actorVar3 != null ? 1 : 0) << bit++;
		valueFlag |= (intVar1 != 0 ? 1 : 0) << bit++;
		valueFlag |= (intVar2 != 0 ? 1 : 0) << bit++;
		valueFlag |= (intVar3 != 0 ? 1 : 0) << bit++;
		valueFlag |= (floatVar1 != 0.0f ? 1 : 0) << bit++;
		valueFlag |= (floatVar2 != 0.0f ? 1 : 0) << bit++;
		valueFlag |= (floatVar3 != 0.0f ? 1 : 0) << bit++;
		for (int i = 0; i < VectorCount; ++i)
			valueFlag |= (vectorVar[i] != Vector3.zero ? 1 : 0) << bit++;
		for (int i = 0; i < VectorCount; ++i)
			valueFlag |= (quatVar[i] != Quaternion.identity ? 1 : 0) << bit++;
	}
}
