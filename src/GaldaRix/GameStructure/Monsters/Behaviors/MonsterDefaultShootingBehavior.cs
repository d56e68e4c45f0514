/*
 * Monster behavior that fires one volley from a launcher at the monster's default launch point,
 * then succeeds at once.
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
    [Behavior("Monster Default Shooting", Path = "Monster/Monster Default Shooting")]
    public class MonsterDefaultShootingBehavior : BaseMonsterShootingBehavior
    {
        private DefaultBulletLauncher launcher;//buffer
        private MonsterController ctrl;//buffer

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
            if (ctrl != null && LauncherData != null)
            {
                // The launcher is built only once. With no controller or data it stays null and
                // every Update fails.
                launcher = ctrl.CreateBulletLauncher(LauncherData, MonsterLaunchPointType.Default);
            }
        }

        protected override BehaviorState Update()
        {
            // Fails without firing when the monster is missing or dead, or when the player is
            // absent or not ready.
            if (ctrl == null || ctrl.IsMonsterDead || launcher == null || PlayerController.Instance == null || !PlayerController.Instance.IsReady)
            {
                return BehaviorState.Failure;
            }

            launcher.Fire(0f, false);

            return BehaviorState.Success;
        }
    }
}
