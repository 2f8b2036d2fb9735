// Stand-in for Unity's Transform (not the engine): hierarchy and local/world pose.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_pos;
        internal Quaternion m_rot = Quaternion.identity;
        internal Vector3 m_scale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        protected internal Transform() { }

        public bool hasChanged { get; set; } = true;
        public Vector3 localPosition { get { return m_pos; } set { m_pos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_rot; } set { m_rot = value; hasChanged = true; } }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_parent != null ? m_parent.TransformPoint(m_pos) : m_pos; }
            set { localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return m_parent != null ? m_parent.rotation * m_rot : m_rot; }
            set { localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_scale) : m_scale; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get { var m = Matrix4x4.TRS(m_pos, m_rot, m_scale); return m_parent != null ? m_parent.localToWorldMatrix * m : m; }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 position)
        {
            var v = m_rot * Vector3.Scale(m_scale, position) + m_pos;
            return m_parent != null ? m_parent.TransformPoint(v) : v;
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var v = m_parent != null ? m_parent.InverseTransformPoint(position) : position;
            return Div(Quaternion.Inverse(m_rot) * (v - m_pos), m_scale);
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
        public Vector3 TransformVector(Vector3 vector)
        {
            var v = m_rot * Vector3.Scale(m_scale, vector);
            return m_parent != null ? m_parent.TransformVector(v) : v;
        }
        public Vector3 InverseTransformVector(Vector3 vector)
        {
            var v = m_parent != null ? m_parent.InverseTransformVector(vector) : vector;
            return Div(Quaternion.Inverse(m_rot) * v, m_scale);
        }

        static Vector3 Div(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation; }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_rot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = m_rot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.m_parent) if (t == parent) return true;
            return false;
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot set the parent of " + name + " to one of its own children."); return; }
            Vector3 wp = position, ls = lossyScale;
            Quaternion wr = rotation;
            bool was = m_go.activeInHierarchy;
            var old = m_parent;
            if (old != null) old.m_children.Remove(this);
            else SceneManager.RemoveRoot(m_go);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            else SceneManager.AddRoot(m_go, old != null ? old.root.m_go.m_scene : SceneManager.CreationScene);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p != null ? Div(ls, p.lossyScale) : ls;
            }
            hasChanged = true;
            EngineLoop.CallAll(m_go, "OnTransformParentChanged", true);
            if (old != null) EngineLoop.CallAll(old.m_go, "OnTransformChildrenChanged", false);
            if (p != null) EngineLoop.CallAll(p.m_go, "OnTransformChildrenChanged", false);
            if (was != m_go.activeInHierarchy) EngineLoop.ActivationChanged(m_go, !was);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform hit = null;
                foreach (var c in t.m_children) if (c.name == part) { hit = c; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }

        public int GetSiblingIndex() { return m_parent != null ? m_parent.m_children.IndexOf(this) : m_go.m_scene != null ? m_go.m_scene.roots.IndexOf(m_go) : 0; }
        public void SetSiblingIndex(int index)
        {
            if (m_parent != null) Move(m_parent.m_children, this, index);
            else if (m_go.m_scene != null) Move(m_go.m_scene.roots, m_go, index);
        }
        static void Move<T>(List<T> list, T item, int index) { list.Remove(item); list.Insert(Mathf.Clamp(index, 0, list.Count), item); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        internal static Transform Replace(GameObject go, System.Type type)
        {
            var old = go.transform;
            var t = (Transform)System.Activator.CreateInstance(type, true);
            t.m_pos = old.m_pos; t.m_rot = old.m_rot; t.m_scale = old.m_scale;
            t.m_parent = old.m_parent;
            t.m_children = old.m_children;
            foreach (var c in t.m_children) c.m_parent = t;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
            t.m_go = go;
            go.SetTransform(t);
            old.m_destroyed = true;
            return t;
        }
    }
}
