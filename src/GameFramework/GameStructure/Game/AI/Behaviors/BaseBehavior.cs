namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The base of every behaviour node: plain serialized data that BehaviorTree copies for each
    /// owner, with the engine objects it refers to kept apart in a reference container.
    /// </summary>
    [Serializable]
    public abstract class BaseBehavior : IBehavior
    {
        private bool isInitialized;

        /// <summary>
        /// The game object that owns the tree; set by BehaviorTree.Initialize.
        /// </summary>
        protected internal GameObject gameObject { get; internal set; }

        public virtual BehaviorType BehaviorType => BehaviorType.Action;

        public BehaviorState LogicState { get; set; }

        /// <summary>
        /// Initializes the node on its first tick (its children are attached and the owner's
        /// components have started by then), starts afresh a node that is not running, then runs
        /// Update and keeps its result in LogicState.
        /// </summary>
        public BehaviorState Tick()
        {
            if (!isInitialized)
            {
                isInitialized = true;
                Initialize();
            }

            // A node that succeeded, failed or was halted starts again from its beginning.
            if (LogicState != BehaviorState.Running)
            {
                LogicReset();
            }

            LogicState = Update();

            return LogicState;
        }

        /// <summary>
        /// Runs once, before the first Update.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        protected abstract BehaviorState Update();

        public virtual void LogicReset()
        {
            LogicState = BehaviorState.Entry;
        }

        public virtual void LogicHalted()
        {
            LogicState = BehaviorState.Idle;
        }

        /// <summary>
        /// Restores the engine objects the node refers to, in the order GetReferencesForContainer
        /// gives them.
        /// </summary>
        public virtual void SetReferencesFromContainer(UnityEngine.Object[] objectReferences)
        {
        }

        /// <summary>
        /// The engine objects the node refers to, stored apart from its JSON data.
        /// </summary>
        public virtual UnityEngine.Object[] GetReferencesForContainer()
        {
            return new UnityEngine.Object[0];
        }
    }
}
