/*
 * Plays one positional sound by PlayTag through the sound manager's ObjectSoundMgr, either
 * automatically on enable or when another script calls _Play. A looping result is kept at the
 * object's position, and its volume is muted or restored on every fixed step. A null result
 * subscribes to ObjectSoundMgr.Lostplay so that playback is retried. Awake caches the manager and
 * subscribes to SoundOff, and OnDestroy removes both subscriptions.
 */
using UnityEngine;

public class ObjectSound : Assets.Scripts.Cores.Sounds.SoundPresenter
{
    public enum Trigger
    {
        Custom,     // Play 함수호출은 외부 스크립트의 몫
        OnEnable    
    }

    [SerializeField]
    public string PlayTag = string.Empty;

    public ObjectSound.Trigger trigger = Trigger.OnEnable;

    private AudioSource _sound = null;

    /// <summary>
    /// Volume reported by Play for a looping sound; FixedUpdate restores it whenever neither mute
    /// flag is set.
    /// </summary>
    private float floopSoundVolume = 0;

    private ObjectSoundMgr _ObjSoundMgr = null;

    protected override void Awake()
    {
        base.Awake();

        Fetch(eSoundCategory.SND_Object);

        // Subscribes to the static SoundOff event; the handler is removed in OnDestroy.
        if (mSoundManager != null)
            Assets.Scripts.Cores.Sounds.SoundManager.SoundOff += new Assets.Scripts.Cores.Sounds.SoundManager.OnSoundOff(_SoundOff);

        if (_ObjSoundMgr == null && mSoundManager != null)
            _ObjSoundMgr = mSoundManager.ObjectSoundMgr;
    }

    public override void Generate()
    { }


    void OnEnable()
    {
        if (trigger == Trigger.OnEnable)
            _Play();
    }

    void OnDisable()
    {
        if (trigger == Trigger.OnEnable)
            _Stop();
    }

    void _SoundOff()
    {
        if ((_sound != null) && _sound.loop)
            _sound.volume = 0;
    }

    void _Stop()
    {
        // Only OnEnable-triggered sounds are stopped here, so a Custom sound keeps playing after
        // disable or destroy.
        if (trigger == Trigger.OnEnable && _sound != null)
            _sound.Stop();
    }

    public void _Play()
    {
        // Nothing plays without a cached manager or with an empty PlayTag.
        if (_ObjSoundMgr != null && PlayTag.Length > 0)
        {
            float volume = 0f;
            // A null result subscribes _LostPlay to retry later. Only one subscription is kept at a
            // time.
            _sound = _ObjSoundMgr.Play(PlayTag, transform.position, out volume);
            if (_sound != null)
            {
                if (_sound.loop)
                    floopSoundVolume = volume;
            }
            else
            {
                ObjectSoundMgr.Lostplay -= new ObjectSoundMgr.LostSoundPlay(_LostPlay);
                ObjectSoundMgr.Lostplay += new ObjectSoundMgr.LostSoundPlay(_LostPlay);
            }
        }
    }

    private void _LostPlay()
    {
        this._Play();
    }

    public void FixedUpdate()
    {
        try
        {
            if (_sound != null && _sound.loop)
            {
                _sound.transform.position = transform.position;

                if (mSoundManager._EffectMute || mSoundManager._CutSceneMute)
                    _sound.volume = 0;
                else
                    _sound.volume = floopSoundVolume;
            }
        }
        catch
        {

        }
    }

    protected override void OnDestroy()
    {
        _Stop();
        // Removal works with a fresh delegate because delegates compare equal on their target and
        // method.
        Assets.Scripts.Cores.Sounds.SoundManager.SoundOff -= new Assets.Scripts.Cores.Sounds.SoundManager.OnSoundOff(_SoundOff);
        ObjectSoundMgr.Lostplay -= new ObjectSoundMgr.LostSoundPlay(_LostPlay);
        _ObjSoundMgr = null;
    }

}
