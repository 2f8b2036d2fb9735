using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Announces that a scene is about to load or unload, before SceneManager starts on it. A caller
/// may announce early through the extension methods; AssetManager's own announcement of the same
/// scene is then not repeated, so listeners hear each load and unload once.
/// </summary>
public static class SceneManagerExtension
{
    static Action<string, LoadSceneMode> actionSceneStartLoad_;
    static Action<Scene> actionSceneStartUnload_;
    static readonly HashSet<string> announcedLoads = new HashSet<string>();
    static readonly HashSet<Scene> announcedUnloads = new HashSet<Scene>();

    public static void RegisterActionSceneStartLoad(Action<string, LoadSceneMode> _event)
    {
        actionSceneStartLoad_ -= _event;
        actionSceneStartLoad_ += _event;
    }

    public static void UnregisterActionSceneStartLoad(Action<string, LoadSceneMode> _event)
    {
        actionSceneStartLoad_ -= _event;
    }

    public static void RegisterActionSceneStartUnload(Action<Scene> _event)
    {
        actionSceneStartUnload_ -= _event;
        actionSceneStartUnload_ += _event;
    }

    public static void UnregisterActionSceneStartUnload(Action<Scene> _event)
    {
        actionSceneStartUnload_ -= _event;
    }

    public static void SceneStartLoad(this string sceneName, LoadSceneMode mode)
    {
        if (announcedLoads.Add(sceneName))
        {
            actionSceneStartLoad_?.Invoke(sceneName, mode);
        }
    }

    public static void SceneStartUnload(this Scene scene)
    {
        if (announcedUnloads.Add(scene))
        {
            actionSceneStartUnload_?.Invoke(scene);
        }
    }

    public static void SceneStartLoadInternal(string sceneName, LoadSceneMode mode)
    {
        if (!announcedLoads.Remove(sceneName))
        {
            actionSceneStartLoad_?.Invoke(sceneName, mode);
        }
    }

    public static void SceneStartUnloadInternal(Scene scene)
    {
        if (!announcedUnloads.Remove(scene))
        {
            actionSceneStartUnload_?.Invoke(scene);
        }
    }
}
