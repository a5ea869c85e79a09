// Stand-in for UnityEngine.AudioClip (Unity engine): a clip without samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public int samples { get; private set; }

        public int channels { get; private set; } = 1;

        public int frequency { get; private set; } = 44100;

        /// <summary>
        /// The stream flag is ignored and no sample data exists. In Unity, the flag marks a clip
        /// whose data is produced on the fly.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.length = frequency > 0 ? lengthSamples / (float)frequency : 0f;
            return clip;
        }
    }
}
