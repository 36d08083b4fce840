// Stand-in for Unity's UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes are built by
// EngineHost.sceneBuilder when a requested load completes at the start of the next frame; Single mode unloads every
// other scene first (not DontDestroyOnLoad); the first loaded scene becomes active (activeSceneChanged is raised).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        internal readonly int handle = ++s_NextHandle;
        internal string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool isLoaded;
        internal bool isDontDestroyOnLoad;
        internal bool isImplicit;   // the scene objects land in before any scene was loaded
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.name;
        public int handle => m_Data?.handle ?? 0;
        public bool isLoaded => m_Data != null && m_Data.isLoaded;
        public bool IsValid() => m_Data != null;
        public GameObject[] GetRootGameObjects()
        {
            if (m_Data == null || !m_Data.isLoaded) return new GameObject[0];
            return m_Data.roots.FindAll(g => !g.m_Destroyed).ToArray();
        }
        public bool Equals(Scene other) => ReferenceEquals(m_Data, other.m_Data);
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "(invalid scene)";
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active, dontDestroyOnLoad, building;
        sealed class PendingOp { internal string name; internal LoadSceneMode mode; internal SceneData unload; internal AsyncOperation op; }
        static readonly List<PendingOp> pending = new List<PendingOp>();

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void ResetState()
        {
            loaded.Clear();
            active = dontDestroyOnLoad = building = null;
            pending.Clear();
            activeSceneChanged = null;
        }

        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in loaded) if (s.name == name) return new Scene(s);
            return default(Scene);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(sceneName, mode);
        static AsyncOperation Request(string sceneName, LoadSceneMode mode)
        {
            var p = new PendingOp { name = sceneName, mode = mode, op = new AsyncOperation() };
            pending.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unloading the only loaded scene is not refused here, unlike Unity, which logs an
            // error for it; after such an unload no scene is active until another one loads.
            if (!scene.IsValid() || !scene.isLoaded || scene.m_Data.isDontDestroyOnLoad)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var p = new PendingOp { unload = scene.m_Data, op = new AsyncOperation() };
            pending.Add(p);
            return p.op;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded || scene.m_Data.isDontDestroyOnLoad) return false;
            SetActive(scene.m_Data);
            return true;
        }

        // ---- engine side ----
        static void SetActive(SceneData s)
        {
            if (ReferenceEquals(active, s)) return;
            Scene old = new Scene(active);
            active = s;
            RaiseActiveChanged(old, new Scene(s));
        }
        static void RaiseActiveChanged(Scene old, Scene now)
        {
            UnityAction<Scene, Scene> h = activeSceneChanged;
            if (h == null) return;
            try { h(old, now); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static SceneData SceneForNewObject()
        {
            if (building != null) return building;
            if (active != null && active.isLoaded) return active;
            var s = new SceneData("Untitled") { isLoaded = true, isImplicit = true };
            loaded.Add(s);
            active = s;
            return s;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            SceneData from = root.m_Scene;
            if (from == null || from.isDontDestroyOnLoad) return;   // assets stay assets
            if (dontDestroyOnLoad == null) dontDestroyOnLoad = new SceneData("DontDestroyOnLoad") { isLoaded = true, isDontDestroyOnLoad = true };
            from.roots.Remove(root);
            root.m_Scene = dontDestroyOnLoad;
            dontDestroyOnLoad.roots.Add(root);
        }

        // loads/unloads requested before this frame complete now
        internal static void ProcessPending()
        {
            if (pending.Count == 0) return;
            PendingOp[] ops = pending.ToArray();
            pending.Clear();
            foreach (PendingOp p in ops)
            {
                if (p.unload != null) { UnloadNow(p.unload, true); p.op.Complete(); }
                else Load(p);
            }
        }

        static void Load(PendingOp p)
        {
            // Single mode unloads the other scenes before sceneBuilder runs, so a name the builder
            // rejects still leaves them unloaded, while Unity checks the name when the load is
            // requested, logs the error then and unloads nothing.
            if (p.mode == LoadSceneMode.Single)
                foreach (SceneData s in loaded.ToArray()) UnloadNow(s, false);
            var sd = new SceneData(p.name) { isLoaded = true };
            loaded.Add(sd);
            SceneData prevBuilding = building;
            building = sd;
            bool prevAssets = EngineHost.creatingAssets;
            EngineHost.creatingAssets = false;
            int from = Engine.deferredComponents.Count;
            Engine.deferDepth++;
            bool ok = true;
            try { if (EngineHost.sceneBuilder != null) ok = EngineHost.sceneBuilder(p.name); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Engine.deferDepth--;
                building = prevBuilding;
                EngineHost.creatingAssets = prevAssets;
            }
            if (!ok)
            {
                Debug.LogError("Scene '" + p.name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                foreach (GameObject go in sd.roots.ToArray()) Engine.DestroyNow(go);
                Engine.deferredComponents.RemoveRange(from, Engine.deferredComponents.Count - from);
                sd.isLoaded = false;
                loaded.Remove(sd);
                p.op.Complete();
                return;
            }
            // the first scene is active while its Awake/OnEnable run; activeSceneChanged follows them
            bool makeActive = active == null || !active.isLoaded || active.isImplicit;
            Scene old = new Scene(active);
            if (makeActive) active = sd;
            Engine.RunDeferred(from);
            if (makeActive) RaiseActiveChanged(old, new Scene(sd));
            p.op.Complete();
        }

        static void UnloadNow(SceneData s, bool raiseActiveChange)
        {
            if (!s.isLoaded) return;
            foreach (GameObject go in s.roots.ToArray()) Engine.DestroyNow(go);
            s.roots.Clear();
            s.isLoaded = false;
            loaded.Remove(s);
            if (ReferenceEquals(active, s))
            {
                if (raiseActiveChange && loaded.Count > 0) SetActive(loaded[0]);
                else active = null;
            }
        }
    }
}
