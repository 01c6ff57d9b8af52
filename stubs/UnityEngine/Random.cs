// Stand-in for the Unity engine (UnityEngine): Random, with a fixed seed unless InitState sets one.
namespace UnityEngine
{
    public static class Random
    {
        private static int _seed;
        private static System.Random _random = new System.Random(0);

        public static void InitState(int seed) { _seed = seed; _random = new System.Random(seed); }
        internal static void Reseed() => _random = new System.Random(_seed);

        public static float value => (float)_random.NextDouble();
        public static float Range(float min, float max) => min + value * (max - min);
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
        public static Quaternion rotation => Quaternion.Euler(value * 360f, value * 360f, value * 360f);
    }
}
