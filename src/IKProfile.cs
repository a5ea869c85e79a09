using System;
using UnityEngine;

/// <summary>
/// A hand goal of a weapon: which IK goal it drives and the transform it reaches for, with a second
/// pair used while the character is flipped.
/// </summary>
[Serializable]
public class IKProfile
{
	public AvatarIKGoal eIKGoal;
	public Transform trIKTarget;
	public AvatarIKGoal eIKGoalFlip;
	public Transform trIKTargetFlip;
}
