// Replacement for the ProPooling asset: GlobalPools, written from its callers in this repository.
namespace ProPooling.Components
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The scene's pools, one per listed prefab. Spawn takes an inactive clone from the prefab's pool
    /// (or makes one), places and activates it and calls IPoolComponent.OnSpawned; Despawn calls
    /// OnDespawned and puts it back, inactive. A prefab that is not listed is not pooled: Spawn
    /// returns null (callers then instantiate) and Despawn destroys what it did not spawn.
    /// </summary>
    public class GlobalPools : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The prefabs that are pooled")]
        private List<GameObject> _prefabs = new List<GameObject>();

        private readonly Dictionary<GameObject, Stack<PoolItem>> free = new Dictionary<GameObject, Stack<PoolItem>>();
        private readonly Dictionary<GameObject, PoolItem> spawned = new Dictionary<GameObject, PoolItem>();
        private Transform store;

        public static GlobalPools Instance { get; private set; }

        public static bool IsActive
        {
            get { return Instance != null; }
        }

        public bool IsInitialised { get; private set; }

        public List<GameObject> Prefabs
        {
            get { return _prefabs; }
        }

        private void Awake()
        {
            Instance = this;
            var storeObject = new GameObject("Pool");
            storeObject.SetActive(false);
            store = storeObject.transform;
            store.SetParent(transform, false);
            IsInitialised = true;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return Spawn(prefab, position, rotation, parent, true);
        }

        public GameObject Spawn(GameObject prefab, Transform parent = null)
        {
            return prefab == null ? null : Spawn(prefab, prefab.transform.localPosition, prefab.transform.localRotation, parent, false);
        }

        public void Despawn(GameObject instance)
        {
            PoolItem item;
            if (instance == null || instance.transform.parent == store)
            {
                return;
            }
            if (!spawned.TryGetValue(instance, out item))
            {
                Destroy(instance);
                return;
            }
            spawned.Remove(instance);
            foreach (var component in instance.GetComponentsInChildren<IPoolComponent>(true))
            {
                component.OnDespawned(item);
            }
            instance.transform.SetParent(store, false);
            free[item.Prefab].Push(item);
        }

        private GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, bool worldSpace)
        {
            if (prefab == null || !_prefabs.Contains(prefab))
            {
                return null;
            }
            Stack<PoolItem> items;
            if (!free.TryGetValue(prefab, out items))
            {
                items = free[prefab] = new Stack<PoolItem>();
            }
            while (items.Count > 0 && items.Peek().GameObject == null)
            {
                items.Pop();
            }
            var item = items.Count > 0 ? items.Pop() : new PoolItem(prefab, Instantiate(prefab, store));
            var instance = item.GameObject;
            instance.SetActive(false);
            instance.transform.SetParent(parent, false);
            if (worldSpace)
            {
                instance.transform.position = position;
                instance.transform.rotation = rotation;
            }
            else
            {
                instance.transform.localPosition = position;
                instance.transform.localRotation = rotation;
            }
            instance.SetActive(true);
            spawned[instance] = item;
            foreach (var component in instance.GetComponentsInChildren<IPoolComponent>(true))
            {
                component.OnSpawned(item);
            }
            return instance;
        }
    }
}
