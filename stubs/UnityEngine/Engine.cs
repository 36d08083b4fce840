// Stand-in for the Unity player's core loop (internal): object registry, lifecycle calls (Awake/OnEnable/Start/
// Update/OnDisable/OnDestroy), activation cascades, end-of-frame destruction, coroutine and Invoke stepping.
// Driven by EngineHost.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        static int s_NextId;
        internal static int NextInstanceId() => ++s_NextId;

        internal static readonly List<GameObject> allGameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int deferDepth;
        internal static readonly List<Component> deferredComponents = new List<Component>();

        // clocks
        internal static int frameCount;
        internal static double time, realtime, unscaledTime;
        internal static float deltaTime, unscaledDeltaTime;
        internal static float timeScale = 1f;
        internal static float fixedDeltaTime = 0.02f;

        internal static void ResetState()
        {
            foreach (GameObject go in allGameObjects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            allGameObjects.Clear();
            behaviours.Clear();
            foreach (Coroutine co in coroutines) co.m_Finished = true;
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            deferDepth = 0;
            deferredComponents.Clear();
            frameCount = 0;
            time = realtime = unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }

        // ---- registration ----
        internal static void RegisterGameObject(GameObject go, Transform t)
        {
            go.m_Transform = t;
            t.m_GameObject = go;
            go.m_Components.Add(t);
            allGameObjects.Add(go);
            if (!EngineHost.creatingAssets)
            {
                SceneData s = SceneManager.SceneForNewObject();
                go.m_Scene = s;
                s.roots.Add(go);
            }
        }

        internal static void AttachComponent(GameObject go, Component comp)
        {
            comp.m_GameObject = go;
            go.m_Components.Add(comp);
            if (comp is MonoBehaviour mb) behaviours.Add(mb);
            if (deferDepth > 0 && !EngineHost.creatingAssets)
            {
                comp.m_Deferred = true;
                deferredComponents.Add(comp);
            }
        }

        internal static RectTransform ReplaceTransform(GameObject go, RectTransform rt)
        {
            Transform old = go.m_Transform;
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            old.m_Children.Clear();
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in allGameObjects.ToArray())
                if (!go.m_Destroyed && go.IsLive) yield return go;
        }

        // go and its descendants, pre-order; without includeInactive only active ones (an inactive object hides its subtree)
        internal static List<GameObject> Tree(GameObject go, bool includeInactive)
        {
            var list = new List<GameObject>();
            if (go == null || go.m_Destroyed) return list;
            if (!includeInactive && !go.activeInHierarchy) return list;
            AddTree(go, includeInactive, list);
            return list;
        }
        static void AddTree(GameObject go, bool includeInactive, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children.ToArray())
                if (!c.m_Destroyed && (includeInactive || c.m_GameObject.m_ActiveSelf)) AddTree(c.m_GameObject, includeInactive, list);
        }

        // ---- lifecycle ----
        internal static void CallAwake(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed || c.m_Deferred) return;
            c.m_Awoken = true;
            c.EngineAwake();
        }
        internal static void CallEnable(Component c)
        {
            if (!c.m_Awoken || c.m_EnableCalled || c.m_Destroyed || c.m_Deferred || !c.EngineEnabled) return;
            c.m_EnableCalled = true;
            c.EngineOnEnable();
        }
        internal static void CallDisable(Component c)
        {
            if (!c.m_EnableCalled) return;
            c.m_EnableCalled = false;
            c.EngineOnDisable();
        }
        // a component just added to a running object: Awake, then OnEnable
        internal static void StartComponent(Component c)
        {
            if (c.m_Deferred) return;
            CallAwake(c);
            if (c.m_GameObject.IsRunning) CallEnable(c);
        }

        internal static void ActivateTree(GameObject root)
        {
            foreach (GameObject g in Tree(root, false))
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!g.IsRunning) break;
                    if (c.m_Deferred || c.m_Destroyed) continue;
                    CallAwake(c);
                    if (g.IsRunning) CallEnable(c);
                }
            }
        }

        internal static void DeactivateTree(GameObject root)
        {
            foreach (GameObject g in Tree(root, true))
                foreach (Component c in g.m_Components.ToArray())
                {
                    CallDisable(c);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
        }

        // after a scene builder returns: Awake + OnEnable of what it made, in creation order
        internal static void RunDeferred(int from)
        {
            var list = deferredComponents.GetRange(from, deferredComponents.Count - from);
            deferredComponents.RemoveRange(from, deferredComponents.Count - from);
            foreach (Component c in list) c.m_Deferred = false;
            foreach (Component c in list)
            {
                if (c.m_Destroyed || c.m_GameObject == null || !c.m_GameObject.IsRunning) continue;
                CallAwake(c);
                if (c.m_GameObject.IsRunning) CallEnable(c);
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsNull(obj) || obj.m_DestroyQueued) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            obj.m_DestroyQueued = true;
            destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            if (go.IsRunning) DeactivateTree(go);
            if (go.m_Destroyed) return;
            List<GameObject> tree = Tree(go, true);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed) { c.m_Awoken = false; c.EngineOnDestroy(); }
            if (go.m_Destroyed) return;
            // detach from the parent or the scene
            Transform t = go.m_Transform;
            if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
            else go.m_Scene?.roots.Remove(go);
            foreach (GameObject g in Tree(go, true))
            {
                foreach (Component c in g.m_Components)
                {
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            GameObject go = c.m_GameObject;
            CallDisable(c);
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.m_Awoken) { c.m_Awoken = false; c.EngineOnDestroy(); }
            c.m_Destroyed = true;
            go?.m_Components.Remove(c);
        }

        internal static void EndOfFrame()
        {
            int guard = 0;
            while (destroyQueue.Count > 0 && guard++ < 1000)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            allGameObjects.RemoveAll(g => g.m_Destroyed);
            behaviours.RemoveAll(b => b.m_Destroyed);
            coroutines.RemoveAll(c => c.m_Finished);
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---- per-frame script calls ----
        static bool Ready(MonoBehaviour mb)
            => !mb.m_Destroyed && !mb.m_Deferred && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject != null && mb.m_GameObject.IsRunning;

        internal static void RunScripts()
        {
            MonoBehaviour[] snap = behaviours.ToArray();
            foreach (MonoBehaviour mb in snap)
                if (!mb.m_Started && Ready(mb)) { mb.m_Started = true; mb.EngineStart(); }
            foreach (MonoBehaviour mb in snap)
                if (mb.m_Started && Ready(mb)) mb.EngineUpdate();
            foreach (MonoBehaviour mb in snap)
                if (mb.m_Started && Ready(mb)) mb.EngineLateUpdate();
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Finished || co.m_LastStepFrame == frameCount) continue;
                MonoBehaviour owner = co.m_Owner;
                if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.IsRunning) { StopCoroutine(co); continue; }
                if (!WaitOver(co)) continue;
                StepCoroutine(co);
            }
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (e.due > time) continue;
                e.cancelled = true;
                Lifecycle.Call(e.owner, e.method);
            }
        }

        static bool WaitOver(Coroutine co)
        {
            object w = co.m_Wait;
            if (w == null) return true;
            if (w is WaitForSeconds) return time >= co.m_ResumeAt;
            if (w is Coroutine other) return other.m_Finished;
            if (w is AsyncOperation op) return op.isDone;
            // Every other yielded value resumes at the next frame's step. Unity resumes some
            // yields, such as WaitForEndOfFrame, later in the same frame.
            return true;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.m_Finished) return;
            co.m_Finished = true;
            co.m_Owner.m_Coroutines.Remove(co);
        }

        // Runs the coroutine up to its next yield. A yielded IEnumerator runs as a sub-coroutine at once.
        internal static void StepCoroutine(Coroutine co)
        {
            co.m_LastStepFrame = frameCount;
            co.m_Wait = null;
            int guard = 0;
            while (!co.m_Finished)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    StopCoroutine(co);
                    return;
                }
                if (co.m_Finished) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { StopCoroutine(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator sub)
                {
                    if (++guard > 10000) { co.m_Wait = null; return; }
                    co.m_Stack.Push(sub);
                    continue;
                }
                co.m_Wait = y;
                if (y is WaitForSeconds ws) co.m_ResumeAt = time + ws.m_Seconds;
                return;
            }
        }

        // ---- messages ----
        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue)
        {
            if (go == null || go.m_Destroyed || !go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                System.Reflection.MethodInfo m = null;
                if (hasValue) m = Lifecycle.FindMethod(c.GetType(), methodName, 1);
                if (m == null) m = Lifecycle.FindMethod(c.GetType(), methodName, 0);
                if (m == null) continue;
                received = true;
                if (m.GetParameters().Length == 1) Lifecycle.Call(c, m, value);
                else Lifecycle.Call(c, m);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal static void Broadcast(Func<Lifecycle, System.Reflection.MethodInfo> pick, object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Deferred || !mb.m_Awoken || mb.m_GameObject == null || !mb.m_GameObject.IsLive) continue;
                System.Reflection.MethodInfo m = pick(Lifecycle.Get(mb.GetType()));
                if (m != null) Lifecycle.Call(mb, m, args);
            }
        }
    }
}
