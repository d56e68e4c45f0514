using GaldaRix.GameStructure.Players;
using GaldaRix.GameStructure.Players.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.GameActions
{
    /// <summary>
    /// An Action to increase the rage value of the currently player
    /// </summary>
    [System.Serializable]
    [ClassDetails(
        "Player: Increase Rage Value",
        "Player/Shooting/Increase Rage Value",
        "Increase rage value to the currently Player."
    )]
    public class GameActionPlayerIncreaseRageValue : GameAction
    {

        /// <summary>
        /// The rage value to add to the currently player.
        /// </summary>
        [Tooltip("The rage value to add to the currently player.")]
        public float RageValue;



        /// <summary>
        /// Passes RageValue through unchecked, so zero or negative values reach the manager. Does
        /// nothing while no PlayerLauncherManager is active.
        /// </summary>
        protected override void Execute(bool isStart)
        {
            if (PlayerLauncherManager.IsActive)
                PlayerLauncherManager.Instance.IncreaseRageValue(RageValue);
        }
    }
}
