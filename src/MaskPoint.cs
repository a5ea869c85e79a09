/*
 * MaskPoint holds a mask's size and flip setting, and MaskPointGroup returns the first child
 * MaskPoint whose object name matches, or null.
 */
using UnityEngine;

public class MaskPoint : MonoBehaviour
{
	public bool flipHorizon = false;
	
	public int width = 350;
	public int height = 150;
}
public class MaskPointGroup: MonoBehaviour
{
	public MaskPoint GetMaskObject(string name)
	{
		MaskPoint[] objs = GetComponentsInChildren<MaskPoint>();
		for(int i=0; i<objs.Length; i++)
		{
			if (objs[i].gameObject.name.Equals(name))
				return objs[i];
		}
		return null;
	}
}
