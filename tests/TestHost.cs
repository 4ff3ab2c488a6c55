using System;
using System.IO;
using Logic.Core;
using UnityEngine;
using View.UI;
using View.UI.Base;
using Xunit;

/// <summary>
/// Starts the program as the host does and steps its frames, for the tests.
/// </summary>
public static class TestHost
{
    /// <summary>The main game started as the host starts it: the persistent object loads the example's scene.</summary>
    public static IGameCore StartMainGame(string dataPath = null)
    {
        EngineHost.Reset();
        EngineHost.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameObject scene = null;
        EngineHost.RegisterScene("MainGame", () => scene = Example.Scenes.BuildMainGame());
        Example.Scenes.BuildPersistent(false);
        EngineHost.Run(3, 0.1f);
        return scene.GetComponent<IGameCore>();
    }

    public static void StepUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++)
            EngineHost.Step(0.1f);
        Assert.True(done());
    }

    /// <summary>A window with its generic view.</summary>
    public static T Window<T>(GameObject root, string name) where T : Component
    {
        var go = Example.Scenes.Child(root, name, typeof(RectTransform));
        go.AddComponent<UIGenericView>();
        return go.AddComponent<T>();
    }

    /// <summary>A GUI root, inactive until the windows are set, then awake with them registered.</summary>
    public static GUIRoot GuiRoot(Action<GUIRoot, GameObject> addWindows)
    {
        var rootGo = new GameObject("_GUIRoot");
        rootGo.SetActive(false);
        var root = rootGo.AddComponent<GUIRoot>();
        addWindows(root, rootGo);
        rootGo.SetActive(true);
        return root;
    }
}
