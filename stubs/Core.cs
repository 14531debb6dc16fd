// Stand-in for Unity's small static helpers that the scripts call: Mathf, Random, Debug and PlayerPrefs.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Mathf
    {
        /// <summary>Halves go to the even number, as in Unity.</summary>
        public static float Round(float f) => (float)System.Math.Round(f, System.MidpointRounding.ToEven);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>From minInclusive up to, not including, maxExclusive; minInclusive when the two are equal.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    /// <summary>Kept in memory for the run, where Unity saves them on disk.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => prefs[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out int value) ? value : defaultValue;
    }
}
