using UnityEngine;

/// <summary>
/// The state of one input command: pressed this frame, and the value that goes with it
/// (a direction code or skill index, an axis, or a level script's command name).
/// </summary>
public class InputValue
{
	public bool bOn;
	public int iValue;
	public Vector2 vAxis;
	public string strFsmCommand = string.Empty;
}
