// Stands in for the Unity engine: UnityEngine.Application.
namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return EngineHost.persistentDataPath; }
        }
    }
}
