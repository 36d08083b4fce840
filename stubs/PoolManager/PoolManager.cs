// Stand-in for Path-o-logical's PoolManager (PathologicalGames.PoolManager, SpawnPool): a small working pool.
// A SpawnPool on the pool prefab registers itself as PoolManager.PoolOfIngameEffects while it lives; Spawn reuses
// a despawned instance of the named prefab or instantiates a new one under the pool; Despawn deactivates it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        static SpawnPool pool;

        // null once the pool object is destroyed (also when EngineHost.Reset skipped its OnDestroy)
        public static SpawnPool PoolOfIngameEffects
        {
            get { return pool ? pool : null; }
            internal set { pool = value; }
        }

        public static bool IsEnablePoolOfIngameEffects
        {
            get { return PoolOfIngameEffects != null; }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        // Host-side (start): the prefabs this pool spawns, found by name (a serialised list, copied by Instantiate).
        public List<Transform> prefabs = new List<Transform>();

        // per prefab name: instances that are out, and instances ready to be reused
        readonly Dictionary<string, List<Transform>> spawned = new Dictionary<string, List<Transform>>();
        readonly Dictionary<string, Stack<Transform>> despawned = new Dictionary<string, Stack<Transform>>();
        readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
        int totalCount;

        void Awake()
        {
            PoolManager.PoolOfIngameEffects = this;
        }

        void OnDestroy()
        {
            if (PoolManager.PoolOfIngameEffects == null || ReferenceEquals(PoolManager.PoolOfIngameEffects, this))
                PoolManager.PoolOfIngameEffects = null;
        }

        public Transform Spawn(string prefabName)
        {
            Transform prefab = null;
            foreach (Transform p in prefabs)
            {
                if (p && p.name == prefabName) { prefab = p; break; }
            }
            if (prefab == null)
            {
                Debug.LogError(string.Format("SpawnPool {0}: no prefab named '{1}'", name, prefabName));
                return null;
            }

            Transform inst = null;
            if (despawned.TryGetValue(prefabName, out Stack<Transform> free))
            {
                while (free.Count > 0 && inst == null)
                {
                    Transform t = free.Pop();
                    if (t) inst = t;            // skip instances destroyed meanwhile
                    else prefabOf.Remove(t);
                }
            }
            if (inst == null)
            {
                inst = Instantiate(prefab);
                totalCount++;
                inst.name = prefabName + totalCount.ToString("000");
                prefabOf[inst] = prefabName;
            }

            inst.SetParent(transform);
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            if (!spawned.TryGetValue(prefabName, out List<Transform> list))
                spawned[prefabName] = list = new List<Transform>();
            list.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (ReferenceEquals(instance, null) || !prefabOf.TryGetValue(instance, out string prefabName)
                || !spawned.TryGetValue(prefabName, out List<Transform> list) || !list.Remove(instance))
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", name, instance ? instance.name : "null"));
                return;
            }
            if (!instance)
                return;     // destroyed meanwhile
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
            if (!despawned.TryGetValue(prefabName, out Stack<Transform> free))
                despawned[prefabName] = free = new Stack<Transform>();
            free.Push(instance);
        }

        // Despawns after seconds of scaled time, unless the instance was despawned (made inactive) before that.
        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnAfterSeconds(instance, seconds));
        }

        IEnumerator DespawnAfterSeconds(Transform instance, float seconds)
        {
            GameObject go = instance.gameObject;
            while (seconds > 0f)
            {
                yield return null;
                if (!go || !go.activeInHierarchy)
                    yield break;
                seconds -= Time.deltaTime;
            }
            Despawn(instance);
        }

        public void DespawnAll()
        {
            var all = new List<Transform>();
            foreach (List<Transform> list in spawned.Values)
                all.AddRange(list);
            foreach (Transform t in all)
                Despawn(t);
        }
    }
}
