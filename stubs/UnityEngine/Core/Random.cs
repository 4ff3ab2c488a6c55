// Stands in for the Unity engine: UnityEngine.Random (seedable).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            // Reseeds System.Random, so a seed repeats this stub's sequence, not Unity's.
            rng = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)(rng.Next(0x1000001) / (double)0x1000000); }
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
