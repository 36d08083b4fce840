// Stand-in for Unity's UnityEngine.Transform and UnityEngine.RectTransform: local/world position, rotation and
// scale, the parent/child hierarchy (SetParent keeps the world pose by default), sibling order, Find by name or
// "a/b" path, and `foreach (Transform child in transform)`.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        // ---- local pose ----
        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value.Normalized(); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        // ---- world pose (translation * rotation * scale chain) ----
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = (m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value).Normalized();
        }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        /// <summary>
        /// World points come from position, rotation and lossyScale applied in turn. Unity's
        /// TransformPoint uses the full localToWorldMatrix. The two agree unless a rotated
        /// transform sits under a non-uniformly scaled parent: there Unity's matrix carries a shear
        /// that this chain cannot express.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
        }

        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p)) p = null;
            if (ReferenceEquals(p, m_Parent) || m_GameObject == null) return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: cannot make '" + name + "' a child of its own descendant '" + p.name + "'");
                return;
            }
            GameObject go = m_GameObject;
            bool wasRunning = go.IsRunning;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SceneData oldScene = go.SceneOf();
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else oldScene?.roots.Remove(go);
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); go.m_Scene = null; }
            else { go.m_Scene = oldScene; oldScene?.roots.Add(go); }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x != 0f ? ws.x / ps.x : ws.x, ps.y != 0f ? ws.y / ps.y : ws.y, ps.z != 0f ? ws.z / ps.z : ws.z);
            }
            bool nowRunning = go.IsRunning;
            if (!wasRunning && nowRunning) Engine.ActivateTree(go);
            else if (wasRunning && !nowRunning) Engine.DeactivateTree(go);
        }

        public int GetSiblingIndex()
        {
            if (m_Parent != null) return m_Parent.m_Children.IndexOf(this);
            SceneData s = m_GameObject.m_Scene;
            return s != null ? s.roots.IndexOf(m_GameObject) : 0;
        }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null) Move(m_Parent.m_Children, this, index);
            else if (m_GameObject.m_Scene != null) Move(m_GameObject.m_Scene.roots, m_GameObject, index);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        static void Move<T>(List<T> list, T item, int index)
        {
            if (!list.Remove(item)) return;
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, item);
        }

        // Direct children by name; "a/b" walks down a path.
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.m_Children)
                    if (!c.m_Destroyed && c.m_GameObject.m_GoName == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return ReferenceEquals(cur, this) ? null : cur;
        }

        public IEnumerator GetEnumerator() => new Enumerator(this);
        // Like Unity's: walks children by index, so a child removed while walking shifts the rest.
        sealed class Enumerator : IEnumerator
        {
            readonly Transform outer;
            int currentIndex = -1;
            public Enumerator(Transform outer) { this.outer = outer; }
            public object Current => outer.GetChild(currentIndex);
            public bool MoveNext() => ++currentIndex < outer.childCount;
            public void Reset() => currentIndex = -1;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        // anchors are taken as a point, so the rect size is sizeDelta
        public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
    }
}
