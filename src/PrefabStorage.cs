/*
 * Instantiates prefabs by PrefabStorageType from a list set in the Inspector. Awake publishes the
 * instance through the static inst and copies cItems into a dictionary, so GetItem only works
 * after Awake has run. The overloads that take a position or rotation build on the plain GetItem,
 * and every call returns a new instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class PrefabStorage : MonoBehaviour
    {
        [Serializable]
        public struct PrefabStorageItem
        {
            public GameObject item;
            public PrefabStorageType type;
            public string category;
        }

        /// <summary>
        /// Awake sets this, so with several PrefabStorage objects the last one to wake wins.
        /// </summary>
        public static PrefabStorage inst = null;
        public List<PrefabStorageItem> cItems = null;
        private readonly Dictionary<PrefabStorageType, GameObject> content = new Dictionary<PrefabStorageType, GameObject>();
        /// <summary>
        /// Holds the latest instance from the positioned overloads. It is only a working variable
        /// and does not own the object.
        /// </summary>
        private GameObject spawnedObj = null;

        private void Awake()
        {
            inst = this;

            content.Clear();
            foreach (var item in cItems)
            {
                // Dictionary.Add throws on a repeated key, so each PrefabStorageType may appear
                // only once in cItems.
                content.Add(item.type, item.item);
            }
        }

        public T GetItem<T>(PrefabStorageType type) where T : Component
        {
            // A type that is not in cItems throws KeyNotFoundException. If the prefab has no T,
            // the call returns null, but the object is still created.
            return Instantiate(content[type]).GetComponent<T>();
        }

        public GameObject GetItem(PrefabStorageType type)
        {
            return Instantiate(content[type]);
        }

        public T GetItem<T>(PrefabStorageType type, Vector3 position) where T : Component
        {
            spawnedObj = GetItem(type);
            spawnedObj.transform.position = position;
            return spawnedObj.GetComponent<T>();
        }

        public GameObject GetItem(PrefabStorageType type, Vector3 position)
        {
            spawnedObj = GetItem(type);
            spawnedObj.transform.position = position;
            return spawnedObj;
        }

        public GameObject GetItem(PrefabStorageType type, Vector3 position, Quaternion rotation)
        {
            spawnedObj = GetItem(type, position);
            spawnedObj.transform.rotation = rotation;
            return spawnedObj;
        }
    }
}
