namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    /// <summary>
    /// The state of a behaviour node: what its last tick returned, or where a reset or halt left it.
    /// </summary>
    public enum BehaviorState
    {
        /// <summary>Fresh: just built or reset; composites reset such a child before its first tick.</summary>
        Entry,
        /// <summary>Halted; the next tick starts the node afresh.</summary>
        Idle,
        Running,
        Success,
        Failure,
        /// <summary>Done for this pass (Parallel marks a succeeded child so); a reset clears it.</summary>
        Exit
    }
}
