/*
 * Collects SkillSoundList entries without nulls or duplicates. DataSet then makes one child
 * AudioSource per entry, but entries of an enabled group that share a non-empty tag reuse one
 * source. That source takes loop, rolloff, distance and volume from the first entry's group info.
 * Play moves the entry's source to the given transform and plays its clip, using the female clip
 * when the sex is Female and that clip exists. Entries added after DataSet have no source, and
 * stay silent, until DataSet runs again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character's skill sounds. Skills hand in their sound lists at init; DataSet makes one audio
/// source per sound, shared by the sounds of one enabled group, and the skills play them by skill
/// and event.
/// </summary>
public class SkillSound : MonoBehaviour
{
	private readonly List<SkillSoundList> _sounds = new List<SkillSoundList>();
	/// <summary>
	/// Entries in one group map to the same AudioSource.
	/// </summary>
	private readonly Dictionary<SkillSoundList, AudioSource> _sources = new Dictionary<SkillSoundList, AudioSource>();

	public void AddSkillSoundList(SkillSoundList[] sounds)
	{
		foreach (SkillSoundList sound in sounds)
		{
			if (sound != null && !_sounds.Contains(sound))
				_sounds.Add(sound);
		}
	}

	public void DataSet()
	{
		// groups is local, so sources are shared only among entries mapped in the same call. An
		// entry mapped in an earlier call keeps its own source.
		Dictionary<string, AudioSource> groups = new Dictionary<string, AudioSource>();
		foreach (SkillSoundList sound in _sounds)
		{
			// Entries already mapped are skipped, so repeated calls add only the new ones.
			if (_sources.ContainsKey(sound))
				continue;

			bool grouped = sound.groupInfo != null && sound.groupInfo.bEnable && !string.IsNullOrEmpty(sound.groupInfo.GroupTag);
			AudioSource source;
			if (!grouped || !groups.TryGetValue(sound.groupInfo.GroupTag, out source))
			{
				GameObject holder = new GameObject("SkillSound_" + sound.skillFactoryIndex + "_" + sound.EventTag);
				holder.transform.parent = transform;
				holder.transform.localPosition = Vector3.zero;
				source = holder.AddComponent<AudioSource>();
				if (sound.groupInfo != null)
				{
					source.loop = sound.groupInfo.Loop;
					source.rolloffMode = sound.groupInfo.RolloffMode;
					source.minDistance = sound.groupInfo.MinDistance;
					source.maxDistance = sound.groupInfo.MaxDistance;
					source.volume = sound.groupInfo.volume;
				}
				if (grouped)
					groups.Add(sound.groupInfo.GroupTag, source);
			}
			_sources.Add(sound, source);
		}
	}

	public void AutoStartPlaySkillSound(int skillFactoryIndex, Transform at)
	{
		foreach (SkillSoundList sound in _sounds)
		{
			// Entries with an empty EventTag are the ones started automatically. They play as
			// Male, so the base clip is always used.
			if (sound.skillFactoryIndex == skillFactoryIndex && string.IsNullOrEmpty(sound.EventTag))
				Play(sound, at, eSexKind.Male);
		}
	}

	public void PlaySkillSound(string eventName, int skillFactoryIndex, Transform at, eSexKind sex)
	{
		foreach (SkillSoundList sound in _sounds)
		{
			if (sound.skillFactoryIndex == skillFactoryIndex && sound.EventTag == eventName)
				Play(sound, at, sex);
		}
	}

	private void Play(SkillSoundList sound, Transform at, eSexKind sex)
	{
		AudioSource source;
		if (!_sources.TryGetValue(sound, out source))
			return;

		AudioClip clip = sex == eSexKind.Female && sound.femaleClip != null ? sound.femaleClip : sound.clip;
		if (clip == null)
			return;

		// at must not be null.
		source.transform.position = at.position;
		source.clip = clip;
		// Grouped entries share a source, so playing one cuts off any group member still playing
		// on it.
		source.Play();
	}
}
