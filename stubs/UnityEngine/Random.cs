// Stand-in for UnityEngine's Random (Unity 4): seedable random numbers (default seed 0, so runs repeat).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random(0);

        public static int seed { set { s_rng = new System.Random(value); } }
        public static float value { get { return (float)s_rng.NextDouble(); } }

        public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
