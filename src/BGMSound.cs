/*
 * Creates the looping background music source for the lobby or in-game scene and hands it to the
 * sound manager as the current BGM. Generate picks the resource by scene name and mode, keeps the
 * source's authored volume, and registers the source. Play applies the volume setting and the mute
 * flag. Update rescales whichever source the manager holds as current BGM every frame.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.Scenes;
using Assets.Scripts.Utility;
using UnityEngine;

public class BGMSound : SoundPresenter
{
    /// <summary>
    /// The member names double as resource names through ToString.
    /// </summary>
    enum eType : int
    {
        SND_BGM_Lobby = 0,
        SND_BGM_IngameAct,
        SND_BGM_IngameBGM,      // 배경음악, CoopMode에서 사용
        SND_BGM_IngameBoss,
    }

    // LobbyScene의 경우, 더이상 코루틴으로 실행하지 않으므로, Static으로 바꿔도 무방하나, IngameScene 또한 존재하므로 일단 일반 변수로 둔다.
    public AudioSource _audioSource;

    /// <summary>
    /// Resource로부터 가져온 Audio의 기본 관련 볼륨
    /// </summary>
    private float _fResourceVolume = 0;

    /// <summary>
    /// Reads and writes the sound manager's current BGM source, which need not be _audioSource.
    /// With none set, it reads 0 and ignores writes.
    /// </summary>
    public float Volume
    {
        get { return (null != mSoundManager.GetBGMSource()) ? mSoundManager.GetBGMSource().volume : 0; }
        set { if (null != mSoundManager.GetBGMSource()) mSoundManager.GetBGMSource().volume = value;}
    }

    protected override void Awake()
    {
        base.Awake();

        Fetch(eSoundCategory.SND_BGM);
    }

    public override void Generate()
    {
        BGMSound.eType zResource = BGMSound.eType.SND_BGM_Lobby;

        // The scene is matched by comparing the presenter's object name with the class name; any
        // other scene keeps the lobby music.
        if (typeof(LobbyScene).Name.Equals(Core.ScenePresenter.name))
        { zResource = BGMSound.eType.SND_BGM_Lobby; }
        else if (typeof(InGameScene).Name.Equals(Core.ScenePresenter.name))
        {
            // If the mode check throws, in-game music falls back to the act track.
            try
            {
                if (Util.IsCoopModePlay())
                {
                    zResource = eType.SND_BGM_IngameBGM;
                }
                else
                {
                    zResource = eType.SND_BGM_IngameAct;
                }
            }
            catch { zResource = eType.SND_BGM_IngameAct; }
        }
         
        try
        {
            Object prefabs = mResourceManager.Get(eSoundCategory.SND_BGM.ToString(), zResource.ToString(), ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
            if (null != prefabs)
            {
                GameObject result = Instantiate(prefabs) as GameObject;
                Transform parent = mSoundManager.transform.Find(eSoundCategory.SND_BGM.ToString());

                result.transform.SetParent(parent.transform);

                if (null != result.GetComponent<AudioSource>())
                {
                    _audioSource = result.GetComponent<AudioSource>();
                    _audioSource.loop = true;

                    _fResourceVolume = _audioSource.volume;

                    mSoundManager.SetCurrentBGM(_audioSource);
                }
            }
        }
        catch { }

    }

    public void Play()
    {
        if (null != _audioSource)
        {
            float zCalculatedVolume;
            if (mSoundManager._EnableVolumeSetting)
            {
                // The BGM setting is divided by 100; with the setting disabled, the authored
                // volume is used unchanged.
                zCalculatedVolume = (mSoundManager._BGMSoundVolume / 100) ;
            }
            else
                zCalculatedVolume = 1;

            _audioSource.volume = _fResourceVolume * zCalculatedVolume;

            if (!mSoundManager._BGMMute)
                _audioSource.Play();
        }
    }

    public void Pause()
    {
        if (null != _audioSource) _audioSource.Pause();
    }

    public void Stop()
    {
        if (null != _audioSource) _audioSource.Stop();
    }

    /// <summary>
    /// Each frame overwrites the current BGM source's volume from the manager's stored base. The
    /// level set in Play therefore holds only until the next Update.
    /// </summary>
    public void Update()
    {
        if (null != mSoundManager && null != mSoundManager.GetBGMSource() && null != mSoundManager)
        {
            if (mSoundManager._EnableVolumeSetting)
            {
                Volume = mSoundManager._CurrentBGMSourceVolume * (mSoundManager._BGMSoundVolume / 100);
            }
            else
                Volume = mSoundManager._CurrentBGMSourceVolume;
        }
    }
}
