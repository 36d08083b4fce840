// Stand-in for Unity's coroutine and yield types (UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, AsyncOperation).
// The engine steps coroutines once per frame after Update (see Engine.StepCoroutine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Finished;
        internal int m_LastStepFrame = -1;
        internal object m_Wait;          // what the coroutine waits for (null: next frame)
        internal double m_ResumeAt;      // WaitForSeconds

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // Scene loads, asset bundle requests: done when the engine finishes the work (isDone).
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone => m_IsDone;
        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
        }
    }

    internal sealed class InvokeEntry
    {
        internal MonoBehaviour owner;
        internal string name;
        internal System.Reflection.MethodInfo method;
        internal double due;
        internal bool cancelled;
    }
}
