// Stand-in for Unity's UnityEngine.Random (engine not available here): written from the game's calls.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed) => generator = new System.Random(seed);

        // 2^24 steps, so 0 and 1 are both reachable like in Unity.
        private const int Steps = 1 << 24;

        // Uniform in [0, 1], both ends included.
        public static float value => generator.Next(Steps + 1) / (float)Steps;

        // Both ends included; also works with min > max.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Max is excluded. Returns min when they are equal; when min > max the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + generator.NextInt64((long)maxExclusive - minInclusive));
            return (int)(minInclusive - generator.NextInt64((long)minInclusive - maxExclusive));
        }

        // Uniform point inside (or on) the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
