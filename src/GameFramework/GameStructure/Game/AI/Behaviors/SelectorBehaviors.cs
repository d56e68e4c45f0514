/*
 * Runs children in order until one does not fail and returns that child's result; if all fail it
 * returns Failure. With keepLastRunningChild on and more than one child, the index of a child that
 * returned Running is kept. The next Update ticks that child first instead of starting over. If
 * the resumed child fails, scanning continues from the next child, and later children are halted
 * whenever a child is Running. Initialize and LogicHalted both clear the saved index.
 */
namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;
    using UnityEngine;

    [Serializable]
    [Behavior("Selector", Path = "Composite/Selector")]
    public class SelectorBehaviors : BaseCompositeBehavior
    {
        public override BehaviorType BehaviorType => BehaviorType.Selector;

        private int childCount;

        /// <summary>
        /// -1 means there is no child to resume. Any other value is an index into Children, set
        /// only in Update.
        /// </summary>
        private int indexOfRunningChild = -1;

        [Tooltip("在本次循环之初是否继续执行上一次循环中正在运行的子节点（直至这个子节点成功或者失败）")]
        public bool keepLastRunningChild = true;

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialize()
        {
            childCount = Children.Count;
            indexOfRunningChild = -1;
        }
        /// <summary>
        /// 逻辑暂停
        /// </summary>
        public override void LogicHalted()
        {
            indexOfRunningChild = -1;

            base.LogicHalted();
        }
        /// <summary>
        /// 执行
        /// </summary>
        protected override BehaviorState Update()
        {
            BehaviorState result = BehaviorState.Failure;
            if (childCount == 0)
            {
                return result;
            }

            // Example with children A, B and C where B was running last tick: B is ticked first,
            // and if it fails the loop below starts at C, skipping A this tick.
            if (indexOfRunningChild > -1)
            {
                var child = Children[indexOfRunningChild];

                try
                {
                    result = child.Tick();
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("{0}: {1}", child, e);
                    result = BehaviorState.Failure;
                }

                // 如果最后也没有成功，则返回失败
                if (result == BehaviorState.Failure)
                {
                    // A failed last child leaves nothing more to try, so the saved index is
                    // cleared and Failure is returned.
                    if (indexOfRunningChild == childCount - 1)
                    {
                        indexOfRunningChild = -1;

                        return result;
                    }
                }
                else
                {
                    if (result != BehaviorState.Running)
                    {
                        // 正在执行的子节点作此次循环执行完毕，重置索引
                        indexOfRunningChild = -1;
                    }

                    return result;
                }
            }

            for (int i = indexOfRunningChild + 1; i < childCount; i++)
            {
                var child = Children[i];

                if (child.LogicState == BehaviorState.Entry)
                {
                    // 子节点的入口状态只有在父节点新加载时生效
                    child.LogicReset();
                }

                try
                {
                    result = child.Tick();
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("{0}: {1}", child, e);
                    result = BehaviorState.Failure;
                }

                if (result != BehaviorState.Failure)
                {
                    if ((keepLastRunningChild && childCount > 1) && result == BehaviorState.Running)
                    {
                        indexOfRunningChild = i;
                    }
                    else
                    {
                        // A success ends this run, so the next tick starts again from the first child.
                        indexOfRunningChild = -1;
                    }

                    if (result == BehaviorState.Running)
                    {
                        // Children after the running one are halted so none of them stays active
                        // from an earlier tick.
                        HaltChildren(i + 1);
                    }

                    return result;
                }
            }

            // Reached only when every child from the start index on has failed.
            indexOfRunningChild = -1;

            return BehaviorState.Failure;
        }
    }
}
