using System;
using UnityEngine;
using Assets.Scripts.Cores.Sounds;

/// <summary>
/// One sound of a skill: the animation sound event that plays it (empty plays it as the skill
/// starts), the clip, an optional female voice, and the audio settings of its group.
/// </summary>
[Serializable]
public class SkillSoundList
{
	[NonSerialized]
	public int skillFactoryIndex = -1;
	public string EventTag = string.Empty;
	public AudioClip clip;
	public AudioClip femaleClip;
	public SkillSoundGroupInfo groupInfo = new SkillSoundGroupInfo();
}
