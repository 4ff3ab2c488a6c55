// Stands in for the Unity engine: UnityEngine.SceneManagement (scenes are builders the host registered with EngineHost.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            if (!EngineHost.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            EngineHost.pendingScene = sceneName;
        }

        internal static void Load()
        {
            var sceneName = EngineHost.pendingScene;
            EngineHost.pendingScene = null;
            EngineHost.DestroyScene();
            EngineHost.scenes[sceneName]();
        }
    }
}
