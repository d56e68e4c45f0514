// Replacement for the Game Framework asset: World, written from its callers in this repository.
namespace GameFramework.GameStructure.Worlds.ObjectModel
{
    using System;
    using GameItems.ObjectModel;
    using Levels.Messages;
    using Levels.ObjectModel;
    using UnityEngine;

    /// <summary>A world (resources "Worlds/&lt;Number&gt;") holding the levels from its first to its last number.</summary>
    public class World : GameItem
    {
        [SerializeField, Tooltip("Number of the world's first level.")]
        private int _firstLevel = 1;

        [SerializeField, Tooltip("Number of the world's last level.")]
        private int _lastLevel = 1;

        public override string IdentifierBase
        {
            get { return "World"; }
        }

        public GameItemManager<Level, World> Levels { get; private set; }

        /// <summary>Takes the world's levels from all the levels.</summary>
        public void SetLevels(Level[] allLevels)
        {
            Levels = new GameItemManager<Level, World>(Array.FindAll(allLevels, l => l.Number >= _firstLevel && l.Number <= _lastLevel), (n, o) => new LevelChangedMessage(n, o));
        }
    }
}
