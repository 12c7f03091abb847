// Stand-in for Unity's engine: Random, a seeded generator so that runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Each run starts at seed 0, unlike Unity, whose generator is seeded differently on each
        /// launch.
        /// </summary>
        static System.Random s_rng = new System.Random(0);

        public static void InitState(int seed) { s_rng = new System.Random(seed); }

        internal static void ResetState() { InitState(0); }

        public static float value { get { return (float)s_rng.NextDouble(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)s_rng.NextInt64(minInclusive, maxExclusive);
            return (int)(maxExclusive + 1 + s_rng.NextInt64((long)minInclusive - maxExclusive));
        }
    }
}
