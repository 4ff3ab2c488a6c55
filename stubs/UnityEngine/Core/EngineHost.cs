// Stands in for the Unity engine: the frame driver the host (tests, example) calls instead of the engine's player loop.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string pendingScene;
        static string dataPath;
        static string resourcesPath;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                return dataPath;
            }
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static string resourcesFolder
        {
            get { return resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { resourcesPath = value; }
        }

        internal static event Action frameUpdate;
        internal static event Action reset;

        internal static void AddObject(GameObject go)
        {
            objects.Add(go);
        }

        internal static void RemoveObject(GameObject go)
        {
            objects.Remove(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.isAsset)
                    yield return go;
        }

        internal static void AddComponent(Component c)
        {
            live.Add(c);
        }

        internal static void RemoveComponent(Component c)
        {
            live.Remove(c);
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                go.isAsset = true;
                Lifecycle.Refresh(go);
            }
            resources[path] = obj;
        }

        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            // This advances by the simulated step, not by wall-clock time as Unity's
            // realtimeSinceStartup does.
            Time.realtimeSinceStartup += deltaTime;
            Time.time += deltaTime;

            for (var pending = true; pending;)
            {
                pending = false;
                foreach (var c in live.ToArray())
                    if (!c.started && Runs(c))
                    {
                        c.started = true;
                        pending = true;
                        Lifecycle.Send(c, "Start");
                    }
            }
            // Step itself sends no FixedUpdate and runs no physics step; Unity's player loop calls
            // FixedUpdate before Update, so code that relies on it gets no such calls from this
            // stub.
            foreach (var c in live.ToArray())
                if (c.started && Runs(c))
                    Lifecycle.Send(c, "Update");
            frameUpdate?.Invoke();
            foreach (var co in coroutines.ToArray())
                co.Tick(Coroutine.Phase.Frame);
            foreach (var c in live.ToArray())
                if (c.started && Runs(c))
                    Lifecycle.Send(c, "LateUpdate");
            foreach (var co in coroutines.ToArray())
                co.Tick(Coroutine.Phase.EndOfFrame);
            coroutines.RemoveAll(co => co.done);

            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time)
                {
                    destroys.Remove(d);
                    Object.DestroyImmediate(d.Key);
                }
            if (pendingScene != null)
                SceneManagement.SceneManager.Load();
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && c.IsEnabled && c.go.activeInHierarchy;
        }

        public static void Run(int frames, float deltaTime)
        {
            for (var i = 0; i < frames; i++)
                Step(deltaTime);
        }

        public static void RunSeconds(float seconds, float deltaTime = 1f / 30f)
        {
            Run(Mathf.CeilToInt(seconds / deltaTime - 0.0001f), deltaTime);
        }

        /// <summary>Scene roots are destroyed newest first, so objects built on others go before them.</summary>
        internal static void DestroyScene()
        {
            foreach (var go in NewestFirst())
                if (!go.destroyed && go.transform.parentT == null && !go.dontDestroyOnLoad && !go.isAsset)
                    Object.DestroyImmediate(go);
        }

        static GameObject[] NewestFirst()
        {
            var all = objects.ToArray();
            Array.Reverse(all);
            return all;
        }

        public static void Reset()
        {
            foreach (var go in NewestFirst())
                if (!go.destroyed && go.transform.parentT == null)
                    Object.DestroyImmediate(go);
            objects.Clear();
            live.Clear();
            coroutines.Clear();
            destroys.Clear();
            scenes.Clear();
            resources.Clear();
            pendingScene = null;
            Time.frameCount = 0;
            Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0f;
            reset?.Invoke();
        }
    }
}
