// Replacement for the Game Framework asset: Level, written from its callers in this repository.
namespace GameFramework.GameStructure.Levels.ObjectModel
{
    using GameItems.ObjectModel;
    using UnityEngine;

    /// <summary>A level (resources "Levels/&lt;Number&gt;"), played in the scene "Level-&lt;Number&gt;".</summary>
    public class Level : GameItem
    {
        [SerializeField, Tooltip("Whether the level ends with a boss.")]
        private bool _isBossLevel;

        [SerializeField, Tooltip("Seconds the level should take.")]
        private float _timeTarget;

        public override string IdentifierBase
        {
            get { return "Level"; }
        }

        public bool IsBossLevel
        {
            get { return _isBossLevel; }
        }

        public float TimeTarget
        {
            get { return _timeTarget; }
        }

        /// <summary>Coins picked up while playing the level.</summary>
        public int Coins { get; set; }
    }
}
