/*
 * Builds and drives a scene's ambient audio from a prefab chosen by the current act name. Generate
 * picks the prefab, instantiates its looping main source and copies each intermittent group with
 * fresh instances. It then starts one coroutine per group, which waits a random interval, plays,
 * and restarts itself. _SourceVolume records each instance's authored volume by name, so every
 * later volume change scales from that base rather than from the last value set. Update rescales
 * the main loop every frame using the ambience setting, the mute flag and a fade factor that
 * SetFadeInAmbienceVolume controls.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.Scenes;
using Assets.Scripts.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmbienceSound : SoundPresenter
{
    /// <summary>
    /// 메인 Ambience로 연속적으로 재생되는 소리
    /// </summary>
    [SerializeField]
    GameObject _main;

    /// <summary>
    /// 짜투리 Ambience, 다양한 형식으로 재생 가능. 지속적인 재생도 가능
    /// </summary>
    [SerializeField]
    List<Intermittent> _intermittents = new List<Intermittent>();

    /// <summary>
    /// Authored volume of each instantiated sound, keyed by GameObject name; only the first
    /// instance with a given name is recorded, so sounds sharing a name share one base volume.
    /// </summary>
    Dictionary<string, float> _SourceVolume;
    /// <summary>
    /// Fade state: a fade runs from fStartPer to fTargetPer over fTagetTime seconds, and
    /// fProgressTime counts the elapsed time. fFadePer is the factor applied to the main loop and
    /// starts at 1, so nothing is attenuated until a fade is requested. A fTagetTime of zero means
    /// no fade is running.
    /// </summary>
    float fStartPer;
    float fTargetPer = 1f;
    float fFadePer = 1f;
    float fTagetTime;
    float fProgressTime;

    /// <summary>
    /// 동적으로 생성된다.
    /// </summary>
    GameCamera _camera;

    protected override void Awake()
    {
        base.Awake();

        // The dictionary must exist before any generation step adds to it; the capacity is only a
        // hint.
        _SourceVolume = new Dictionary<string, float>(_intermittents.Count);
        Fetch(eSoundCategory.SND_Ambience);
    }

    public override void Generate()
    {
        // GameScene용 AmbienceSound 갯수 파악해서 돌려야함.
        // SND_AMB_/스테이지/넘버 의 셋으로 구성.
        string _stagename;
        // The act name is split on spaces and the first word names the stage. For example,
        // "Chapter5 Act6" gives "SND_AMB_Chapter5" and keeps "Act6" for the fallbacks below.
        string[] sGameScenes = (Core.ScenePresenter as Assets.Scripts.Scenes.InGameScene).IngameManager.InGameInfo.GetLevelInfo().ActName.Split(' ');
        _stagename = "SND_AMB_" + sGameScenes[0];

        Object resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), _stagename, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
        GameRegistry registry = Core.Singleton.Get<GameRegistry>();
        string _mapname = registry.BattleRoom.DFBattleInfo.strSceneName;

        // Fallbacks apply only when no prefab matches the stage name, and later checks overwrite
        // earlier ones.
        if (resource == null)
        {
            #region Ambience가 존재하지않으면 기본 Ambience Sound 생성
            if (sGameScenes.Length > 1 && sGameScenes[1] == "Tutorial")
            {
                resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_Chapter2", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
            }

            // For PvP 3v3, individual play picks by free-for-all map name and leaves other maps to
            // the default below. Team play uses the warehouse set on its map and the default
            // anywhere else.
            if (sGameScenes.Length > 1 && sGameScenes[0] == "PvP" && sGameScenes[1] == "3v3")
            {
                if (Util.IsIndividualPlay())
                {
                    if (_mapname == "ffa_shanghai")
                    {
                        resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_PVP_Shanghai", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
                    }
                    else if (_mapname == "ffa_Desert")
                    {
                        resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_PVP_Desertcamp", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
                    }
                }
                else
                {
                    if (_mapname == "3vs3_warehouse")
                    {
                        resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_PVP_Warehouse", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
                    }
                    else
                    {
                        resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_Default", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
                    }
                }
            }

            if (sGameScenes.Length == 1 && sGameScenes[0] == "SpecialMode_Air_Strike")
            {
                resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_Chapter3", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
            }

            if (resource == null) 
                resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_Default", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

            // This check comes after the default so that it replaces it. For "Chapter5 Act7" with
            // no SND_AMB_Chapter5 prefab, the default is loaded first and then swapped for the
            // night set; any other Chapter5 act gets the day set.
            if (sGameScenes.Length > 1 && sGameScenes[0] == "Chapter5")
            {
                if (sGameScenes[1] == "Act6" || sGameScenes[1] == "Act7")
                    resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_Chapter5_Night", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
                else
                    resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), "SND_AMB_Chapter5_Day", ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
            }
            #endregion
        }

        // The chosen prefab must carry an AmbienceSound. Its serialized fields describe what to
        // build, and the instances made from them belong to this object.
        AmbienceSound component = (resource as GameObject).GetComponent<AmbienceSound>();

        Transform parent = mSoundManager.transform.Find(eSoundCategory.SND_Ambience.ToString());
        if (null != component._main)
        {
            _GenerateMain(component, parent);
        }

        // After the copy, this object's own list holds the fresh instances, so each coroutine runs
        // on a copy and never on the prefab's groups.
        if (0 < component._intermittents.Count)
        {
            _GenerateIntermittent(component, parent);
            for (int i = 0; i < _intermittents.Count; i++)
            {
                StartCoroutine(_StartIntermittent(_intermittents[i]));
            }
        }

        // A failure to reach the in-game camera is ignored. With _camera left null, intermittent
        // sounds play wherever their objects already are.
        try
        {
            GameCamera fetchCamera = (Core.ScenePresenter as Assets.Scripts.Scenes.InGameScene).IngameManager.InGameInfo.currentGameCamera;
            if (null != fetchCamera)
            {
                _camera = fetchCamera;
            }
        }
        catch { }

    }

    /// <summary>
    /// Loads the main loop again by the prefab's name, instantiates it, and starts it looping. The
    /// authored volume is stored first, keyed by the instance name. Because AudioSource.name is the
    /// GameObject's name, the lookups in this class find that key.
    /// </summary>
    void _GenerateMain(AmbienceSound component, Transform parent)
    {
        Object resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), component._main.name, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
        if (null != resource)
        {
            GameObject result = Instantiate(resource) as GameObject;
            result.transform.SetParent(parent);

            _main = result;

            try
            {
                AudioSource audioSource = _main.GetComponent<AudioSource>();

                if (_SourceVolume.ContainsKey(result.name).Equals(false))
                {
                    _SourceVolume.Add(result.name, result.GetComponent<AudioSource>().volume);
                }
            
                audioSource.loop = true;
                audioSource.rolloffMode = AudioRolloffMode.Linear;

                float zResourcevolume = 0;
                if (audioSource.clip != null)
                {
                    _SourceVolume.TryGetValue(audioSource.name, out zResourcevolume);
                }

                if (mSoundManager._EnableVolumeSetting)
                    audioSource.volume = zResourcevolume * (mSoundManager._AmbienceSoundVolume / 100);
                else
                    audioSource.volume = zResourcevolume;

                // Playback starts silent. The audible level is set by Update on later frames,
                // together with the fade factor.
                audioSource.volume = 0;

                audioSource.Play();
            }
            catch { }
        }
    }

    /// <summary>
    /// Replaces this object's group list with copies of the prefab's groups, whose Sounds hold new
    /// scene instances; the loaded prefab's lists are left untouched. Sounds whose resource cannot
    /// be loaded are skipped, so a copy can hold fewer sounds than its source, or none.
    /// </summary>
    void _GenerateIntermittent(AmbienceSound component, Transform parent)
    {
        _intermittents = new List<Intermittent>(component._intermittents.Count);

        for (int i = 0; i < component._intermittents.Count; i++)
        {
            // 야매 카피
            Intermittent copy = new Intermittent()
            {
                PlayType = component._intermittents[i].PlayType,
                MinInterval = component._intermittents[i].MinInterval,
                MaxInterval = component._intermittents[i].MaxInterval,
                ContinuousCount = component._intermittents[i].ContinuousCount,
                ContinuousTerm = component._intermittents[i].ContinuousTerm,
                Sounds = new List<GameObject>(component._intermittents[i].Sounds.Count),
            }
            ;

            for (int j = 0; j < component._intermittents[i].Sounds.Count; j++)
            {
                Object resource = mResourceManager.Get(eSoundCategory.SND_Ambience.ToString(), component._intermittents[i].Sounds[j].name, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
                if (null != resource)
                {
                    GameObject result = Instantiate(resource) as GameObject;
                    result.transform.SetParent(parent);

                    if (_SourceVolume.ContainsKey(result.name).Equals(false))
                    {
                        _SourceVolume.Add(result.name, result.GetComponent<AudioSource>().volume);
                    }

                    copy.Sounds.Add(result);
                }
            }

            _intermittents.Add(copy);
        }
    }

    /// <summary>
    /// Runs one cycle for a group: wait a random time between MinInterval and MaxInterval seconds,
    /// play according to PlayType, then start a fresh coroutine for the next cycle and end. Cycles
    /// repeat for as long as the component can run coroutines.
    /// </summary>
    IEnumerator _StartIntermittent(Intermittent intermittent)
    {
        if (intermittent == null) yield break;

        switch (intermittent.PlayType)
        {
            case eIntermittentType.OneSource:
                #region OneSource
                {
                    float targetTime = Random.Range(intermittent.MinInterval, intermittent.MaxInterval);
                    yield return new WaitForSeconds(targetTime);
                }
                try
                {
                    // Random.Range with integers excludes the upper bound, so the index runs from
                    // 0 to Count - 1. An empty list throws here; the catch absorbs it, and the
                    // next cycle is still scheduled.
                    AudioSource audioSource = intermittent.Sounds[Random.Range(0, intermittent.Sounds.Count)].GetComponent<AudioSource>();
                    if (_camera != null)
                    {
                        // Each play moves the source to the camera's current position, so the
                        // source follows the camera between plays but not during one.
                        audioSource.transform.position = _camera.transform.position;
                    }

                    float zResourceVolume = 0;
                    if (audioSource.clip != null)
                    {
                        _SourceVolume.TryGetValue(audioSource.name, out zResourceVolume);
                    }
                    if (mSoundManager._EnableVolumeSetting)
                        audioSource.volume = zResourceVolume * (mSoundManager._AmbienceSoundVolume / 100);
                    else
                        audioSource.volume = zResourceVolume;

                    // The effect mute flag silences intermittent sounds, and the cycle continues
                    // either way.
                    if (!mSoundManager._EffectMute)
                        audioSource.Play();
                }
                catch { }

                StartCoroutine(_StartIntermittent(intermittent));
                break;
                #endregion
            case eIntermittentType.ContinuousSource:
                #region ContinuousSource
                {
                    float targetTime = Random.Range(intermittent.MinInterval, intermittent.MaxInterval);
                    yield return new WaitForSeconds(targetTime);
                }

                // Plays the first sound ContinuousCount times, ContinuousTerm seconds apart, so
                // the group needs at least one sound. A count of zero or less plays nothing before
                // the next cycle.
                for (int i = 0; i < intermittent.ContinuousCount; i++)
                {
                    yield return _PlayContinuous(intermittent.Sounds[0].GetComponent<AudioSource>(), intermittent.ContinuousTerm);
                }

                StartCoroutine(_StartIntermittent(intermittent));
                break;
                #endregion
            case eIntermittentType.AllSource:
                #region AllSource
                {
                    float targetTime = Random.Range(intermittent.MinInterval, intermittent.MaxInterval);
                    yield return new WaitForSeconds(targetTime);
                }
                // Whole seconds since startup choose the order. At 12.7 s the value 12 is even, so
                // the sounds play first to last; at 13.2 s they play last to first.
                if (((int)Time.realtimeSinceStartup % 2).Equals(0))
                {
                    for (int i = 0; i < intermittent.Sounds.Count; i++)
                    {
                        // Each wait lasts the clip's length, so the next sound starts as this one
                        // ends.
                        yield return _PlayByClipLength(intermittent.Sounds[i].GetComponent<AudioSource>());
                    }
                }
                else
                {
                    for (int i = intermittent.Sounds.Count - 1; i >= 0; i--)
                    {
                        yield return _PlayByClipLength(intermittent.Sounds[i].GetComponent<AudioSource>());
                    }
                }
                StartCoroutine(_StartIntermittent(intermittent));
                break;
                #endregion
        }

    }

    /// <summary>
    /// Sets the volume from the stored base and the ambience setting, moves the source to the
    /// camera, and plays it unless effects are muted. It then returns a wait of the given seconds.
    /// On any exception it returns null, which makes the calling coroutine resume on the next
    /// frame.
    /// </summary>
    YieldInstruction _PlayContinuous(AudioSource audioSource, float seconds)
    {
        try
        {
            float zResourceVolume = 0;
            if (audioSource.clip != null)
            {
                _SourceVolume.TryGetValue(audioSource.name, out zResourceVolume);
            }
            if (mSoundManager._EnableVolumeSetting)
                audioSource.volume = zResourceVolume * (mSoundManager._AmbienceSoundVolume / 100);
            else
                audioSource.volume = zResourceVolume;

            if (_camera != null)
            {
                audioSource.transform.position = _camera.transform.position;
            }

            if (!mSoundManager._EffectMute)
                audioSource.Play();

            return new WaitForSeconds(seconds);
        }
        catch { return null; }
    }

    /// <summary>
    /// Same steps as _PlayContinuous, except that the wait equals the clip length. A source with no
    /// clip reaches the catch and yields null, so the sequence moves on after one frame.
    /// </summary>
    YieldInstruction _PlayByClipLength(AudioSource audioSource)
    {
        try
        {
            float zResourceVolume = 0;
            if (audioSource.clip != null)
            {
                _SourceVolume.TryGetValue(audioSource.name, out zResourceVolume);
            }
            if (mSoundManager._EnableVolumeSetting)
                audioSource.volume = zResourceVolume * (mSoundManager._AmbienceSoundVolume / 100);
            else
                audioSource.volume = zResourceVolume;

            if (_camera != null)
            {
                audioSource.transform.position = _camera.transform.position;
            }

            if (!mSoundManager._EffectMute)
                audioSource.Play();

            return new WaitForSeconds(audioSource.clip.length);
        }
        catch { return null; }
    }

    /// <summary>
    /// Chooses how _StartIntermittent plays a group on each cycle: one random sound, the first
    /// sound repeated, or all sounds in sequence.
    /// </summary>
    public enum eIntermittentType
    {
        OneSource = 0,
        ContinuousSource,
        AllSource,
    }

    /// <summary>
    /// Serialized settings for one group. The intervals are in seconds and bound the random wait
    /// before each cycle; ContinuousCount and ContinuousTerm are read only by ContinuousSource.
    /// </summary>
    [System.Serializable]
    public class Intermittent
    {
        public eIntermittentType PlayType;
        public float MinInterval = 0;
        public float MaxInterval = 0;
        public int ContinuousCount = 0;
        public float ContinuousTerm = 0;
        public List<GameObject> Sounds = new List<GameObject>();
    }

#region SettingAmbienceVolume
    /// <summary>
    /// Each frame recomputes the main loop's volume from its stored base rather than adjusting the
    /// current volume. With the volume setting enabled, the base is scaled by the fade factor and
    /// the ambience setting; with it disabled, neither applies. The effect mute flag forces zero in
    /// both cases.
    /// </summary>
    public void Update()
    {
        if (null != _main)
        {
            AudioSource audioSource = _main.GetComponent<AudioSource>();

            if (mSoundManager._EnableVolumeSetting)
            {
                if (null != audioSource)
                {
                    float zResourceVolume = 0;
                    if (audioSource.clip != null)
                    {
                        _SourceVolume.TryGetValue(audioSource.name, out zResourceVolume);
                    }

                    // A fade runs only while fTagetTime is positive. A start below the target
                    // rises. An equal or higher start takes the falling path, which for equal
                    // values simply holds the level.
                    if (fTagetTime > 0)
                    {
                        if (fStartPer < fTargetPer)
                        {
                            fFadePer = FadeInAmbience();
                        }
                        else
                        {
                            fFadePer = FadeOutAmbience();
                        }
                    }

                    zResourceVolume *= fFadePer;
                    audioSource.volume = zResourceVolume * (mSoundManager._AmbienceSoundVolume / 100);

                    if (mSoundManager._EffectMute)
                    { audioSource.volume = 0; }
                }

            }
            else
            {
                if (null != audioSource)
                {
                    float zResourceVolume = 0;
                    if (audioSource.clip != null)
                    {
                        _SourceVolume.TryGetValue(audioSource.name, out zResourceVolume);
                    }

                    audioSource.volume = zResourceVolume;

                    if (mSoundManager._EffectMute)
                    { audioSource.volume = 0; }
                }
            }
        }
    }

    /// <summary>
    /// 엠비언트를 원하는 볼륨까지 원하는 시간내에 증가시킨다.
    /// </summary>
    /// <param name="time"> 원하는 시간</param>
    /// <param name="TargetPer">원하는 볼륨</param>
    public void SetFadeInAmbienceVolume(float time, float TargetPer)
    {
        // The new fade starts from the current factor, so a call during a running fade continues
        // from where that fade is. Despite the name, a target below the current factor fades down.
        // A time of zero or less starts no fade and leaves the factor as it is.
        fTagetTime = time;
        fProgressTime = 0;
        fStartPer = fFadePer;
        fTargetPer = TargetPer;
    }

    //볼륨을 지정해준 타겟위치까지 일정시간동안 내림
    float FadeOutAmbience()
    {
        // Returns the factor for this frame. For example, fading from 1 to 0.2 over 2 s gives 1 -
        // 0.5 × 0.8 = 0.6 after 1 s.
        float time = 0;
        if (fProgressTime < fTagetTime)
        {
            fProgressTime += Time.deltaTime;
            // The start-to-target gap is spread over fTagetTime seconds; the final step sets the
            // target exactly.
            time = fStartPer - (Mathf.Min(fProgressTime / fTagetTime, 1f) * (fStartPer - fTargetPer));
        }
        else
        {
            // Once the time has passed, one more frame returns the target exactly and clears the
            // timers, which ends the fade in Update.
            time = fTargetPer;
            fProgressTime = 0;
            fTagetTime = 0;
        }
        return time;
    }

    //볼륨을 지정해준 타겟위치까지 일정시간동안 올림
    float FadeInAmbience()
    {
        // Mirror of FadeOutAmbience for a rising factor; Update picks it when the start is below
        // the target.
        float time = 0;
        if (fProgressTime < fTagetTime)
        {
            fProgressTime += Time.deltaTime;
            // Goes up by (target - start) over fTagetTime seconds; for example from 0 to 1 over
            // 1 s it gives 0.5 at 0.5 s.
            time = fStartPer + (Mathf.Min(fProgressTime / fTagetTime, 1f) * (fTargetPer - fStartPer));
        }
        else
        {
            time = fTargetPer;
            fProgressTime = 0;
            fTagetTime = 0;
        }
        return time;
    }
#endregion SettingAmbienceVolume
}
