// Replacement for the Game Framework asset: GameAction, written from its callers in this repository.
namespace GameFramework.GameStructure.Game.ObjectModel.Abstract
{
    using System;

    /// <summary>
    /// An action a game object runs (on a pickup, a trigger...). Its engine references are kept in a
    /// container apart from its own data.
    /// </summary>
    [Serializable]
    public abstract class GameAction
    {
        /// <summary>Runs the action.</summary>
        public void ExecuteAction(bool isStart = true)
        {
            Execute(isStart);
        }

        protected abstract void Execute(bool isStart);

        public virtual void SetReferencesFromContainer(UnityEngine.Object[] objectReferences)
        {
        }

        public virtual UnityEngine.Object[] GetReferencesForContainer()
        {
            return new UnityEngine.Object[0];
        }
    }
}
