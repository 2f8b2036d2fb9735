// Stand-in for Unity's serialized-field rules and Instantiate (not the engine): which fields Unity keeps, and cloning a GameObject tree with references into it remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Serial
    {
        static readonly Assembly s_stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_saved = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_copied = new Dictionary<Type, FieldInfo[]>();

        static bool IsBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            return IsCustom(t);
        }

        static bool IsElement(Type e) { return !e.IsArray && !IsList(e) && IsSerializable(e); }

        internal static bool IsCustom(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Assembly == s_stubs && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool Plain(FieldInfo f)
        {
            return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        internal static FieldInfo[] Saved(Type type)
        {
            if (s_saved.TryGetValue(type, out var r)) return r;
            return s_saved[type] = Levels(type).SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => Plain(f) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)).ToArray();
        }

        static FieldInfo[] Copied(Type type)
        {
            if (s_copied.TryGetValue(type, out var r)) return r;
            return s_copied[type] = Levels(type).SelectMany(t => t.Assembly != s_stubs ? Saved(t).Where(f => f.DeclaringType == t)
                : t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => Plain(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType))).ToArray();
        }

        static IEnumerable<Type> Levels(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; !IsBase(t); t = t.BaseType) chain.Insert(0, t);
            return chain;
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            var ctor = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor != null)
            {
                try { return ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray()); }
                catch (TargetInvocationException) { }
            }
            var o = RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object uo) { uo.NewId(); uo.m_name = ""; }
            return o;
        }

        internal static void FillNulls(object obj, int depth = 0)
        {
            // Filling stops after eight levels of nesting (depths 0 to 7). Unity's serializer goes
            // ten levels deep before it stops.
            if (depth > 7) return;
            foreach (var f in Saved(obj.GetType()))
            {
                var t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum) continue;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Create(t);
                    f.SetValue(obj, v);
                }
                if (!(v is string) && !(v is IList) && !t.IsValueType) FillNulls(v, depth + 1);
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Copied(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType)
            {
                if (IsCustom(t) && t.Assembly != s_stubs) CopyFields(v, v, map);
                return v;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a && a.Rank == 1)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var item in (IList)v) n.Add(CopyValue(item, map));
                return n;
            }
            if (!IsCustom(t)) return v;
            var c = Create(t);
            map[v] = c;
            CopyFields(v, c, map);
            return c;
        }
    }

    // A copied component that keeps more than its fields remaps itself once the tree is copied.
    internal interface ICloned
    {
        void OnCloned(Func<object, object> map);
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool posed, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.m_go;
            if (srcGo == null)
            {
                var copy = original is ScriptableObject ? (Object)Serial.Create(original.GetType()) : (Object)original.MemberwiseCloneObject();
                map[original] = copy;
                Serial.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) EngineLoop.WakeAsset(so);
                return copy;
            }
            var go = CloneTree(srcGo, map);
            var pairs = map.ToArray();
            foreach (var pair in pairs)
                if (pair.Key is Component c) Serial.CopyFields(c, pair.Value, map);
            foreach (var pair in pairs)
                if (pair.Value is ICloned copy) copy.OnCloned(o => o != null && map.TryGetValue(o, out var m) ? m : o);
            go.m_name = srcGo.m_name + "(Clone)";
            var t = go.transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
                if (worldStays) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            }
            else SceneManager.AddRoot(go, SceneManager.CreationScene);
            if (posed) { t.position = pos; t.rotation = rot; }
            if (go.activeInHierarchy) EngineLoop.ActivationChanged(go, true);
            return original is Component ? (Object)map[original] : go;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_name, (SceneData)null) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            go.m_active = src.m_active;
            var st = src.transform;
            var t = st.GetType() == typeof(Transform) ? go.transform : Transform.Replace(go, st.GetType());
            t.m_pos = st.m_pos; t.m_rot = st.m_rot; t.m_scale = st.m_scale;
            map[src] = go;
            map[st] = t;
            foreach (var c in src.m_components)
            {
                if (c == st) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                go.Attach(n);
                map[c] = n;
            }
            foreach (var ch in st.m_children)
            {
                var cg = CloneTree(ch.m_go, map);
                cg.transform.m_parent = t;
                t.m_children.Add(cg.transform);
            }
            return go;
        }
    }
}
