using System;
using System.IO;
using Core;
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
        return Start(false, dataPath, 3);
    }

    /// <summary>
    /// The demo started as the host starts it, from a level file that is not there: an empty club. One
    /// frame loads the scene; its game starts on the next.
    /// </summary>
    public static IGameCore StartDemo(int frames = 3)
    {
        PersistentCore.demoLevelSource = DemoLevelSource.FromFile;
        return Start(true, null, frames);
    }

    static IGameCore Start(bool demo, string dataPath, int frames)
    {
        EngineHost.Reset();
        EngineHost.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameObject scene = null;
        EngineHost.RegisterScene(demo ? "Demo" : "MainGame", () => scene = demo ? Example.Scenes.BuildDemo() : Example.Scenes.BuildMainGame());
        Example.Scenes.BuildPersistent(demo);
        EngineHost.Run(frames, 0.1f);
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
