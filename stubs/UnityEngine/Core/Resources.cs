// Stand-in for Unity's Resources and TextAsset (not the engine): data shipped as <BaseDirectory>/Resources/<path>.json|.txt|.bytes; art gets a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_bytes = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        public byte[] bytes { get { return m_bytes; } }
        public string text { get { using (var r = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public override string ToString() { return text; }

        internal static TextAsset FromFile(string file) { return new TextAsset { m_bytes = File.ReadAllBytes(file), name = Path.GetFileNameWithoutExtension(file) }; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExt = { ".txt", ".json", ".bytes", ".csv", ".xml" };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Clear() { s_cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (s_cache.TryGetValue(key, out var o) && o != null) return o;
            o = Create(path, systemTypeInstance);
            if (o != null) s_cache[key] = o;
            return o;
        }

        static Object Create(string path, Type type)
        {
            string file = Path.Combine(Root, path), name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract || !File.Exists(file + ".json")) return null;
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                so.name = name;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), so);
                Serial.FillNulls(so);
                EngineLoop.WakeAsset(so);
                return so;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var hit = s_textExt.Select(e => file + e).FirstOrDefault(File.Exists);
                return hit != null ? TextAsset.FromFile(hit) : null;
            }
            // In this stub a GameObject is made for any path, even when no file exists. Unity
            // returns null when nothing is found at the path.
            if (type == typeof(GameObject)) return new GameObject(name, (SceneData)null);
            // In this stub, and on the Serial.Create path below, a placeholder is returned even
            // when no file exists. Unity returns null for a missing resource.
            if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : new GameObject(name, (SceneData)null).AddComponent(type);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var obj = (Object)Serial.Create(type);
            obj.name = name;
            return obj;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')).Distinct()
                .Select(p => Load(p, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // In this stub the load runs at once and the request is complete before it is
            // returned, unlike Unity, where the request finishes on a later frame.
            var r = new ResourceRequest { asset = Load(path, type) };
            r.Complete();
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // In this stub nothing is unloaded and the operation is already complete when it is
            // returned. Unity frees assets that nothing references.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var all = EngineLoop.FindAll(type, true, false);
            foreach (var o in s_cache.Values)
            {
                if (!Object.IsNull(o) && type.IsInstanceOfType(o) && !all.Contains(o)) all.Add(o);
                if (o is GameObject go)
                    foreach (var c in go.GetComponentsInChildren(typeof(Component), true)) if (type.IsInstanceOfType(c) && !all.Contains(c)) all.Add(c);
            }
            return EngineLoop.Typed(all, type);
        }
    }
}
