// Stand-in for Unity's UnityEngine.Object: names, fake-null (a destroyed object compares equal to null and is false),
// Destroy at the end of the frame, DestroyImmediate, DontDestroyOnLoad, Instantiate (deep copy of a hierarchy with
// references inside the copy pointed at the copies) and FindObjectsOfType.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;
        internal readonly int m_InstanceID = Engine.NextInstanceId();
        string m_Name = "";

        public string name
        {
            get => GetNameInternal();
            set => SetNameInternal(value);
        }
        internal virtual string GetNameInternal() => m_Name;
        internal virtual void SetNameInternal(string value) => m_Name = value ?? "";


        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            if (other is Object o) return this == o;
            return false;
        }
        public override int GetHashCode() => m_InstanceID;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        // Destroy takes effect at the end of the current frame (EngineHost.Step).
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null) return;
            Transform root = go.m_Transform.root;
            SceneManager.MoveToDontDestroyOnLoad(root.m_GameObject);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);

        // Active objects in loaded scenes (and DontDestroyOnLoad), never assets.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T tg) { result.Add(tg); continue; }
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && c is T t) result.Add(t);
            }
            return result.ToArray();
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
