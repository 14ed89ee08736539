// Stand-in for Unity's engine (UnityEngine): Random, one seeded generator (Engine.NewScene seeds it from GAME_SEED).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random(1);

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>From min up to max, excluding max; min when they are equal (or max is below min).</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        /// <summary>From min to max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>From 0 to 1, both included.</summary>
        public static float value => (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24));

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
