/*
 * Runs as a game action that passes its serialized RandomSpawnerData to the RandomSpawner
 * singleton on execution. The prefab inside that data is saved and restored through a one-element
 * object reference container.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using GaldaRix.GameStructure.Game.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.GameActions
{
    [System.Serializable]
    [ClassDetails("Game: Spawn Prefab Random", "Game/Spawn Prefab Random",
        "Spawn Prefab Random.")]
    public class GameActionSpawnRandom : GameAction
    {
        public RandomSpawnerData SpawnerData;

        public override void SetReferencesFromContainer(Object[] objectReferences)
        {
            // Only a one-element container is read, and a non-GameObject element leaves the prefab
            // null.
            if (objectReferences != null && objectReferences.Length == 1)
            {
                this.SpawnerData.Prefab = objectReferences[0] as GameObject;
            }
        }

        public override Object[] GetReferencesForContainer()
        {
            return new Object[] { this.SpawnerData.Prefab };
        }

        protected override void Execute(bool isStart)
        {
            if (RandomSpawner.IsActive)
            {
                // The same SpawnerData field is passed on every execution, and nothing happens
                // when no RandomSpawner is active.
                RandomSpawner.Instance.Spawn(this.SpawnerData);
            }
        }
    }
}
