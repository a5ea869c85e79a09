// Stand-in for UnityEngine.ParticleSystem (Unity engine): play state on game time; no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _playing;
        private float _startTime;

        /// <summary>
        /// Settable here, whereas Unity's duration is read-only.
        /// </summary>
        public float duration { get; set; } = 5f;

        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return _playing && (loop || Time.time - _startTime < duration); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._playing = true;
                system._startTime = Time.time;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._playing = false;
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Does nothing, because there are no particles to remove and the play state is left as it
        /// was.
        /// </summary>
        public void Clear(bool withChildren)
        {
        }

        // With no particles, a system is alive while it plays.
        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.isPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }
}
