using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using UnityEngine;

/// <summary>
/// The object sounds of a match, one instance per tag under the manager's SND_Object object. A
/// play asked for before its sound can be loaded is lost; its caller subscribes to Lostplay and
/// is called again once Load has made the sounds available.
/// </summary>
public class ObjectSoundMgr
{
    public delegate void LostSoundPlay();

    public static event LostSoundPlay Lostplay;

    private readonly SoundManager _owner;
    private readonly Transform _parent;
    private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
    private readonly Dictionary<string, float> _sourceVolume = new Dictionary<string, float>();

    public ObjectSoundMgr(SoundManager owner, Transform parent)
    {
        _owner = owner;
        _parent = parent;
    }

    public void Load()
    {
        _owner.StartCoroutine(_Load());
    }

    private IEnumerator _Load()
    {
        ResourceManager rm = Core.Presenter.Get<ResourceManager>();
        if (rm != null && rm.UseAssetBundle)
            yield return _owner.StartCoroutine(rm.LoadAssetBundle(eSoundCategory.SND_Object.ToString()));

        LostSoundPlay lost = Lostplay;
        Lostplay = null;
        if (lost != null)
            lost();
    }

    /// <summary>
    /// Plays the tag's sound at the position and gives its volume (scaled by the event volume
    /// setting), or returns null when the sound is not available.
    /// </summary>
    public AudioSource Play(string tag, Vector3 position, out float volume)
    {
        volume = 0f;
        AudioSource source = _GetSource(tag);
        if (source == null)
            return null;

        volume = _sourceVolume[tag];
        if (_owner._EnableVolumeSetting)
            volume *= _owner._EventSoundVolume / 100f;

        source.transform.position = position;
        source.volume = volume;
        if (!_owner._EffectMute && !_owner._CutSceneMute)
            source.Play();
        return source;
    }

    public void Clear()
    {
        _sources.Clear();
        _sourceVolume.Clear();
    }

    private AudioSource _GetSource(string tag)
    {
        AudioSource source;
        if (_sources.TryGetValue(tag, out source) && source != null)
            return source;

        ResourceManager rm = Core.Presenter.Get<ResourceManager>();
        Object prefab = rm == null ? null : rm.Get(eSoundCategory.SND_Object.ToString(), tag, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
        if (prefab == null)
            return null;

        GameObject obj = Object.Instantiate(prefab) as GameObject;
        obj.transform.SetParent(_parent);
        source = obj.GetComponent<AudioSource>();
        if (source == null)
            return null;

        _sources[tag] = source;
        _sourceVolume[tag] = source.volume;
        return source;
    }
}
