/*
 * Plays one configured sound for a cutscene, either as an effect or as a replacement for the
 * current background music. PlaySound records which role to use before fetching the category.
 * Generate loads and configures the prefab and plays it under the matching mute flag.
 * StopCutsceneSound stops only effect-role sounds outside the BGM category.
 */
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using UnityEngine;

[System.Serializable]
public class SoundInfo
{
    public GameObject Prefabs;
    public eSoundCategory Category = eSoundCategory.SND_None;
    public bool loop = false;
    public AudioRolloffMode RolloffMode = AudioRolloffMode.Logarithmic;
    public float MinDistance = 1;
    public float MaxDistance = 500;
}

public class CutSceneSound : SoundPresenter
{
    public SoundInfo sndInfo;

    AudioSource _audioSource = null;
    bool _bChangeBGM      = false;

    protected override void Awake()
    {
        base.Awake();
    }

    public void PlaySound(bool bChangeBGM)
    {
        // Generate reads this flag to choose the role, so it is stored first.
        _bChangeBGM = bChangeBGM;
        Fetch(sndInfo.Category);
    }

    public override void Generate()
    {
        // The prefab is found by the configured prefab's name under the category's resource
        // folder.
        Object prefab = mResourceManager.Get(sndInfo.Category.ToString(), sndInfo.Prefabs.name, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));

        if (prefab != null)
        {

            GameObject newObject = Instantiate(prefab) as GameObject;
            Transform parent = mSoundManager.transform.Find(sndInfo.Category.ToString());

            newObject.transform.SetParent(parent.transform);

            if (newObject.GetComponent<AudioSource>() != null)
            {
                _audioSource = newObject.GetComponent<AudioSource>();
                _audioSource.loop = sndInfo.loop;
                _audioSource.rolloffMode = sndInfo.RolloffMode;
                _audioSource.minDistance = sndInfo.MinDistance;
                _audioSource.maxDistance = sndInfo.MaxDistance;

                if (null != mSoundManager)
                {
                    // A BGM replacement becomes the manager's current BGM, so the BGM volume and
                    // mute rules apply to it rather than the effect ones.
                    if (_bChangeBGM)
                    {
                        mSoundManager.SetCurrentBGM(_audioSource);
                        if (!mSoundManager._BGMMute)
                            _audioSource.Play();
                    }
                    else
                    {
                        if (!mSoundManager._EffectMute)
                            _audioSource.Play();
                    }

                }
            }
        }

    }

    /// <summary>
    /// 컷신의 Stop 
    /// </summary>
    public void StopCutsceneSound()
    {
        // A sound that took over the BGM, or one in the BGM category, keeps playing after the
        // cutscene stops.
        if ( _audioSource != null && !_bChangeBGM && sndInfo.Category != eSoundCategory.SND_BGM )
        {
            _audioSource.Stop();
        }
    }


}
