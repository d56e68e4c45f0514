namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using GameFramework.GameStructure.Variables.ObjectModel;

    /// <summary>
    /// What an owner offers its behaviour tree: the live state, as tagged variables.
    /// </summary>
    public interface IBehaviorContext
    {
        Variables Variables { get; }
    }
}
