// Stand-in for the Unity engine: Random (maths only).
using System;

namespace UnityEngine
{
    /// <summary>Global random generator; InitState(seed) makes the sequence repeatable.</summary>
    public static class Random
    {
        private static readonly object gate = new object();
        private static System.Random rng = new System.Random();

        /// <summary>Reseeds the generator.</summary>
        public static void InitState(int seed)
        {
            lock (gate) rng = new System.Random(seed);
        }

        /// <summary>Random float in 0..1, both ends inclusive.</summary>
        public static float value
        {
            get
            {
                lock (gate) return (float)(rng.Next() / (double)(int.MaxValue - 1));
            }
        }

        /// <summary>Random float between min and max, both inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>Random int from min (inclusive) to max (exclusive); returns min when they are equal,
        /// and a value in (max, min] when max is smaller.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            long span = (long)maxExclusive - minInclusive;
            if (span == 0) return minInclusive;
            lock (gate)
            {
                if (span > 0) return (int)(minInclusive + rng.NextInt64(span));
                return (int)(minInclusive - rng.NextInt64(-span));
            }
        }
    }
}
