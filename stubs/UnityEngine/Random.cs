// Stand-in for the Unity engine (UnityEngine): Random, with a fixed seed.
namespace UnityEngine
{
    /// <summary>
    /// EngineHost.Reset reseeds it with 0, so runs repeat; Unity seeds randomly.
    /// </summary>
    public static class Random
    {
        private static System.Random _random = new System.Random(0);

        internal static void Reseed() => _random = new System.Random(0);

        public static float value => (float)_random.NextDouble();
        public static float Range(float min, float max) => min + value * (max - min);
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
        public static Quaternion rotation => Quaternion.Euler(value * 360f, value * 360f, value * 360f);
    }
}
