/*
 * Base for monster shooting behaviors that holds launcher data and stores its bullet prefab as the
 * behavior container's single object reference.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Launcher.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    public abstract class BaseMonsterShootingBehavior : BaseBehavior
    {
        public DefaultBulletLauncherData LauncherData;

        public override void SetReferencesFromContainer(UnityEngine.Object[] objectReferences)
        {
            // Arrays of any other length are ignored, leaving the current bullet unchanged.
            if (objectReferences != null && objectReferences.Length == 1)
            {
                LauncherData.Bullet = objectReferences[0] as DefaultBullet;
            }
        }

        public override UnityEngine.Object[] GetReferencesForContainer()
        {
            return new UnityEngine.Object[] { LauncherData.Bullet };
        }
    }

}
