// Stand-in for the Unity engine (UnityEngine): Random, Unity's random API over one shared
// System.Random (locked, since the game also draws from a worker thread).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = new System.Random();
        static readonly object _lock = new object();

        public static void InitState(int seed) { lock (_lock) _rng = new System.Random(seed); }

        /// <summary>A whole number in [min, max): max is excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (_lock) return _rng.Next(min, max);
        }

        /// <summary>A number in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>A number in [0, 1], both ends included.</summary>
        public static float value
        {
            get { lock (_lock) return (float)(_rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); }
        }
    }
}
