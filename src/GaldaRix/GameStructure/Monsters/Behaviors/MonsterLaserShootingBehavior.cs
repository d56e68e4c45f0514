/*
 * Monster behavior that builds a launcher from a LaserBulletLauncher at the monster's special
 * launch point, fires it in Update and succeeds. EndFire is called on reset, on halt and when
 * Update fails, so the laser is stopped whenever the behavior is reset, interrupted or cannot run.
 * The laser launcher itself is the container reference, not LauncherData.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using System;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    [Serializable]
    [Behavior("Monster Laser Shooting", Path = "Monster/Monster Laser Shooting")]
    public class MonsterLaserShootingBehavior : BaseBehavior
    {
        public LaserBulletLauncher laserLauncher;
        private DefaultBulletLauncher launcher;//buffer
        private MonsterController ctrl;//buffer

        public override void SetReferencesFromContainer(UnityEngine.Object[] objectReferences)
        {
            if (objectReferences != null && objectReferences.Length == 1)
            {
                // Ignored unless exactly one reference is given; a wrong type becomes null, and
                // then no launcher is created.
                laserLauncher = objectReferences[0] as LaserBulletLauncher;
            }
        }

        public override UnityEngine.Object[] GetReferencesForContainer()
        {
            return new UnityEngine.Object[] { laserLauncher };
        }

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
            if (ctrl != null && laserLauncher != null)
            {
                launcher = ctrl.CreateBulletLauncher(laserLauncher, MonsterLaunchPointType.Special);
            }
        }

        public override void LogicReset()
        {
            if (launcher != null)
            {
                launcher.EndFire();
            }
            base.LogicReset();
        }

        public override void LogicHalted()
        {
            if (launcher != null)
            {
                launcher.EndFire();
            }
            base.LogicHalted();
        }

        protected override BehaviorState Update()
        {
            // Ends any firing before failing, so a monster that dies mid-beam stops firing.
            if (ctrl == null || ctrl.IsMonsterDead || launcher == null || PlayerController.Instance == null || !PlayerController.Instance.IsReady)
            {
                if (launcher != null)
                {
                    launcher.EndFire();
                }
                return BehaviorState.Failure;
            }

            launcher.Fire(0f, false);

            return BehaviorState.Success;
        }
    }
}
