// Stand-in for Unity's UnityEngine.GameObject: a named node holding a Transform and components, with
// activeSelf/activeInHierarchy (OnEnable/OnDisable cascade), layer, tag, GetComponent* and AddComponent.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal int m_Layer;
        internal string m_Tag = "Untagged";
        internal string m_GoName = "";
        internal SceneData m_Scene;         // meaningful for root objects only; null = asset (prefab template)

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            m_GoName = name ?? "";
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Engine.RegisterGameObject(this, rect ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        // used by Instantiate: no transform yet, no scene
        internal GameObject(bool bare) { }

        internal override string GetNameInternal() => m_GoName;
        internal override void SetNameInternal(string value) => m_GoName = value ?? "";

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public Scene scene => new Scene(SceneOf());
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        /// <summary>
        /// This stub stores any int, while Unity accepts only layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        /// <summary>
        /// This stub stores any string, while Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }

        internal SceneData SceneOf()
        {
            Transform t = m_Transform;
            if (t == null) return null;
            while (t.m_Parent != null) t = t.m_Parent;
            return t.m_GameObject.m_Scene;
        }
        // in a loaded scene (not an asset, not destroyed): only live objects get lifecycle calls
        internal bool IsLive
        {
            get { if (m_Destroyed) return false; SceneData s = SceneOf(); return s != null && s.isLoaded; }
        }
        internal bool IsRunning => IsLive && activeInHierarchy;

        public void SetActive(bool value)
        {
            // This stub silently ignores a call on a destroyed object, while Unity throws
            // MissingReferenceException.
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = IsRunning;
            m_ActiveSelf = value;
            bool now = IsRunning;
            if (!was && now) Engine.ActivateTree(this);
            else if (was && !now) Engine.DeactivateTree(this);
        }

        // ---- components ----
        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.m_Destroyed) continue;
                for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    if (t.Name == type || t.FullName == type) return c;
            }
            return null;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in Engine.Tree(this, includeInactive))
            {
                T t = go.GetComponent<T>();
                if (t != null) return t;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.Tree(this, includeInactive))
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform tr = m_Transform; tr != null; tr = tr.m_Parent)
            {
                if (!tr.m_GameObject.activeInHierarchy) continue;
                T t = tr.m_GameObject.GetComponent<T>();
                if (t != null) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            // Unity throws MissingReferenceException here for a destroyed object; this stub
            // returns null instead.
            if (m_Destroyed) return null;
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    return Engine.ReplaceTransform(this, new RectTransform());
                return m_Transform;
            }
            // [RequireComponent] adds the required components first, as in Unity
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var comp = (Component)Activator.CreateInstance(componentType, true);
            Engine.AttachComponent(this, comp);
            if (IsRunning) Engine.StartComponent(comp);
            return comp;
        }
    }
}
