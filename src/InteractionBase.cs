using UnityEngine;

/// <summary>
/// A level object a character can work on by holding the interaction button near it; Id names
/// it in the messages about it.
/// </summary>
public class InteractionBase : MonoBehaviour
{
	public int Id;
}
