// Stand-in for UnityEngine.Random: Unity's static random numbers, backed by System.Random; InitState(seed) makes runs repeatable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // In [0, 1], both ends included, as in Unity.
        public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }

        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

        // Max is excluded; with max below min the result lies in (max, min], as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
            return minInclusive > maxExclusive ? minInclusive - rng.Next(minInclusive - maxExclusive) : minInclusive;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (p.sqrMagnitude > 1f);
                return p;
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 p;
                do p = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (p.sqrMagnitude > 1f);
                return p;
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 p;
                do p = insideUnitSphere; while (p.sqrMagnitude < 1E-06f);
                return p.normalized;
            }
        }

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, a = Range(0f, 2f * Mathf.PI), b = Range(0f, 2f * Mathf.PI);
                float s1 = Mathf.Sqrt(1f - u1), s2 = Mathf.Sqrt(u1);
                return new Quaternion(s1 * Mathf.Sin(a), s1 * Mathf.Cos(a), s2 * Mathf.Sin(b), s2 * Mathf.Cos(b));
            }
        }
    }
}
