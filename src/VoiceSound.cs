/*
 * Unity sound presenter that plays voice clips by tag. Awake builds an entry for each dialog
 * definition that names a voice prefab, keyed by the definition's factory index, and DataSet adds
 * entries with a ready prefab; both then call Fetch for the voice category. Generate instantiates
 * one audio object per entry under the sound manager's voice node and records it by tag in
 * _streams, which Play and Stop look up. Until _streams exists, Play and Stop do nothing, while
 * LoadPlay waits for it in a coroutine.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoiceSound : SoundPresenter
{
    /// <summary>
    /// Null until Generate runs with at least one entry; LoadWait treats a non-null value as
    /// loaded.
    /// </summary>
    private Dictionary<string, GameObject> _streams;
    [SerializeField]
    private List<Entity> _entites = new List<Entity>();

    private void OnEnable()
    {
        // Auto-play on enable applies only when the list holds exactly one entry, and that entry
        // is set to OnEnable.
        if ((this._entites.Count == 1) && (this._entites[0] != null) && (this._entites[0].trigger == Trigger.OnEnable))
        {
            this.Play(this._entites[0].Tag);
        }
    }

    /// <summary>
    /// Stops every entry's clip and cancels any pending LoadWait.
    /// </summary>
    private void OnDisable()
    {
        this._Stop();
    }

    private void OnClick()
    {
        // Same single-entry rule as OnEnable, applied to the OnClick trigger.
        if ((this._entites.Count == 1) && (this._entites[0] != null) && (this._entites[0].trigger == Trigger.OnClick))
        {
            this.Play(this._entites[0].Tag);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        List<dfDialogList> dialogLists = new List<dfDialogList>();
        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfDialogList>(ref dialogLists);
        for (int i = 0; i < dialogLists.Count; i++)
        {
            dfDialogList dialogList = dialogLists[i];
            if (dialogList != null)
            {
                Entity entity = new Entity();
                // The tag is the definition's factory index as text, so callers play a dialog's
                // voice by passing that index.
                entity.Tag = dialogList.iFactoryIndex.ToString();
                entity.trigger = Trigger.Custom;
                // Only the first dialog info's prefab name is used; definitions with an empty name
                // get no entry.
                if (dialogList.dialogInfo[0] != null)
                {
                    string prefabName = dialogList.dialogInfo[0].voiceSoundPrefabName;
                    if (prefabName.Length > 0)
                    {
                        entity.voiceSoundPrefabName = prefabName;
                        if (!this._entites.Contains(entity))
                        {
                            this._entites.Add(entity);
                        }
                    }
                }
            }
        }
        this.Fetch(eSoundCategory.SND_Voice);
    }

    protected void Start()
    {
    }

    public void DataSet(string tag, GameObject voiceObject, Trigger trigger)
    {
        Entity entity = new Entity();
        entity.Tag = tag;
        entity.trigger = trigger;
        // A component's own gameObject is never null, so Prefab is always assigned. Generate uses
        // Prefab when it is set and otherwise loads by voiceSoundPrefabName.
        if (base.gameObject != null)
        {
            entity.Prefab = voiceObject;
        }
        if (!this._entites.Contains(entity))
        {
            this._entites.Add(entity);
        }
        this.Fetch(eSoundCategory.SND_Voice);
    }

    /// <summary>
    /// Builds a fresh dictionary on each call. An entry's assigned Prefab wins over loading by
    /// name, and entries whose prefab can't be found are skipped. Any exception, including Add on a
    /// tag already present, ends the loop and leaves the streams created before it in place.
    /// </summary>
    public override void Generate()
    {
        if (this._entites.Count <= 0)
        {
            return;
        }
        this._streams = new Dictionary<string, GameObject>(this._entites.Count);
        for (int i = 0; i < this._entites.Count; i++)
        {
            Entity entity = this._entites[i];
            try
            {
                UnityEngine.Object prefab = (entity.Prefab != null) ? entity.Prefab : this.mResourceManager.Get(eSoundCategory.SND_Voice.ToString(), entity.voiceSoundPrefabName, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
                if (prefab != null)
                {
                    Transform parent = this.mSoundManager.transform.Find(eSoundCategory.SND_Voice.ToString());
                    GameObject voice = UnityEngine.Object.Instantiate(prefab) as GameObject;
                    voice.transform.SetParent(parent);
                    // Each instance plays at its entry's Volume, which is 1 by default.
                    voice.GetComponent<AudioSource>().volume = entity.Volume;
                    this._streams.Add(entity.Tag, voice);
                }
            }
            catch
            {
                break;
            }
        }
    }

    /// <summary>
    /// Polls once per frame until _streams exists, then plays the tag; _Stop cancels it by name.
    /// </summary>
    public virtual IEnumerator LoadWait(string tag)
    {
        while (this._streams == null)
        {
            yield return null;
        }
        this.Play(tag);
    }

    public void LoadPlay(string tag)
    {
        if (this._streams == null)
        {
            // Started by name so that the StopCoroutine("LoadWait") call in _Stop can cancel it;
            // the string form of StopCoroutine only stops coroutines started that way.
            base.StartCoroutine("LoadWait", tag);
        }
        else
        {
            this.Play(tag);
        }
    }

    public void Play(string tag)
    {
        // Nothing plays while the sound manager reports effect or cut-scene mute; a missing sound
        // manager does not block playback.
        if ((this.mSoundManager != null) && (this.mSoundManager._EffectMute || this.mSoundManager._CutSceneMute))
        {
            return;
        }
        if (this._streams == null)
        {
            return;
        }
        // Unknown tags and destroyed instances are ignored without error.
        if (!this._streams.ContainsKey(tag) || (this._streams[tag] == null))
        {
            return;
        }
        AudioSource source = this._streams[tag].GetComponent<AudioSource>();
        if (source != null)
        {
            source.Play();
        }
    }

    public void _Stop()
    {
        for (int i = 0; i < this._entites.Count; i++)
        {
            if (this._entites[i] != null)
            {
                this.Stop(this._entites[i].Tag);
            }
        }
        base.StopCoroutine("LoadWait");
    }

    /// <summary>
    /// Uses the same lookup rules as Play, but without the mute check.
    /// </summary>
    public void Stop(string tag)
    {
        if (this._streams == null)
        {
            return;
        }
        if (!this._streams.ContainsKey(tag) || (this._streams[tag] == null))
        {
            return;
        }
        AudioSource source = this._streams[tag].GetComponent<AudioSource>();
        if (source != null)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Serialized so entries can be set in the Unity inspector. Its trigger decides whether
    /// OnEnable or OnClick plays it, and Custom leaves playback to explicit calls.
    /// </summary>
    [Serializable]
    public class Entity
    {
        public GameObject Prefab;
        public string Tag = string.Empty;
        public string voiceSoundPrefabName = string.Empty;
        public Trigger trigger = Trigger.Custom;
        public float Volume = 1f;
    }

    public enum Trigger
    {
        OnClick = 0,
        Custom = 1,
        OnEnable = 2,
        OnDisable = 3
    }
}
