// Stand-in for UnityEngine.Random (Unity engine): a seeded generator; Host.Reset reseeds it so runs repeat.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random(0);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterHooks() => EngineLoop.Reset += () => _rng = new System.Random(0);

        // Both ends included, as in Unity.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + _rng.Next(0, (1 << 24) + 1) / (float)(1 << 24) * (maxInclusive - minInclusive);

        // Upper end excluded; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? _rng.Next(minInclusive, maxExclusive) : minInclusive;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3((float)_rng.NextDouble() * 2f - 1f, (float)_rng.NextDouble() * 2f - 1f, (float)_rng.NextDouble() * 2f - 1f);
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
