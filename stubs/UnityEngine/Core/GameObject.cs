// Stand-in for Unity's GameObject (not the engine): components, activation, tags, lookup and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal SceneData m_scene;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneManager.CreationScene) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, SceneData scene)
        {
            m_name = name ?? "";
            m_transform = new Transform();
            Attach(m_transform);
            if (scene != null) SceneManager.AddRoot(this, scene);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is kept as a tag here, while Unity throws when a tag not defined in its tag
        /// manager is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_active || m_destroyed) return false;
                var p = m_transform.m_parent;
                return p != null ? p.m_go.activeInHierarchy : m_scene != null;
            }
        }
        public Scene scene { get { var r = m_transform.root.m_go.m_scene; return r != null ? new Scene(r.handle) : default; } }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy) EngineLoop.ActivationChanged(this, !was);
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.Register(mb);
        }

        internal void SetTransform(Transform t) { m_transform = t; m_components[0] = t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType.IsInstanceOfType(m_transform) ? m_transform : Transform.Replace(this, componentType);
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            Serial.FillNulls(c);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) EngineLoop.Wake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }

        internal bool Gather(Type type, int dir, bool inactive, bool first, IList res)
        {
            if (dir == 2)
            {
                for (var t = m_transform; t != null; t = t.m_parent)
                    if ((inactive || t.m_go.activeInHierarchy) && t.m_go.GatherOwn(type, first, res)) return true;
                return false;
            }
            if (dir == 1 && !inactive && !activeInHierarchy) return false;
            if (GatherOwn(type, first, res)) return true;
            if (dir == 1)
                foreach (var ch in m_transform.m_children)
                    if (ch.m_go.Gather(type, 1, inactive, first, res)) return true;
            return false;
        }

        bool GatherOwn(Type type, bool first, IList res)
        {
            foreach (var c in m_components)
                if (type.IsInstanceOfType(c)) { res.Add(c); if (first) return true; }
            return false;
        }

        T One<T>(int dir, bool inactive) { var l = new List<T>(); Gather(typeof(T), dir, inactive, true, l); return l.Count > 0 ? l[0] : default; }
        T[] All<T>(int dir, bool inactive) { var l = new List<T>(); Gather(typeof(T), dir, inactive, false, l); return l.ToArray(); }
        Component OneT(Type t, int dir, bool inactive) { var l = new List<Component>(); Gather(t, dir, inactive, true, l); return l.Count > 0 ? l[0] : null; }
        Component[] AllT(Type t, int dir, bool inactive) { var l = new List<Component>(); Gather(t, dir, inactive, false, l); return EngineLoop.Typed(l, t); }

        public T[] GetComponents<T>() { return All<T>(0, true); }
        public void GetComponents<T>(List<T> results) { results.Clear(); Gather(typeof(T), 0, true, false, results); }
        public Component[] GetComponents(Type type) { return AllT(type, 0, true); }
        public T GetComponentInChildren<T>() { return One<T>(1, false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return One<T>(1, includeInactive); }
        public Component GetComponentInChildren(Type type) { return OneT(type, 1, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return OneT(type, 1, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return All<T>(1, false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return All<T>(1, includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); Gather(typeof(T), 1, includeInactive, false, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return AllT(type, 1, includeInactive); }
        public T GetComponentInParent<T>() { return One<T>(2, false); }
        public T GetComponentInParent<T>(bool includeInactive) { return One<T>(2, includeInactive); }
        public Component GetComponentInParent(Type type) { return OneT(type, 2, false); }
        public Component GetComponentInParent(Type type, bool includeInactive) { return OneT(type, 2, includeInactive); }
        public T[] GetComponentsInParent<T>() { return All<T>(2, false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return All<T>(2, includeInactive); }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); Gather(typeof(T), 2, includeInactive, false, results); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return AllT(type, 2, includeInactive); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = m_transform; t != null; t = t.m_parent) any |= t.m_go.Send(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object value)
        {
            bool any = Send(methodName, value);
            foreach (var ch in m_transform.m_children.ToArray()) any |= ch.m_go.Broadcast(methodName, value);
            return any;
        }

        internal bool Send(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (var c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed) any |= EngineLoop.CallNamed(mb, methodName, value);
            return any;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // A Cylinder gets a MeshCollider here, where Unity gives it a CapsuleCollider.
            string collider = type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule ? "CapsuleCollider" : type == PrimitiveType.Cube ? "BoxCollider" : "MeshCollider";
            // Each component is added only when a type of that name exists in this assembly, and
            // no mesh or material is set on it, while Unity's primitives come with both.
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                if (t != null) go.AddComponent(t);
            }
            return go;
        }

        public static GameObject Find(string name)
        {
            foreach (var s in SceneManager.AllScenes())
                foreach (var root in s.roots)
                {
                    if (!root.activeInHierarchy) continue;
                    if (name.Contains("/"))
                    {
                        string path = name.TrimStart('/');
                        int cut = path.IndexOf('/');
                        if (root.name != (cut < 0 ? path : path.Substring(0, cut))) continue;
                        var t = cut < 0 ? root.transform : root.transform.Find(path.Substring(cut + 1));
                        if (t != null && t.m_go.activeInHierarchy) return t.m_go;
                    }
                    else
                    {
                        var hit = root.FirstActive(g => g.name == name);
                        if (hit != null) return hit;
                    }
                }
            return null;
        }

        internal GameObject FirstActive(Func<GameObject, bool> match)
        {
            if (!activeInHierarchy) return null;
            if (match(this)) return this;
            foreach (var ch in m_transform.m_children)
            {
                var hit = ch.m_go.FirstActive(match);
                if (hit != null) return hit;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var res = new List<GameObject>();
            foreach (var s in SceneManager.AllScenes())
                foreach (var root in s.roots) root.FirstActive(g => { if (g.tag == tag) res.Add(g); return false; });
            return res.ToArray();
        }
    }
}
