/*
 * Gives the active player's launcher manager a spare launcher along with a starting energy value.
 * The launcher reference is stored through the framework's object-reference container as a
 * single-slot array. GetReferencesForContainer writes that slot and SetReferencesFromContainer
 * reads it back.
 */
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Players;
using GaldaRix.GameStructure.Players.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.GameActions
{
    /// <summary>
    /// An Action to pick-up to the currently aim Launcher of player
    /// </summary>
    [System.Serializable]
    [ClassDetails(
        "Player: Pick-up Launcher",
        "Player/Shooting/Pick-up Launcher",
        "Pick up a spare Launcher to the currently Player."
    )]
    public class GameActionPlayerPickupLauncher : GameAction
    {

        /// <summary>
        /// The launcher prefab than containing DefaultBulletLauncher component.
        /// </summary>
        [Tooltip("The launcher prefab than containing DefaultBulletLauncher component.")]
        public DefaultBulletLauncher Launcher;

        /// <summary>
        /// Energy the picked-up launcher starts with. It is passed on unchecked, unlike the
        /// energize action, which ignores values of zero or below.
        /// </summary>
        [Tooltip("初始能量值")]
        public float InitEnergyValue;


        public override void SetReferencesFromContainer(Object[] objectReferences)
        {
            // An array of any other length leaves Launcher unchanged; an entry that is not a
            // DefaultBulletLauncher clears it.
            if (null != objectReferences && 1 == objectReferences.Length)
                this.Launcher = objectReferences[0] as DefaultBulletLauncher;
        }



        public override Object[] GetReferencesForContainer()
        {
            return new Object[]
            {
                this.Launcher
            };
        }



        protected override void Execute(bool isStart)
        {
            if (PlayerLauncherManager.IsActive && null != this.Launcher)
                PlayerLauncherManager.Instance.PickupLauncher(this.Launcher, InitEnergyValue);
        }
    }
}
