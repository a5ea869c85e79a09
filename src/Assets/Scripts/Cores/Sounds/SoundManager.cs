using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores.Resources;
using UnityEngine;

namespace Assets.Scripts.Cores.Sounds
{
    /// <summary>
    /// Presenter on the persistent root that holds the sound settings, one child object per
    /// eSoundCategory under which the sound presenters put their instances, the current BGM source
    /// and the sound presenters fetched in the current scene.
    /// </summary>
    public class SoundManager : Presenter
    {
        public delegate void OnSoundOff();

        /// <summary>
        /// Raised when effect sounds are turned off, so looping object sounds fall silent.
        /// </summary>
        public static event OnSoundOff SoundOff;

        public bool _BGMMute;
        public bool _EffectMute;
        public bool _CutSceneMute;
        public bool _2DSoundMute;

        /// <summary>
        /// When set, the volumes below (percentages) scale the sounds' authored volumes.
        /// </summary>
        public bool _EnableVolumeSetting;
        public float _BGMSoundVolume = 100f;
        public float _EventSoundVolume = 100f;
        public float _AmbienceSoundVolume = 100f;

        /// <summary>
        /// Base volume of the current BGM source, which BGMSound scales every frame.
        /// </summary>
        public float _CurrentBGMSourceVolume = 1f;

        /// <summary>
        /// Event tags that may not repeat within EventSound.fOverlapTime, with the time each last
        /// played.
        /// </summary>
        public Dictionary<string, float> _EventOverlapTime = new Dictionary<string, float>();

        [SerializeField]
        private List<string> _overlapTags = new List<string> { "Damage", "Damage1", "HeadShot", "HeadShotBlood", "HeadShotVoice" };

        public ObjectSoundMgr ObjectSoundMgr { get; private set; }

        private AudioSource _currentBGM;
        private readonly List<SoundPresenter> _fetched = new List<SoundPresenter>();

        protected override void Awake()
        {
            base.Awake();
            for (eSoundCategory category = eSoundCategory.SND_BGM; category < eSoundCategory.SND_COUNT; ++category)
            {
                if (transform.Find(category.ToString()) == null)
                    new GameObject(category.ToString()).transform.SetParent(transform);
            }
            ObjectSoundMgr = new ObjectSoundMgr(this, transform.Find(eSoundCategory.SND_Object.ToString()));
            _ResetOverlapTime();
        }

        /// <summary>
        /// Loads the category's sound bundle if bundles are used, then lets the presenter generate
        /// its sound objects.
        /// </summary>
        public void Fetch(eSoundCategory category, SoundPresenter presenter)
        {
            if (!_fetched.Contains(presenter))
                _fetched.Add(presenter);

            ResourceManager rm = Core.Presenter.Get<ResourceManager>();
            if (rm == null || !rm.UseAssetBundle)
                presenter.Generate();
            else
                StartCoroutine(_LoadAndGenerate(rm, category, presenter));
        }

        private IEnumerator _LoadAndGenerate(ResourceManager rm, eSoundCategory category, SoundPresenter presenter)
        {
            yield return StartCoroutine(rm.LoadAssetBundle(category.ToString()));
            if (presenter != null)
                presenter.Generate();
        }

        public void Release(SoundPresenter presenter)
        {
            _fetched.Remove(presenter);
        }

        public AudioSource GetBGMSource()
        {
            return _currentBGM;
        }

        public void SetCurrentBGM(AudioSource source)
        {
            if (_currentBGM != null && _currentBGM != source)
                _currentBGM.Stop();
            _currentBGM = source;
            _CurrentBGMSourceVolume = 1f;
        }

        public void OnBGMSound(bool enable)
        {
            _BGMMute = !enable;
            if (_currentBGM == null)
                return;
            if (enable)
            {
                if (!_currentBGM.isPlaying)
                    _currentBGM.Play();
            }
            else
            {
                _currentBGM.Pause();
            }
        }

        public void OnEffectSound(bool enable)
        {
            _EffectMute = !enable;
            if (!enable && SoundOff != null)
                SoundOff();
        }

        /// <summary>
        /// Pauses every sound under the manager, e.g. while the loading screen shows.
        /// </summary>
        public void SoundPause()
        {
            foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
                source.Pause();
        }

        /// <summary>
        /// Brings the BGM back to its full base volume and playing after the player is revived.
        /// </summary>
        public void ResetResurrectionBGM()
        {
            _CurrentBGMSourceVolume = 1f;
            if (_currentBGM != null && !_BGMMute && !_currentBGM.isPlaying)
                _currentBGM.Play();
        }

        /// <summary>
        /// Before a scene change: destroys the sound objects the scene's presenters made under the
        /// category objects and forgets those presenters.
        /// </summary>
        public void SceneUsedCleanup()
        {
            for (eSoundCategory category = eSoundCategory.SND_BGM; category < eSoundCategory.SND_COUNT; ++category)
            {
                Transform parent = transform.Find(category.ToString());
                for (int i = parent.childCount - 1; i >= 0; --i)
                    Destroy(parent.GetChild(i).gameObject);
            }
            _currentBGM = null;
            _CurrentBGMSourceVolume = 1f;
            _fetched.Clear();
            ObjectSoundMgr.Clear();
            _ResetOverlapTime();
        }

        private void _ResetOverlapTime()
        {
            _EventOverlapTime.Clear();
            foreach (string tag in _overlapTags)
                _EventOverlapTime[tag] = 0f;
        }
    }
}
