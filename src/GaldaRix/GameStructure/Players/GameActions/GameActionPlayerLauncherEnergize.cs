using GaldaRix.GameStructure.Players;
using GaldaRix.GameStructure.Players.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.GameActions
{
    /// <summary>
    /// An Action to energize to the currently aim Launcher of player
    /// </summary>
    [System.Serializable]
    [ClassDetails(
        "Player: Energize to the currently Launcher",
        "Player/Shooting/Launcher Energize",
        "Adds energy value to the currently Launcher."
    )]
    public class GameActionPlayerLauncherEnergize : GameAction
    {

        /// <summary>
        /// The energy value to add to the player's currently launcher in used.
        /// </summary>
        [Tooltip("The energy value to add to the player's currently launcher in used.")]
        public float EnergyValue;



        /// <summary>
        /// Only positive energy is applied. Zero or negative values are ignored here, unlike rage.
        /// </summary>
        protected override void Execute(bool isStart)
        {
            if (PlayerLauncherManager.IsActive && EnergyValue > 0)
                PlayerLauncherManager.Instance.LauncherEnergize(EnergyValue);
        }
    }
}
