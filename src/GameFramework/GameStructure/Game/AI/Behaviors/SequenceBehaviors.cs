/*
 * Runs children in order and succeeds only when every child succeeds. It stops at the first
 * Failure or Running result and returns that result. With keepLastRunningChild on and more than
 * one child, a child that returned Running is remembered and ticked first on the next Update. If
 * that child then succeeds, scanning resumes at the following child rather than from the start.
 * Children after a running one are halted, and Initialize and LogicHalted clear the saved index.
 */
namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;
    using UnityEngine;

    [Serializable]
    [Behavior("Sequence", Path = "Composite/Sequence")]
    public class SequenceBehaviors : BaseCompositeBehavior
    {
        public override BehaviorType BehaviorType => BehaviorType.Sequence;

        private int childCount;

        /// <summary>
        /// -1 means start from the first child. Any other value indexes a child that returned
        /// Running on an earlier tick.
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

                // 如果最后一个子节点也成功，则返回成功
                if (result == BehaviorState.Success)
                {
                    // When a resumed child succeeds but isn't the last one, control falls through
                    // to the loop, which starts at indexOfRunningChild + 1.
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

            // Example with children A, B and C where B was running: B succeeds this tick, so the
            // loop ticks C, and A isn't run again until the sequence ends.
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

                // The index is stored only for a Running result, and only with more than one
                // child. Any other result clears it, so after a failure the next tick restarts
                // the sequence from the first child.
                if ((keepLastRunningChild && childCount > 1) && result == BehaviorState.Running)
                {
                    indexOfRunningChild = i;
                }
                else
                {
                    indexOfRunningChild = -1;
                }

                if (result != BehaviorState.Success)
                {
                    if (result == BehaviorState.Running)
                    {
                        // Halting the later children keeps them from staying active from a
                        // previous tick while an earlier child runs.
                        HaltChildren(i + 1);
                    }

                    return result;
                }
            }

            // Every child from the start index on succeeded, so the next tick starts again at the
            // first child.
            indexOfRunningChild = -1;

            return BehaviorState.Success;
        }
    }
}
