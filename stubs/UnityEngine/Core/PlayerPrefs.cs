// Stands in for the Unity engine: UnityEngine.PlayerPrefs, kept in memory and written to a file under persistentDataPath on Save.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();

        public static void Save()
        {
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}
