using System.IO;
using UnityEngine;

namespace FileSystem
{
    /// <summary>
    /// Where the game's files are.
    /// </summary>
    public static class ResourcePaths
    {
        /// <summary>
        /// The demo level, read as a resource (a save file of the same form).
        /// </summary>
        public const string demoLevelResource = "DemoLevel";

        /// <summary>
        /// Files under Application.persistentDataPath.
        /// </summary>
        public static class Persistent
        {
            public const string saveGameFileName = "savegame.json";

            public static string saveGameFullPath
            {
                get { return Path.Combine(Application.persistentDataPath, saveGameFileName); }
            }
        }
    }
}
