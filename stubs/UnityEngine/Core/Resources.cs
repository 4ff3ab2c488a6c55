// Stands in for the Unity engine: UnityEngine.Resources (objects the host registered, or text assets read from the Resources folder).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object registered;
            if (EngineHost.resources.TryGetValue(path, out registered) && registered && systemTypeInstance.IsInstanceOfType(registered))
                return registered;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                return null;
            // Only these three extensions load as TextAsset here, while Unity also accepts others,
            // such as .csv and .xml.
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
            {
                var file = Path.Combine(EngineHost.resourcesFolder, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }
}
