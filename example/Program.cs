using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: sets the engine stand-in up, registers the game's scenes, creates the
    /// persistent object (which loads the main game, or the demo with --demo) and runs frames in
    /// real time for --seconds N (5 by default).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = 5f;
            bool demo = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seconds" && i + 1 < args.Length)
                    seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--demo")
                    demo = true;
            }

            EngineHost.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
            GameObject scene = null;
            EngineHost.RegisterScene("MainGame", () => scene = Scenes.BuildMainGame());
            EngineHost.RegisterScene("Demo", () => scene = Scenes.BuildDemo());
            Scenes.BuildPersistent(demo);

            const float frameTime = 1f / 30f;
            string shown = null;
            var clock = Stopwatch.StartNew();
            for (int frame = 1; frame * frameTime <= seconds + 0.0001f; frame++)
            {
                EngineHost.Step(frameTime);
                if (frame % 30 == 0 && scene != null)
                {
                    // What the player would see on the screen: the persons of the club by state.
                    var persons = scene.GetComponent<Logic.Core.IGameCore>().personManager.persons.Values;
                    string now = string.Join(", ", persons.GroupBy(p => p.state).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count()));
                    if (now != shown)
                        Console.WriteLine("[{0:0} s] persons: {1}", Time.time, shown = now);
                }
                int wait = (int)(frame * frameTime * 1000f - clock.ElapsedMilliseconds);
                if (wait > 0)
                    Thread.Sleep(wait);
            }
            Console.WriteLine("Stopped after {0} frames ({1:0.#} s).", Time.frameCount, Time.time);
            return 0;
        }
    }
}
