// Stand-in for Unity's engine: PlayerPrefs, kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        // The values live in memory and are kept at once: there is no file to write.
        public static void Save()
        {
        }

        internal static void ClearSaves()
        {
            ints.Clear();
        }
    }
}
