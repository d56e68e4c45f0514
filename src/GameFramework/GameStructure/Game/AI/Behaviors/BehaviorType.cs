namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    /// <summary>
    /// The kind of a behaviour node: a leaf (Action) or one of the composites.
    /// </summary>
    public enum BehaviorType
    {
        Action,
        Parallel,
        Selector,
        Sequence
    }
}
