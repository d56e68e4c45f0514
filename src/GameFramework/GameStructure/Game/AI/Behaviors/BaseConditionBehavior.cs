namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;

    /// <summary>
    /// A leaf that succeeds when its condition holds and fails otherwise.
    /// </summary>
    [Serializable]
    public abstract class BaseConditionBehavior : BaseBehavior
    {
        protected abstract bool GetValue();

        protected override BehaviorState Update()
        {
            return GetValue() ? BehaviorState.Success : BehaviorState.Failure;
        }
    }
}
