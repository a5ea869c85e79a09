// Stand-in for UnityEngine.Random (Unity engine).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();
        private static int _seed;

        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                _random = new System.Random(value);
            }
        }

        /// <summary>
        /// Unity documents value and the float Range as including their upper bound; here
        /// NextDouble stays below 1, so 1 (or max in Range) comes out only when the float cast
        /// rounds up.
        /// </summary>
        public static float value { get { return (float)_random.NextDouble(); } }

        // Max is inclusive for floats and exclusive for ints, as in Unity.
        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            if (min >= max) return min;
            return _random.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = _random.NextDouble() * System.Math.PI * 2.0;
                float radius = (float)System.Math.Sqrt(_random.NextDouble());
                return new Vector2((float)System.Math.Cos(angle) * radius, (float)System.Math.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                double angle = _random.NextDouble() * System.Math.PI * 2.0;
                float r = (float)System.Math.Sqrt(1f - z * z);
                return new Vector3((float)System.Math.Cos(angle) * r, (float)System.Math.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)System.Math.Pow(_random.NextDouble(), 1.0 / 3.0); }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }
    }
}
