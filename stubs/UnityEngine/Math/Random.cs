// Stand-in for Unity's UnityEngine.Random (not the real engine): only the members the scripts call.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // The upper bound is exclusive, as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (rng)
            {
                return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
            }
        }

        // Both bounds are inclusive, as in Unity.
        public static float Range(float minInclusive, float maxInclusive)
        {
            lock (rng)
            {
                return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
            }
        }

        public static float value { get { return Range(0f, 1f); } }
    }
}
