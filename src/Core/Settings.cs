using UnityEngine;

namespace Core
{
    /// <summary>
    /// The player's settings live in PlayerPrefs, which the engine only writes on quit; TrySave,
    /// called every frame, writes them out once every saveInterval seconds of real time.
    /// </summary>
    public static class Settings
    {
        public const float saveInterval = 5f;

        private static float nextSaveTime = saveInterval;

        public static void TrySave()
        {
            if (Time.realtimeSinceStartup < nextSaveTime)
                return;

            nextSaveTime = Time.realtimeSinceStartup + saveInterval;
            PlayerPrefs.Save();
        }
    }
}
