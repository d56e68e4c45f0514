// Replacement for the ProPooling asset: PoolItem, written from its callers in this repository.
namespace ProPooling
{
    using UnityEngine;

    /// <summary>
    /// One pooled instance and the prefab it was made from; handed to IPoolComponent on spawn and despawn.
    /// </summary>
    public class PoolItem
    {
        internal PoolItem(GameObject prefab, GameObject gameObject)
        {
            Prefab = prefab;
            GameObject = gameObject;
        }

        internal GameObject Prefab { get; private set; }

        internal GameObject GameObject { get; private set; }
    }
}
