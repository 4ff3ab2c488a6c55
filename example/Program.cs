using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: sets the engine stand-in up, builds the scene's objects and runs frames.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = 5f;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seconds" && i + 1 < args.Length)
                    seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
            }

            EngineHost.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
            Directory.CreateDirectory(EngineHost.persistentDataPath);

            Debug.Log(string.Format("Running {0} seconds of frames", seconds));
            EngineHost.RunSeconds(seconds);
            Debug.Log(string.Format("Stopped after {0} frames", Time.frameCount));
            return 0;
        }
    }
}
