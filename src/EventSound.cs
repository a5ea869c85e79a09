/*
 * Turns inspector tag entries into live AudioSource instances and hands one out at random per
 * request. Awake allocates three dictionaries and calls Fetch once per distinct category. Generate
 * loads each entry's prefabs, instantiates them under the sound manager child named after the
 * category, and files them per tag in a main list and, for a fixed set of tags, a separate 2D
 * list. It also records each clone's original volume by object name. The two getters pick a random
 * instance, rescale its volume from that record and the manager's event volume, and return it only
 * when the manager's mute flags allow.
 */
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Both getters return null instead of a source that is muted or, for GetAudioSource, throttled, so
/// callers must check the result before playing it.
/// </summary>
public class EventSound : SoundPresenter
{
    [Serializable]
    public class EventCase
    {
        public string Tag = string.Empty;

        public eSoundCategory Category = eSoundCategory.SND_None;

        /// <summary>
        /// For most 2D tags Generate derives a second name from each entry; see the tag branches
        /// there.
        /// </summary>
        public List<string> PrefabName = new List<string>();
    }

    /// <summary>
    /// Tag values must be unique. Generate adds each Tag to two dictionaries with Add, which throws
    /// on a repeat and ends the loop, so later entries are never loaded.
    /// </summary>
    [SerializeField]
    private List<EventCase> _events = new List<EventCase>();

    /// <summary>
    /// Per-tag 2D instances. Every tag in _streams also has a key here, possibly with an empty
    /// list, because Generate adds both keys together.
    /// </summary>
    private Dictionary<string, List<GameObject>> _streams2D;
    /// <summary>
    /// Per-tag main instances. A tag appears only if its entry had at least one prefab name, though
    /// the list can still be empty when no prefab loaded.
    /// </summary>
    private Dictionary<string, List<GameObject>> _streams;
    /// <summary>
    /// Original AudioSource volume keyed by instance name. Unity names clones after their prefab
    /// with "(Clone)" appended, so all clones of one prefab share a key and the first value
    /// recorded wins. The getters scale from this stored value, so repeated calls never compound
    /// the scaling.
    /// </summary>
    private Dictionary<string, float> _SourceVolume;

    /// <summary>
    /// Minimum seconds between two returns for the same tag in GetAudioSource, compared against
    /// Time.fixedTime. It applies only to tags the sound manager already lists in
    /// _EventOverlapTime.
    /// </summary>
    public float fOverlapTime = 0.1f;   // 소리 겹침 시간

    /// <summary>
    /// With no entries Awake returns before allocating the dictionaries, leaving them null.
    /// Generate's loop then runs zero times and both getters return at their Count check, so the
    /// null dictionaries are never dereferenced.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (_events.Count <= 0)
            return;

        // The dictionaries are created before any Fetch call below, so they exist by the time
        // anything Fetch starts runs.
        _streams = new Dictionary<string, List<GameObject>>(_events.Count);
        _streams2D = new Dictionary<string, List<GameObject>>(_events.Count);
        _SourceVolume = new Dictionary<string, float>(_events.Count);

        // Collects each category once so that Fetch runs once per category; for entries in
        // categories A, B, A the calls are Fetch(A) and then Fetch(B).
        List<eSoundCategory> listSoundCategory = new List<eSoundCategory>();

        for (int i = 0; i < _events.Count; ++i)
        {
            if (listSoundCategory.Contains(_events[i].Category).Equals(false))
                listSoundCategory.Add(_events[i].Category);
        }

