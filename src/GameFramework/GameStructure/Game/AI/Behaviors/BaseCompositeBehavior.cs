namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A node that ticks child nodes; BehaviorTree attaches the children before the first tick.
    /// </summary>
    [Serializable]
    public abstract class BaseCompositeBehavior : BaseBehavior
    {
        public List<IBehavior> Children { get; } = new List<IBehavior>();

        /// <summary>
        /// Halts the children from the given index to the last.
        /// </summary>
        protected void HaltChildren(int fromIndex)
        {
            for (int i = fromIndex; i < Children.Count; i++)
            {
                Children[i].LogicHalted();
            }
        }

        /// <summary>
        /// Resets every child as well, and marks each fresh (Entry): a child whose own reset leaves
        /// its state alone would otherwise keep a Parallel's Exit mark and never run again.
        /// </summary>
        public override void LogicReset()
        {
            foreach (IBehavior child in Children)
            {
                child.LogicReset();
                child.LogicState = BehaviorState.Entry;
            }
            base.LogicReset();
        }

        public override void LogicHalted()
        {
            HaltChildren(0);
            base.LogicHalted();
        }
    }
}
