// Stand-in for Unity's UnityEngine.Events (UnityAction delegates, UnityEvent, UnityEvent<T0>): runtime listeners
// only; they are not copied by Instantiate (as in Unity, where only persistent listeners are serialised).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // A listener wired "in the editor": a target object and a method name (optionally one fixed argument). It is
    // serialised, so Instantiate copies it and points the target at the copy, as Unity does.
    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal int m_ArgKind;   // 0 none/dynamic, 1 int, 2 float, 3 string, 4 bool
        [SerializeField] internal int m_IntArg;
        [SerializeField] internal float m_FloatArg;
        [SerializeField] internal string m_StringArg;
        [SerializeField] internal bool m_BoolArg;

        internal void Invoke(object[] dynamicArgs)
        {
            if (Object.IsNull(m_Target) || string.IsNullOrEmpty(m_MethodName)) return;
            object[] args = null;
            int count = 0;
            switch (m_ArgKind)
            {
                case 1: args = new object[] { m_IntArg }; count = 1; break;
                case 2: args = new object[] { m_FloatArg }; count = 1; break;
                case 3: args = new object[] { m_StringArg }; count = 1; break;
                case 4: args = new object[] { m_BoolArg }; count = 1; break;
                default:
                    if (dynamicArgs != null && UnityEngine.Lifecycle.FindMethod(m_Target.GetType(), m_MethodName, dynamicArgs.Length) != null)
                    { args = dynamicArgs; count = dynamicArgs.Length; }
                    break;
            }
            var m = UnityEngine.Lifecycle.FindMethod(m_Target.GetType(), m_MethodName, count);
            if (m == null) { Debug.LogError("UnityEvent: no method " + m_Target.GetType().Name + "." + m_MethodName); return; }
            UnityEngine.Lifecycle.Call(m_Target, m, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public abstract void RemoveAllListeners();
        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].m_MethodName;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].m_Target;

        // Host-side (what the Unity editor does when a listener is wired in the inspector): kept through Instantiate.
        public void AddPersistentListener(Object target, string methodName) => Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        public void AddPersistentListener(Object target, string methodName, int argument) => Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_ArgKind = 1, m_IntArg = argument });
        public void AddPersistentListener(Object target, string methodName, float argument) => Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_ArgKind = 2, m_FloatArg = argument });
        public void AddPersistentListener(Object target, string methodName, string argument) => Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_ArgKind = 3, m_StringArg = argument });
        public void AddPersistentListener(Object target, string methodName, bool argument) => Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_ArgKind = 4, m_BoolArg = argument });
        void Add(PersistentCall c) { (m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>())).Add(c); }

        internal void InvokePersistent(object[] dynamicArgs)
        {
            if (m_PersistentCalls == null) return;
            foreach (PersistentCall c in m_PersistentCalls.ToArray()) c.Invoke(dynamicArgs);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
        List<UnityAction> Calls => m_Calls ?? (m_Calls = new List<UnityAction>());

        public void AddListener(UnityAction call) { if (call != null) Calls.Add(call); }
        public void RemoveListener(UnityAction call) => Calls.Remove(call);
        public override void RemoveAllListeners() => Calls.Clear();
        // used by the host to press buttons
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in Calls.ToArray())
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal int ListenerCount => Calls.Count;
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        List<UnityAction<T0>> Calls => m_Calls ?? (m_Calls = new List<UnityAction<T0>>());

        public void AddListener(UnityAction<T0> call) { if (call != null) Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) => Calls.Remove(call);
        public override void RemoveAllListeners() => Calls.Clear();
        // used by the host to submit input
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in Calls.ToArray())
            {
                try { a(arg0); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