        for (int i = 0; i < listSoundCategory.Count; ++i)
        {
            Fetch(listSoundCategory[i]);
        }
    }

    /// <summary>
    /// Builds both per-tag instance lists for every entry. For each prefab name it loads and
    /// instantiates the main prefab. If the tag is one of the listed ones, it then loads a 2D
    /// prefab whose name depends on the tag. A load that returns null skips only that instance.
    /// Tags are matched case-sensitively with ==, and any other tag gets an empty 2D list.
    /// </summary>
    public override void Generate()
    {
        for (int i = 0; i < _events.Count; ++i)
        {
            // An entry with no prefab names is logged and skipped before the Add calls, so its tag
            // has no key in either dictionary and both getters return null for it.
            if (_events[i].PrefabName.Count == 0)
            {
                // The pieces are concatenated with no separators between the category, "tag" and
                // the tag text.
                Debug.Log("Event Sound Prepabs Empty" + _events[i].Category.ToString() + "tag" + _events[i].Tag.ToString());
                continue;
            }

            // Count is only a capacity hint; prefabs that fail to load leave these lists shorter.
            List<GameObject> source = new List<GameObject>(_events[i].PrefabName.Count);
            List<GameObject> source2D = new List<GameObject>(_events[i].PrefabName.Count);

            for (int j = 0; j < _events[i].PrefabName.Count; ++j)
            {
                // Looks the prefab up by the category's enum name and the prefab name. A null
                // result skips only the main instance; the 2D lookup below still runs for the same
                // name.
                Object orig = mResourceManager.Get(_events[i].Category.ToString(), _events[i].PrefabName[j], ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                if (null != orig)
                {
                    // Parents the clone under the sound manager's child named after the category.
                    // If no such child exists, Find returns null and SetParent(null) leaves the
                    // clone at the scene root.
                    Transform tm = mSoundManager.transform.Find(_events[i].Category.ToString());
                    GameObject obj = Instantiate(orig) as GameObject;
                    obj.transform.SetParent(tm);

                    // Requires each loaded prefab to carry an AudioSource, because GetComponent's
                    // result is dereferenced directly. A source with no clip records no volume, so
                    // when volume setting is enabled the getters later set its volume to 0.
                    if (null != (obj.GetComponent<AudioSource>()).clip)
                    {
                        //타입으로 원본 볼륨을 체크한다.
                        if (_SourceVolume.ContainsKey(obj.name).Equals(false))
                        {
                            // Keeps only the first volume seen for a name; a later clone with the
                            // same name, even one with a different original volume, does not
                            // overwrite it.
                            _SourceVolume.Add(obj.name, (obj.GetComponent<AudioSource>()).volume);
                        }
                    }

                    // Added whether or not it has a clip, so a clip-less instance can still be
                    // picked by GetAudioSource.
                    source.Add(obj);
                }

                ///2d로 사운드를 추가를 개별로 하는 방법을 추구어
                if (_events[i].Tag == "FootStep")
                {
                    // This branch and the Dead, JumpCover, Cover, Damage, Damage1, ChangeWeapon,
                    // reload, JumpCoverVoice and CoverVoice branches load a separate prefab named
                    // by appending "_2DS"; for example "Step01" becomes "Step01_2DS". If that
                    // prefab is missing, the tag just gets fewer 2D instances.
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }


                        // Parenting after the volume check does not change the recorded value,
                        // which is read from the AudioSource and not from the hierarchy.
                        objs.transform.SetParent(tms);


                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "Dead")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }


                // JumpCover and JumpCoverVoice are separate tags, and each needs an exact match;
                // both append "_2DS".
                if (_events[i].Tag == "JumpCover")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                // Cover matches only the exact string, so a CoverVoice entry does not enter this
                // branch and is handled further down.
                if (_events[i].Tag == "Cover")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }


                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                // Damage and Damage1 are distinct tags; each branch fires only for its own exact
                // string.
                if (_events[i].Tag == "Damage")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }


                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "Damage1")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                // Same "_2DS" suffix rule as FootStep, applied to each of the entry's prefab
                // names.
                if (_events[i].Tag == "ChangeWeapon")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                // Unlike the "_2DS" branches above, fire replaces everything from the last
                // underscore. "Gun_A_01" gives n = 5, Remove(5) yields "Gun_A", and the lookup
                // name is "Gun_A_2DS". A fire prefab name must contain an underscore, because
                // LastIndexOf returns -1 otherwise and Remove(-1) throws.
                if (_events[i].Tag == "fire")
                {
                    int n = _events[i].PrefabName[j].LastIndexOf('_');
                    string prefabnames = _events[i].PrefabName[j].Remove(n) + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                // reload is lowercase and compared case-sensitively, so "Reload" would fall
                // through every branch and get an empty 2D list.
                if (_events[i].Tag == "reload")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "firestart")
                {
                    // The unchanged name means the 2D list holds a second clone of the same prefab
                    // as the main list. Both clones carry the same name and so share one
                    // _SourceVolume record.
                    string prefabnames = (_events[i].PrefabName[j]);

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;


                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "fireend")
                {
                    // As with firestart, the 2D instance is a second clone of the main prefab.
                    string prefabnames = (_events[i].PrefabName[j]);

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "fireloop")
                {
                    // Same unchanged-name rule as firestart and fireend.
                    string prefabnames = (_events[i].PrefabName[j]);

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                // HeadShot, HeadShotBlood and HeadShotVoice are three distinct tags, and each
                // exact match loads the unchanged prefab name a second time.
                if (_events[i].Tag == "HeadShot")
                {
                    string prefabnames = (_events[i].PrefabName[j]);

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "HeadShotBlood")
                {
                    string prefabnames = (_events[i].PrefabName[j]);

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                // Unlike HeadShotVoice, this voice tag appends "_2DS" and so loads a different
                // prefab.
                if (_events[i].Tag == "JumpCoverVoice")
                {
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "HeadShotVoice")
                {
                    string prefabnames = (_events[i].PrefabName[j]);

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "scopezoom")
                {
                    // scopezoom also reuses the unchanged prefab name for its 2D clone.
                    string prefabnames = (_events[i].PrefabName[j]);

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }

                if (_events[i].Tag == "CoverVoice")
                {
                    // CoverVoice appends "_2DS", like Cover.
                    string prefabnames = _events[i].PrefabName[j] + "_2DS";

                    Object origss = mResourceManager.Get(_events[i].Category.ToString(), prefabnames, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

                    if (null != origss)
                    {
                        Transform tms = mSoundManager.transform.Find(_events[i].Category.ToString());

                        GameObject objs = Instantiate(origss) as GameObject;

                        if (null != (objs.GetComponent<AudioSource>()).clip)
                        {
                            //타입으로 원본 볼륨을 체크한다.
                            if (_SourceVolume.ContainsKey(objs.name).Equals(false))
                            {
                                _SourceVolume.Add(objs.name, (objs.GetComponent<AudioSource>()).volume);
                            }
                        }

                        objs.transform.SetParent(tms);
                        source2D.Add(objs);
                    }
                }
            }

            // Both keys are added together, after every prefab name of the entry has been
            // processed. A repeated Tag makes this first Add throw, so neither dictionary gets a
            // second entry and Generate stops.
            _streams.Add(_events[i].Tag, source);
            _streams2D.Add(_events[i].Tag, source2D);
        }
    }

    /// <summary>
    /// Linear scan that returns the first entry whose Tag equals tag exactly, or null when nothing
    /// matches or the list is empty. It reads only _events, so it does not depend on Generate
    /// having run.
    /// </summary>
    public EventCase GetEventCase(string tag)
    {
        if (_events.Count == 0)
            return null;

        for (int i = 0; i < _events.Count; ++i)
        {
            if (_events[i].Tag == tag)
            {
                return _events[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a random main-list source for tag after resetting its volume and applying the
    /// per-tag overlap gate. It returns null for an unknown tag, an empty list, a missing
    /// AudioSource, a throttled call, or an active effect or cut-scene mute.
    /// </summary>
    public AudioSource GetAudioSource(string tag)
    {
        if (_events.Count == 0)
            return null;
        else
        {
            if (_streams.ContainsKey(tag))
            {
                List<GameObject> listSource = null;

                // Both the key and a non-empty list are required before an index is drawn from the
                // list.
                if ((_streams.TryGetValue(tag, out listSource)) && (listSource.Count > 0))
                {
                    // Reseeds UnityEngine.Random from the clock ticks, truncated to their low 32
                    // bits. This resets the generator that every other Random caller also uses.
                    UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

                    // The int overload excludes the upper bound, so with 3 instances the index is
                    // 0, 1 or 2.
                    int iRandom = UnityEngine.Random.Range(0, listSource.Count);
                    GameObject SoundObject = listSource[iRandom];

                    if (SoundObject.GetComponent<AudioSource>() != null)
                    {
                        //EnableVolumeSetting에 따라서 볼륨을 설정한다. EnableVolumeSetting/Volume manager와 세팅을 맞춰주세요.
                        //이펙트 사운드
                        if (mSoundManager._EnableVolumeSetting)
                        {
                            // Volume is rebuilt from the recorded original on each call. An
                            // original of 0.8 with _EventSoundVolume 50 gives 0.8 × 0.5 = 0.4.
                            // With no clip or no record for the name, fvolume stays 0 and the
                            // source is silenced. This write happens before the overlap and mute
                            // checks, so it applies even when null is returned.
                            float fvolume = 0f;

                            if (SoundObject.GetComponent<AudioSource>().clip != null)
                            {
                                _SourceVolume.TryGetValue(SoundObject.name, out fvolume);
                            }

                            (SoundObject.GetComponent<AudioSource>()).volume = fvolume * (mSoundManager._EventSoundVolume / 100f);
                        }


                        // 겹침 방지 중복가능한 사운드를 넣는 곳
                        if (mSoundManager._EventOverlapTime.ContainsKey(tag)) //해당 Key가 존재할때만.
                        {
                            // The gate runs only for tags the sound manager already keys in
                            // _EventOverlapTime; other tags are never throttled here.
                            float lastTime = 0;
                            mSoundManager._EventOverlapTime.TryGetValue(tag, out lastTime);
                            // Example with fOverlapTime 0.1: a last time of 10.00 and a current
                            // time of 10.05 give 0.05, so null is returned; a current time of
                            // 10.20 gives 0.20, so 10.20 is stored and the call continues.
                            float playTimeRemain = Time.fixedTime - lastTime;
                            // 마지막 재생시간에서 현재 경과시간 차이가 지정 시간 이상(0.1f)이면 재생. Time.time과 Time.fixedTime는 차이가 발생된다. 
                            if (playTimeRemain > fOverlapTime)
                            {
                                // The new time is stored before the mute check, so a muted call
                                // still restarts the window. An elapsed time exactly equal to
                                // fOverlapTime matches neither branch, and the call continues
                                // without updating the stored time.
                                mSoundManager._EventOverlapTime[tag] = Time.fixedTime;
                            }
                            else if (playTimeRemain < fOverlapTime)
                            {
                                return null;
                            }
                        }

                        // 스피커에서 사운드를 끌경우
                        if ((mSoundManager._EffectMute).Equals(false) && (mSoundManager._CutSceneMute).Equals(false))
                        {
                            // Reached only when both the effect mute and the cut-scene mute are
                            // off; otherwise the method falls through to null.
                            return SoundObject.GetComponent<AudioSource>();
                        }


                    }
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Differs from GetAudioSource in three ways: it picks from the 2D list, it never reseeds or
    /// throttles, and it also honours _2DSoundMute. The tag must exist in _streams and have a
    /// non-empty 2D list; the main list is not otherwise used.
    /// </summary>
    public AudioSource GetAudioSource2D(string tag)
    {
        if (_events.Count == 0)
            return null;
        else
        {
            if (_streams.ContainsKey(tag))
            {
                List<GameObject> listSource = null;
                List<GameObject> listSource2D = null;

                if (_streams.TryGetValue(tag, out listSource) && (_streams2D.TryGetValue(tag, out listSource2D)) && (listSource2D.Count > 0))
                {
                    int iRandom = UnityEngine.Random.Range(0, listSource2D.Count);
                    GameObject SoundObject = listSource2D[iRandom];
                    // Both variables hold the same list element, so the volume lookup by
                    // SoundObject2's name reads the record for the instance that was picked.
                    GameObject SoundObject2 = listSource2D[iRandom];

                    if (SoundObject.GetComponent<AudioSource>() != null)
                    {
                        //EnableVolumeSetting에 따라서 볼륨을 설정한다. EnableVolumeSetting/Volume manager와 세팅을 맞춰주세요.
                        //이펙트 사운드
                        if (mSoundManager._EnableVolumeSetting)
                        {
                            // Same scaling as the main getter, keyed by the 2D clone's name. A 2D
                            // clone of an unchanged prefab name shares the main clone's record.
                            float fvolume = 0f;

                            if (SoundObject.GetComponent<AudioSource>().clip != null)
                            {
                                _SourceVolume.TryGetValue(SoundObject2.name, out fvolume);
                            }

                            (SoundObject.GetComponent<AudioSource>()).volume = fvolume * (mSoundManager._EventSoundVolume / 100f);
                        }


                        // 스피커에서 사운드를 끌경우
                        if (((mSoundManager._EffectMute).Equals(false)) && ((mSoundManager._CutSceneMute).Equals(false)) && ((mSoundManager._2DSoundMute).Equals(false)))
                        {
                            // Returned only when the effect, cut-scene and 2D mutes are all off;
                            // otherwise null is returned, although the volume above has already
                            // been written.
                            return SoundObject.GetComponent<AudioSource>();
                        }

                    }
                }
            }
        }

        return null;
    }
}
