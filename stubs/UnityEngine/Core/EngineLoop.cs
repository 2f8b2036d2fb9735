// The stand-in's host loop (not part of Unity's API): life cycle by reflection, frames with a fixed step, destroys and scene loads; driven by the start program and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
            public int Order;
        }

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Messages> s_msgs = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object obj, double due)> s_destroyQueue = new List<(Object, double)>();
        internal static readonly List<ScriptableObject> s_assets = new List<ScriptableObject>();
        static readonly Comparer<MonoBehaviour> s_order = Comparer<MonoBehaviour>.Create((a, b) =>
        {
            int c = Msg(a.GetType()).Order.CompareTo(Msg(b.GetType()).Order);
            return c != 0 ? c : a.m_id.CompareTo(b.m_id);
        });
        static bool s_inFrame;

        public static readonly List<string> BuildScenes = new List<string>();
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        public static event Action OnUpdate, OnLateUpdate, OnFixedUpdate;

        public static void Reset()
        {
            DestroyRoots(SceneManager.AllScenes().SelectMany(s => s.roots).ToArray());
            foreach (var so in s_assets.ToArray()) DestroyNow(so);
            s_behaviours.Clear();
            s_pendingStart.Clear();
            s_destroyQueue.Clear();
            s_assets.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.Reset();
            Resources.Clear();
            PlayerPrefs.Clear();
            Input.Reset();
            Time.Reset();
            Screen.Reset();
            QuitRequested = false;
            s_quitSent = false;
            Debug.unityLogger.logEnabled = true;
            Social.Active = null;
            Application.systemLanguage = SystemLanguage.English;
        }

        public static void RunRuntimeInitializeMethods(Assembly assembly)
        {
            int[] rank = { 4, 3, 1, 2, 0 };
            var found = new List<(int, MethodInfo)>();
            foreach (var t in assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && m.GetParameters().Length == 0) found.Add((rank[(int)a.loadType], m));
                }
            }
            // Every such method runs in this one call, ordered by load type, while Unity calls
            // each load type at its own point of startup, some before and some after the first
            // scene loads.
            foreach (var (_, m) in found.OrderBy(f => f.Item1)) Call(m, null);
        }

        public static void Frame()
        {
            if (s_inFrame) throw new InvalidOperationException("EngineLoop.Frame is not re-entrant.");
            s_inFrame = true;
            try
            {
                Time.BeginFrame(FrameTime);
                Input.BeginFrame();
                RunStarts();
                for (int steps = 0; Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-9; steps++)
                {
                    // After 20 fixed steps in one frame, the fixed clock jumps to the frame time
                    // and any further due steps are dropped, whereas Unity limits the catch-up
                    // through Time.maximumDeltaTime.
                    if (steps >= 20) { Time.s_fixedTime = Time.s_time; break; }
                    Time.s_fixedTime += Time.fixedDeltaTime;
                    Time.s_inFixed = true;
                    try
                    {
                        RunStarts();
                        Each(m => m.FixedUpdate);
                        OnFixedUpdate?.Invoke();
                        Coroutines.Pass(Coroutines.Fixed);
                    }
                    finally { Time.s_inFixed = false; }
                }
                RunStarts();
                Each(m => m.Update);
                OnUpdate?.Invoke();
                Invokes.Run();
                Coroutines.Pass(Coroutines.Update);
                Each(m => m.LateUpdate);
                OnLateUpdate?.Invoke();
                Coroutines.Pass(Coroutines.End);
                var due = new List<Object>();
                s_destroyQueue.RemoveAll(d => { bool now = d.due <= Time.s_time + 1e-9; if (now) due.Add(d.obj); return now; });
                foreach (var obj in due) DestroyNow(obj);
                SceneManager.ProcessPending();
            }
            finally { s_inFrame = false; }
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int n = 0; n < maxFrames && !QuitRequested; n++)
            {
                if (done()) return true;
                Frame();
            }
            if (QuitRequested) Quit();
            return done();
        }

        static bool s_quitSent;
        static void Quit()
        {
            if (s_quitSent) return;
            s_quitSent = true;
            foreach (var mb in Active()) Call(Msg(mb.GetType()).OnApplicationQuit, mb);
            PlayerPrefs.Save();
        }

        internal static void RequestQuit() { QuitRequested = true; }

        static IEnumerable<MonoBehaviour> Active() { return s_behaviours.ToArray().Where(mb => !mb.m_destroyed && mb.m_go.activeInHierarchy); }

        static void Each(Func<Messages, MethodInfo> pick)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!mb.m_on || !mb.m_started || mb.m_destroyed) continue;
                var m = pick(Msg(mb.GetType()));
                if (m != null) Call(m, mb);
            }
        }

        static void RunStarts()
        {
            while (s_pendingStart.Count > 0)
            {
                var batch = s_pendingStart.ToArray();
                s_pendingStart.Clear();
                Array.Sort(batch, s_order);
                foreach (var mb in batch)
                {
                    mb.m_startQueued = false;
                    if (!mb.m_on || mb.m_started) continue;
                    mb.m_started = true;
                    var start = Msg(mb.GetType()).Start;
                    if (start != null && Call(start, mb) is System.Collections.IEnumerator e) mb.StartCoroutine(e);
                }
            }
        }

        static Messages Msg(Type t)
        {
            if (s_msgs.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                Update = FindMethod(t, "Update", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0), LateUpdate = FindMethod(t, "LateUpdate", 0),
                OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0), OnApplicationQuit = FindMethod(t, "OnApplicationQuit", 0),
                Order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0,
            };
            s_msgs[t] = m;
            return m;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args) { found = m; break; }
                if (found != null) break;
            }
            return s_methods[key] = found;
        }

        // A message taking the value if one is given, else one taking none; failing that, the other kind.
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            int args = value == null ? 0 : 1;
            return FindMethod(type, name, args) ?? FindMethod(type, name, 1 - args);
        }

        internal static object Call(MethodInfo m, object target, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static bool CallNamed(MonoBehaviour mb, string name, object value)
        {
            var m = FindMessage(mb.GetType(), name, value);
            if (m == null) return false;
            if (m.GetParameters().Length == 0) Call(m, mb);
            else Call(m, mb, value);
            return true;
        }

        internal static void CallAll(GameObject go, string name, bool subtree)
        {
            go.Send(name, null);
            if (subtree) foreach (var ch in go.transform.m_children.ToArray()) CallAll(ch.m_go, name, true);
        }

        internal static void Register(MonoBehaviour mb)
        {
            int i = s_behaviours.BinarySearch(mb, s_order);
            s_behaviours.Insert(i < 0 ? ~i : i, mb);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken && !mb.m_destroyed && mb.m_go.activeInHierarchy)
            {
                mb.m_awoken = true;
                Call(Msg(mb.GetType()).Awake, mb);
            }
            UpdateEnabled(mb);
        }

        internal static void UpdateEnabled(MonoBehaviour mb)
        {
            bool on = mb.m_awoken && mb.m_enabled && !mb.m_destroyed && mb.m_go != null && mb.m_go.activeInHierarchy;
            if (on == mb.m_on) return;
            mb.m_on = on;
            if (on)
            {
                if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; s_pendingStart.Add(mb); }
                Call(Msg(mb.GetType()).OnEnable, mb);
            }
            else Call(Msg(mb.GetType()).OnDisable, mb);
        }

        internal static void WakeAsset(ScriptableObject so)
        {
            so.m_awoken = true;
            Call(FindMethod(so.GetType(), "Awake", 0), so);
            Call(FindMethod(so.GetType(), "OnEnable", 0), so);
        }

        static void Subtree(GameObject go, List<GameObject> list, bool activeOnly)
        {
            list.Add(go);
            foreach (var ch in go.transform.m_children)
                if (!activeOnly || ch.m_go.m_active) Subtree(ch.m_go, list, activeOnly);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            var list = new List<GameObject>();
            Subtree(go, list, true);
            var mbs = Behaviours(list);
            // Objects switched on together wake in script execution order, then hierarchy order.
            if (nowActive) mbs = mbs.OrderBy(mb => Msg(mb.GetType()).Order).ToList();
            foreach (var mb in mbs)
            {
                if (mb.m_destroyed) continue;
                if (nowActive) Wake(mb);
                else { UpdateEnabled(mb); Coroutines.StopWhere(co => co.m_owner == mb); }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) { s_destroyQueue.Add((obj, Time.s_time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || obj.m_dying) return;
            obj.m_dying = true;
            switch (obj)
            {
                case GameObject go:
                    var list = new List<GameObject>();
                    Subtree(go, list, false);
                    foreach (var g in list) g.m_dying = true;
                    var mbs = Behaviours(list);
                    foreach (var mb in mbs) { mb.m_dying = true; SwitchOff(mb); }
                    foreach (var mb in mbs) Forget(mb);
                    if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                    else SceneManager.RemoveRoot(go);
                    foreach (var g in list)
                    {
                        foreach (var c in g.m_components) c.m_destroyed = true;
                        g.m_destroyed = true;
                    }
                    break;
                case Transform _:
                    obj.m_dying = false;
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m)
                    {
                        SwitchOff(m);
                        Forget(m);
                    }
                    c.m_go.m_components.Remove(c);
                    c.m_destroyed = true;
                    break;
                case ScriptableObject so:
                    if (so.m_awoken)
                    {
                        Call(FindMethod(so.GetType(), "OnDisable", 0), so);
                        Call(FindMethod(so.GetType(), "OnDestroy", 0), so);
                    }
                    s_assets.Remove(so);
                    so.m_destroyed = true;
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        // Closing scenes disable every behaviour in them before any is destroyed, as Unity does.
        internal static void DestroyRoots(GameObject[] roots)
        {
            var list = new List<GameObject>();
            foreach (var root in roots) Subtree(root, list, false);
            foreach (var mb in Behaviours(list))
                if (!mb.m_dying) SwitchOff(mb);
            foreach (var root in roots) DestroyNow(root);
        }

        static List<MonoBehaviour> Behaviours(List<GameObject> list) { return list.SelectMany(g => g.m_components.OfType<MonoBehaviour>()).ToList(); }

        static void SwitchOff(MonoBehaviour mb)
        {
            if (!mb.m_on) return;
            mb.m_on = false;
            Call(Msg(mb.GetType()).OnDisable, mb);
        }

        static void Forget(MonoBehaviour mb)
        {
            Coroutines.StopWhere(co => co.m_owner == mb);
            Invokes.Cancel(mb, null);
            if (mb.m_awoken) Call(Msg(mb.GetType()).OnDestroy, mb);
            int i = s_behaviours.BinarySearch(mb, s_order);
            if (i >= 0) s_behaviours.RemoveAt(i);
        }

        internal static T[] Typed<T>(List<T> list, Type type) where T : Object
        {
            var arr = (T[])Array.CreateInstance(typeof(T).IsAssignableFrom(type) ? type : typeof(T), list.Count);
            list.CopyTo(arr);
            return arr;
        }

        internal static List<Object> FindAll(Type type, bool inactive, bool first)
        {
            var res = new List<Object>();
            foreach (var so in s_assets)
                if (!so.m_destroyed && type.IsInstanceOfType(so)) { res.Add(so); if (first) return res; }
            foreach (var s in SceneManager.AllScenes())
                foreach (var root in s.roots)
                {
                    var list = new List<GameObject>();
                    Subtree(root, list, !inactive);
                    foreach (var g in list)
                    {
                        if (!inactive && !g.activeInHierarchy) continue;
                        if (type.IsInstanceOfType(g)) res.Add(g);
                        foreach (var c in g.m_components) if (type.IsInstanceOfType(c)) res.Add(c);
                        if (first && res.Count > 0) return res;
                    }
                }
            return res;
        }
    }
}
