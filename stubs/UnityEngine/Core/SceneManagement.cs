// Stand-in for Unity's SceneManager and Scene (not the engine): scenes by name hold root objects; a scene that isn't written loads empty.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public int handle, buildIndex;
        public string name;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }
        SceneData Data { get { return SceneManager.Lookup(m_Handle); } }

        public int handle { get { return m_Handle; } }
        public string name { get { return Data?.name; } }
        /// <summary>
        /// In this stub the path is built from a fixed folder and the scene name, so it does not
        /// reflect where any file lies. Unity returns the scene's real asset path.
        /// </summary>
        public string path { get { return Data != null ? "Assets/Scenes/" + Data.name + ".unity" : null; } }
        public int buildIndex { get { return Data?.buildIndex ?? -1; } }
        public bool isLoaded { get { return Data?.loaded ?? false; } }
        public int rootCount { get { return Data?.roots.Count ?? 0; } }
        public bool IsValid() { return Data != null; }
        public GameObject[] GetRootGameObjects() { return Data?.roots.ToArray() ?? new GameObject[0]; }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); if (Data != null) rootGameObjects.AddRange(Data.roots); }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        sealed class Op { public AsyncOperation op; public SceneData scene; public LoadSceneMode mode; public bool unload; public int frames; }

        static readonly Dictionary<int, SceneData> s_all = new Dictionary<int, SceneData>();
        static readonly List<SceneData> s_loaded = new List<SceneData>();
        static readonly List<Op> s_pending = new List<Op>();
        static SceneData s_active, s_ddol;
        static int s_nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData Lookup(int handle) { return s_all.TryGetValue(handle, out var s) ? s : null; }

        static SceneData NewScene(string name, int buildIndex, bool loaded)
        {
            var s = new SceneData { handle = ++s_nextHandle, name = name, buildIndex = buildIndex, loaded = loaded };
            s_all[s.handle] = s;
            return s;
        }

        internal static SceneData CreationScene
        {
            get
            {
                if (s_nextHandle == 0) Reset();
                return s_active ?? s_loaded.FirstOrDefault() ?? DontDestroyScene;
            }
        }

        internal static SceneData DontDestroyScene { get { return s_ddol ?? (s_ddol = NewScene("DontDestroyOnLoad", -1, true)); } }

        internal static IEnumerable<SceneData> AllScenes()
        {
            var list = new List<SceneData>(s_loaded);
            if (s_ddol != null) list.Add(s_ddol);
            return list;
        }

        internal static void Reset()
        {
            s_all.Clear();
            s_loaded.Clear();
            s_pending.Clear();
            s_ddol = null;
            var b = EngineLoop.BuildScenes;
            s_active = NewScene(b.Count > 0 ? b[0] : "Untitled", b.Count > 0 ? 0 : -1, true);
            s_loaded.Add(s_active);
        }

        internal static void AddRoot(GameObject go, SceneData s)
        {
            go.m_scene = s;
            s?.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            go.m_scene?.roots.Remove(go);
            go.m_scene = null;
        }

        internal static void MoveToScene(GameObject go, SceneData s)
        {
            RemoveRoot(go);
            AddRoot(go, s);
        }

        public static int sceneCount { get { return s_loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(CreationScene.handle); }
        public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index].handle); }
        public static Scene GetSceneByName(string name)
        {
            var s = s_loaded.FirstOrDefault(d => d.name == name);
            return s != null ? new Scene(s.handle) : default;
        }
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            var s = s_loaded.FirstOrDefault(d => d.buildIndex == buildIndex);
            return s != null ? new Scene(s.handle) : default;
        }

        static void SetActive(SceneData s)
        {
            if (s == s_active) return;
            var old = s_active != null ? new Scene(s_active.handle) : default;
            s_active = s;
            activeSceneChanged?.Invoke(old, new Scene(s.handle));
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            var s = Lookup(scene.handle);
            if (go.transform.parent != null || s == null) { Debug.LogError("MoveGameObjectToScene needs a root GameObject and a valid scene."); return; }
            MoveToScene(go, s);
        }

        public static void LoadScene(string sceneName) { Load(sceneName, LoadSceneMode.Single, 0); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode, 0); }
        public static void LoadScene(int sceneBuildIndex) { Load(NameAt(sceneBuildIndex), LoadSceneMode.Single, 0); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Load(NameAt(sceneBuildIndex), mode, 0); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Load(sceneName, mode, 2); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Load(NameAt(sceneBuildIndex), mode, 2); }

        static string NameAt(int index)
        {
            var b = EngineLoop.BuildScenes;
            if (index >= 0 && index < b.Count) return b[index];
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the build settings.");
            return null;
        }

        static AsyncOperation Load(string name, LoadSceneMode mode, int frames)
        {
            if (name == null) return null;
            if (name.Length == 0) { Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1"); return null; }
            // In this stub a name that is not in BuildScenes still loads, as an empty scene with
            // build index -1. Unity logs an error and loads nothing for a scene that is not in the
            // build settings.
            var s = NewScene(name, EngineLoop.BuildScenes.IndexOf(name), false);
            s_loaded.Add(s);
            var op = new AsyncOperation();
            s_pending.Add(new Op { op = op, scene = s, mode = mode, frames = frames });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var s = Lookup(scene.handle);
            if (s == null || !s.loaded || s == s_ddol) { Debug.LogError("Scene to unload is invalid"); return null; }
            if (s_loaded.Count(d => d.loaded) <= 1) { Debug.LogWarning("Unloading the last loaded scene " + s.name + " is not supported."); return null; }
            s.loaded = false;
            var op = new AsyncOperation();
            s_pending.Add(new Op { op = op, scene = s, unload = true, frames = 1 });
            return op;
        }

        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                var p = s_pending[0];
                if (p.frames > 0)
                {
                    p.frames--;
                    p.op.m_progress = p.unload ? 0.5f : p.frames > 0 ? 0.45f : 0.9f;
                    if (p.frames > 0) break;
                }
                if (!p.unload && !p.op.allowSceneActivation) break;
                s_pending.RemoveAt(0);
                if (p.unload) Unload(p.scene);
                else
                {
                    p.scene.loaded = true;
                    if (p.mode == LoadSceneMode.Single || s_active == null) SetActive(p.scene);
                    if (p.mode == LoadSceneMode.Single)
                        foreach (var other in s_loaded.ToArray()) if (other != p.scene && s_pending.All(q => q.scene != other)) Unload(other);
                    sceneLoaded?.Invoke(new Scene(p.scene.handle), p.mode);
                }
                p.op.Complete();
            }
        }

        static void Unload(SceneData s)
        {
            if (!s_all.ContainsKey(s.handle)) return;
            s.loaded = false;
            EngineLoop.DestroyRoots(s.roots.ToArray());
            s_loaded.Remove(s);
            if (s_active == s)
            {
                s_active = null;
                var next = s_loaded.FirstOrDefault(d => d.loaded);
                if (next != null) SetActive(next);
            }
            sceneUnloaded?.Invoke(new Scene(s.handle));
            s_all.Remove(s.handle);
        }
    }
}
