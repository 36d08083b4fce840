// Stand-in for Unity's UnityEngine.MonoBehaviour: the game's script base. Lifecycle messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus/Quit) are found by reflection on the runtime
// type (any visibility, most derived declaration wins); coroutines and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal Action m_UpdateDelegate, m_LateUpdateDelegate;
        internal bool m_DelegatesMade;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (m_Destroyed || m_GameObject == null || !m_GameObject.IsRunning)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.coroutines.Add(co);
            Engine.StepCoroutine(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Lifecycle.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try { routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); return null; }
            return StartCoroutine(routine);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            Engine.StopCoroutine(routine);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray()) Engine.StopCoroutine(co);
        }

        // ---- Invoke (scaled time, by method name) ----
        public void Invoke(string methodName, float time)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new InvokeEntry { owner = this, name = methodName, method = m, due = Engine.time + Math.Max(0f, time) });
        }
        public void CancelInvoke()
        {
            foreach (InvokeEntry e in Engine.invokes) if (ReferenceEquals(e.owner, this)) e.cancelled = true;
        }
        public void CancelInvoke(string methodName)
        {
            foreach (InvokeEntry e in Engine.invokes) if (ReferenceEquals(e.owner, this) && e.name == methodName) e.cancelled = true;
        }

        // ---- lifecycle dispatch ----
        internal override void EngineAwake() => Lifecycle.Call(this, Lifecycle.Get(GetType()).awake);
        internal override void EngineOnEnable() => Lifecycle.Call(this, Lifecycle.Get(GetType()).onEnable);
        internal override void EngineOnDisable() => Lifecycle.Call(this, Lifecycle.Get(GetType()).onDisable);
        internal override void EngineOnDestroy() => Lifecycle.Call(this, Lifecycle.Get(GetType()).onDestroy);
        internal void EngineStart()
        {
            MethodInfo m = Lifecycle.Get(GetType()).start;
            if (m == null) return;
            object r = Lifecycle.Call(this, m);
            if (r is IEnumerator routine && !m_Destroyed) StartCoroutine(routine);
        }
        internal void EngineUpdate()
        {
            if (!m_DelegatesMade) MakeDelegates();
            if (m_UpdateDelegate == null) return;
            try { m_UpdateDelegate(); }
            catch (Exception e) { Debug.LogException(e, this); }
        }
        internal void EngineLateUpdate()
        {
            if (!m_DelegatesMade) MakeDelegates();
            if (m_LateUpdateDelegate == null) return;
            try { m_LateUpdateDelegate(); }
            catch (Exception e) { Debug.LogException(e, this); }
        }
        void MakeDelegates()
        {
            m_DelegatesMade = true;
            Lifecycle info = Lifecycle.Get(GetType());
            m_UpdateDelegate = Lifecycle.MakeAction(this, info.update);
            m_LateUpdateDelegate = Lifecycle.MakeAction(this, info.lateUpdate);
        }
    }

    // Per-type cache of the lifecycle methods a script declares.
    internal sealed class Lifecycle
    {
        internal MethodInfo awake, start, update, lateUpdate, onEnable, onDisable, onDestroy, focus, quit;
        static readonly Dictionary<Type, Lifecycle> cache = new Dictionary<Type, Lifecycle>();

        internal static Lifecycle Get(Type t)
        {
            lock (cache)
            {
                if (cache.TryGetValue(t, out Lifecycle l)) return l;
                l = new Lifecycle
                {
                    awake = FindMethod(t, "Awake", 0, true),
                    start = FindMethod(t, "Start", 0, true),
                    update = FindMethod(t, "Update", 0, true),
                    lateUpdate = FindMethod(t, "LateUpdate", 0, true),
                    onEnable = FindMethod(t, "OnEnable", 0, true),
                    onDisable = FindMethod(t, "OnDisable", 0, true),
                    onDestroy = FindMethod(t, "OnDestroy", 0, true),
                    focus = FindMethod(t, "OnApplicationFocus", 1, true),
                    quit = FindMethod(t, "OnApplicationQuit", 0, true),
                };
                cache[t] = l;
                return l;
            }
        }

        // The most derived declaration with that name and parameter count (any visibility).
        internal static MethodInfo FindMethod(Type type, string name, int paramCount, bool stopAtMonoBehaviour = false)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (stopAtMonoBehaviour && (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object))) break;
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == paramCount) return m;
            }
            return null;
        }

        internal static Action MakeAction(object target, MethodInfo m)
        {
            if (m == null) return null;
            if (m.ReturnType == typeof(void))
            {
                try { return (Action)m.CreateDelegate(typeof(Action), target); } catch { }
            }
            return () => Call(target, m);
        }

        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args != null && args.Length > 0 ? args : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }
    }
}
