// Stand-in for the Unity engine: Random (drawn from a System.Random).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = new System.Random();

        // In [0, 1], both ends inclusive like Unity.
        public static float value => (float)(_rng.Next(0, 16777217) / 16777216.0);

        // Integer max is exclusive; when max <= min Unity returns min.
        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);

        // Float max is inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
