// Stand-in for Unity's MonoBehaviour and yield instructions (not the engine): coroutines and Invoke, run by the stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_on, m_started, m_startQueued;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.FindMessage(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, e, methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) Coroutines.Finish(routine, false); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.StopWhere(c => c.m_owner == this && c.m_root == routine); }
        public void StopCoroutine(string methodName) { Coroutines.StopWhere(c => c.m_owner == this && c.m_method == methodName); }

        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        /// <summary>
        /// A repeat rate of zero or less gives a single call here, as Invoke does, because
        /// Invokes.Run repeats only for a positive rate; Unity instead throws when the repeat rate
        /// is that small.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
        public bool IsInvoking() { return Invokes.Has(this, null); }
        public bool IsInvoking(string methodName) { return Invokes.Has(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal double m_until;
        internal long m_pass;
        internal int m_frame;
        internal bool m_done;
        internal List<Coroutine> m_waiters;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0) m_until = Time.s_realtime + waitTime;
                if (Time.s_realtime < m_until - 1e-9) return true;
                m_until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        Action<AsyncOperation> m_completed;

        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : m_progress; } }
        /// <summary>
        /// Stored only and read by nothing here, whereas Unity uses it to order queued asynchronous
        /// operations.
        /// </summary>
        public int priority { get; set; }
        /// <summary>
        /// Stored only: Complete finishes the operation whatever this holds. In Unity, setting it
        /// to false on a scene load holds progress at 0.9 and keeps isDone false until it is set
        /// back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_done) value(this); else m_completed += value; }
            remove { m_completed -= value; }
        }

        internal void Complete()
        {
            m_done = true;
            m_progress = 1f;
            m_completed?.Invoke(this);
        }
    }

    internal static class Coroutines
    {
        internal const int Fixed = 0, Update = 1, End = 2;
        static readonly List<Coroutine> s_all = new List<Coroutine>();
        static long s_pass;

        internal static void Clear() { s_all.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started because the routine is null."); return null; }
            if (owner.m_destroyed || owner.m_go == null || !owner.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            co.m_stack.Push(routine);
            s_all.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0) { Finish(co, true); return; }
                var e = co.m_stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co, false); return; }
                if (co.m_done) return;
                if (!moved) { co.m_stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator inner) { co.m_stack.Push(inner); continue; }
                if (y is Coroutine child && child != co)
                {
                    if (child.m_done) continue;
                    (child.m_waiters ?? (child.m_waiters = new List<Coroutine>())).Add(co);
                }
                co.m_wait = y;
                co.m_pass = s_pass;
                co.m_frame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_until = Time.s_time + w.m_Seconds;
                return;
            }
        }

        internal static void Finish(Coroutine co, bool resumeWaiters)
        {
            if (co.m_done) return;
            co.m_done = true;
            s_all.Remove(co);
            if (resumeWaiters && co.m_waiters != null)
                foreach (var w in co.m_waiters)
                    if (!w.m_done && w.m_wait == co) Step(w);
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (var co in s_all.FindAll(match)) Finish(co, false);
        }

        static bool Ready(Coroutine co, int phase)
        {
            if (co.m_pass >= s_pass) return false;
            bool nextFrame = phase == Update && co.m_frame < Time.frameCount;
            switch (co.m_wait)
            {
                case WaitForFixedUpdate _: return phase == Fixed;
                case WaitForEndOfFrame _: return phase == End;
                case Coroutine _: return false;
                case WaitForSeconds _: return nextFrame && Time.s_time >= co.m_until - 1e-9;
                case AsyncOperation op: return nextFrame && op.isDone;
                default: return nextFrame;
            }
        }

        internal static void Pass(int phase)
        {
            s_pass++;
            if (phase == Fixed && !s_all.Exists(co => co.m_wait is WaitForFixedUpdate)) return;
            foreach (var co in s_all.ToArray())
                if (!co.m_done && Ready(co, phase)) Step(co);
        }
    }

    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour mb; public string name; public double due; public float rate; public bool dead; }
        static readonly List<Entry> s_all = new List<Entry>();

        internal static void Clear() { s_all.Clear(); }
        internal static void Add(MonoBehaviour mb, string name, float time, float rate)
        {
            s_all.Add(new Entry { mb = mb, name = name, due = Time.s_time + time, rate = rate });
        }
        internal static void Cancel(MonoBehaviour mb, string name)
        {
            foreach (var e in s_all) if (e.mb == (object)mb && (name == null || e.name == name)) e.dead = true;
            s_all.RemoveAll(e => e.dead);
        }
        internal static bool Has(MonoBehaviour mb, string name) { return s_all.Exists(e => e.mb == (object)mb && (name == null || e.name == name)); }

        internal static void Run()
        {
            foreach (var e in s_all.ToArray())
            {
                if (e.dead || Time.s_time < e.due - 1e-9) continue;
                if (e.mb.m_destroyed) { e.dead = true; continue; }
                if (e.rate > 0f) e.due = Math.Max(e.due + e.rate, Time.s_time);
                else e.dead = true;
                var m = EngineLoop.FindMethod(e.mb.GetType(), e.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
                else EngineLoop.Call(m, e.mb);
            }
            s_all.RemoveAll(e => e.dead);
        }
    }
}
