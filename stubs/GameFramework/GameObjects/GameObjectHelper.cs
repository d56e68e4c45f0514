// Replacement for the Game Framework asset: GameObjectHelper, written from its callers in this repository.
namespace GameFramework.GameObjects
{
    using UnityEngine;

    /// <summary>Finds descendants by name.</summary>
    public static class GameObjectHelper
    {
        /// <summary>The first descendant (depth first, the object itself excluded) with the name, or null.</summary>
        public static GameObject GetChildNamedGameObject(this GameObject gameObject, string name, bool includeInactive)
        {
            foreach (Transform child in gameObject.transform)
            {
                if (!includeInactive && !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (child.name == name)
                {
                    return child.gameObject;
                }
                var found = GetChildNamedGameObject(child.gameObject, name, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The component on the named descendant, or null.</summary>
        public static T GetChildComponentOnNamedGameObject<T>(this GameObject gameObject, string name, bool includeInactive) where T : Component
        {
            var child = GetChildNamedGameObject(gameObject, name, includeInactive);
            return child == null ? null : child.GetComponent<T>();
        }
    }
}
