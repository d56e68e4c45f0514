// Replacement for the ProPooling asset: IPoolComponent, written from its callers in this repository.
namespace ProPooling
{
    /// <summary>
    /// Implemented by components of pooled objects: called on each spawn (after the object is
    /// activated and placed) and each despawn (before it is deactivated).
    /// </summary>
    public interface IPoolComponent
    {
        void OnSpawned(PoolItem poolItem);

        void OnDespawned(PoolItem poolItem);
    }
}
