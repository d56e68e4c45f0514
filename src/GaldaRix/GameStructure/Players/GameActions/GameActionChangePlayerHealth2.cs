using GaldaRix.GameStructure.Players;
using GaldaRix.GameStructure.Players.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.GameActions
{

    /// <summary>
    /// An Action to add value the to the currently player’s health.
    /// Serializable so the framework can store the configured amount with the action.
    /// </summary>
    [System.Serializable]
    [ClassDetails(
        "Player: Change Health for GaldaRix",
        "Player/Change Health for GaldaRix",
        "Increase of decrease the currently running players health."
    )]
    public class GameActionChangePlayerHealth2 : GameAction
    {

        /// <summary>
        /// The amount of health to add.
        /// </summary>
        [Tooltip("玩家角色增加的血量，负数为减血")]
        [SerializeField]
        private float _amount = -0.1f;
        




        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount.</value>
        public float Amount {
            get { return this._amount; }         
            set { this._amount = value; }
        }



        /// <summary>
        /// Applies the same amount at start and at end, because isStart is ignored. Does nothing
        /// while no player is active.
        /// </summary>
        protected override void Execute(bool isStart)
        {
            if (PlayerController.IsActive)
                PlayerController.Instance.AddHealth(Amount);
        }
    }
}
