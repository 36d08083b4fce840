// Stand-in for Unity's UnityEngine.Events (UnityAction delegates, UnityEvent, UnityEvent<T0>): runtime listeners
// only; they are not copied by Instantiate (as in Unity, where only persistent listeners are serialised).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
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
            foreach (UnityAction a in Calls.ToArray())
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        List<UnityAction<T0>> Calls => m_Calls ?? (m_Calls = new List<UnityAction<T0>>());

        public void AddListener(UnityAction<T0> call) { if (call != null) Calls.Add(call); }
        public override void RemoveAllListeners() => Calls.Clear();
        // used by the host to submit input
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Calls.ToArray())
            {
                try { a(arg0); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
