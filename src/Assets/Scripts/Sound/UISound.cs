/*
 * Plays UI sound effects by tag. On the first request for a tag, its AudioSource is made by
 * instantiating the SND_UI prefab from the resource manager, parenting it under the sound
 * manager's SND_UI child, scaling its volume and caching it. Generate empties the cache, so later
 * requests load again. Both Play overloads do nothing while effects or cut scenes are muted.
 * TrigerWarning plays the Warning tag once per trigger name.
 */
using System.Collections.Generic;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using UnityEngine;

namespace Assets.Scripts.Sound
{
    /// <summary>
    /// The scene's UI sounds, loaded by tag from the SND_UI sounds on first use and kept under the
    /// manager's SND_UI object.
    /// </summary>
    public class UISound : SoundPresenter
    {
        public enum Trigger
        {
            Custom,
            OnClick,
        }

        private const string _WARNING_TAG = "Warning";

        private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
        /// <summary>
        /// Trigger names that have already sounded the warning. Nothing here removes entries, not
        /// even Generate, so each name warns at most once per component.
        /// </summary>
        private readonly HashSet<string> _warnedTriggers = new HashSet<string>();

        protected override void Awake()
        {
            base.Awake();
            Fetch(eSoundCategory.SND_UI);
        }

        public override void Generate()
        {
            // Only the dictionary is cleared; source objects already instantiated stay in the
            // scene.
            _sources.Clear();
        }

        /// <summary>
        /// A click sound is not restarted while it still plays; a custom sound always restarts.
        /// </summary>
        public void Play(string tag, Trigger trigger)
        {
            AudioSource source = _GetSource(tag);
            if (source == null || _IsMuted())
                return;
            if (trigger == Trigger.OnClick && source.isPlaying)
                return;
            source.Play();
        }

        public void Play(string tag, Vector3 position)
        {
            AudioSource source = _GetSource(tag);
            if (source == null || _IsMuted())
                return;
            // One cached source serves each tag, so the position set here stays for later plays of
            // that tag. Unlike the Trigger overload, this one always restarts the sound.
            source.transform.position = position;
            source.Play();
        }

        public void Stop(string tag)
        {
            AudioSource source;
            if (_sources.TryGetValue(tag, out source) && source != null)
                source.Stop();
        }

        /// <summary>
        /// Sounds the warning the first time the named trigger fires.
        /// </summary>
        public void TrigerWarning(string triggerName)
        {
            // HashSet.Add returns false for a name already present, so repeat triggers are silent.
            if (_warnedTriggers.Add(triggerName))
                Play(_WARNING_TAG, Trigger.Custom);
        }

        private bool _IsMuted()
        {
            // A missing sound manager counts as not muted.
            return mSoundManager != null && (mSoundManager._EffectMute || mSoundManager._CutSceneMute);
        }

        private AudioSource _GetSource(string tag)
        {
            AudioSource source;
            // A cached entry whose object has been destroyed compares equal to null in Unity, so
            // it falls through and is loaded again.
            if (_sources.TryGetValue(tag, out source) && source != null)
                return source;
            // Both managers are needed: one loads the prefab, the other gives the parent and the
            // volume settings.
            if (mResourceManager == null || mSoundManager == null)
                return null;

            Object prefab = mResourceManager.Get(eSoundCategory.SND_UI.ToString(), tag, ResourceManager.ResourceCategory.Sounds, typeof(GameObject));
            if (prefab == null)
                return null;

            GameObject obj = Instantiate(prefab) as GameObject;
            // If the SND_UI child is not found, Find returns null and the object is left at the
            // scene root.
            obj.transform.SetParent(mSoundManager.transform.Find(eSoundCategory.SND_UI.ToString()));
            source = obj.GetComponent<AudioSource>();
            if (source == null)
                return null;

            // The volume is scaled once, at creation. For example, a prefab volume of 0.8 with
            // _EventSoundVolume 50 gives 0.4. Sources already cached keep their volume when the
            // setting later changes.
            if (mSoundManager._EnableVolumeSetting)
                source.volume *= mSoundManager._EventSoundVolume / 100f;
            _sources[tag] = source;
            return source;
        }
    }
}
