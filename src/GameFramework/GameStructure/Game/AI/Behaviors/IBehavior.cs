namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    /// <summary>
    /// A node of a behaviour tree, ticked by its parent, or by its owner when it is the root.
    /// </summary>
    public interface IBehavior
    {
        /// <summary>
        /// What the last tick returned, or Entry after a reset, Idle after a halt, Exit when a
        /// parent marked the node done for this pass.
        /// </summary>
        BehaviorState LogicState { get; set; }

        /// <summary>Runs the node once; the result is also kept in LogicState.</summary>
        BehaviorState Tick();

        /// <summary>Brings the node (and its children) back to a fresh start.</summary>
        void LogicReset();

        /// <summary>Stops the node (and its children) while a sibling runs instead.</summary>
        void LogicHalted();
    }
}
