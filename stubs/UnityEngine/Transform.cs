// Stand-in for the engine's UnityEngine.Transform: the parent/children tree, path Find, and local/world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's local position, rotation and scale together with its parent and
    /// children lists. World position, rotation and scale are worked out on every read by walking
    /// up the parent chain, and the world setters convert back to local values through the parent.
    /// SetParent moves the transform from one children list to another, keeps its world pose when
    /// asked to, and reports the move through EngineLoop.Reparented.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                p = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p) + t.m_LocalPosition;
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        // --- tree ---
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't make a transform a child of itself or of its children"); return; }
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineLoop.Reparented(m_GameObject);
        }

        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public int GetChildCount() { return m_Children.Count; }
        public Transform GetChild(int index) { return m_Children[index]; }
        public void DetachChildren()
        {
            foreach (Transform c in m_Children.ToArray()) c.SetParent(null, true);
        }
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent) if (t == parent) return true;
            return false;
        }

        /// <summary>A descendant by path ("a/b/c"), inactive ones included.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part == "") continue;
                Transform next = null;
                foreach (Transform c in t.m_Children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }
}
