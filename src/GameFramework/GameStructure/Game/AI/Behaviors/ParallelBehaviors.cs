/*
 * Ticks every child of the composite in one pass and folds their results into one state using two
 * policies. Each Update counts failures, successes and running children. Children already marked
 * Exit count as successes without being ticked. The failure policy is checked before the success
 * policy, so when both hold the node fails. If neither holds, the node reports Running while any
 * child runs and Exit otherwise.
 */
namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;
    using UnityEngine;

    [Serializable]
    [Behavior("Parallel", Path = "Composite/Parallel")]
    public class ParallelBehaviors : BaseCompositeBehavior
    {
        public override BehaviorType BehaviorType => BehaviorType.Parallel;

        /// <summary>
        /// All 表示所有子节点都失败才选择的方式；One 表示只要有一个子节点失败则选择此节点方式
        /// </summary>
        public enum FailurePolicyType
        {
            FailureOnAll,
            FailureOnOne
        }

        /// <summary>
        /// All 表示所有子节点都成功才选择的方式；One 表示只要有一个子节点成功则选择此节点方式
        /// </summary>
        public enum SuccessPolicyType
        {
            SuccessOnAll,
            SuccessOnOne
        }

        [Tooltip("失败状态策略：是所有子节点都失败才返回失败状态，还是只要有一个失败就返回失败状态")]
        public FailurePolicyType failurePolicy;
        [Tooltip("成功状态策略：是所有子节点都成功才返回成功状态，还是只要有一个成功就返回成功状态")]
        public SuccessPolicyType successPolicy;

        [Tooltip("此节点返回成功之前，是否跳过已成功的节点（每节点仅成功一次便不再执行）")]
        public bool skipSucceedChild = true;

        /// <summary>
        /// Cached by Initialize. The policy tests in Update compare against this value, so children
        /// added later aren't counted in "all".
        /// </summary>
        private int childCount;

        protected override void Initialize()
        {
            childCount = Children.Count;
        }
 
        protected override BehaviorState Update()
        {
            BehaviorState result = BehaviorState.Failure;
            // With no children the node reports Failure whatever the policies are.
            if (childCount == 0)
            {
                return result;
            }

            int succeedCount = 0;
            int failedCount = 0;
            int runningCount = 0;

            foreach (IBehavior child in Children)
            {
                if (child.LogicState == BehaviorState.Entry)
                {
                    // 子节点的入口状态只有在父节点新加载时生效
                    child.LogicReset();
                }

                // Exit marks a child that succeeded on an earlier tick while skipSucceedChild was
                // on. It keeps counting toward success until its state is reset.
                if (child.LogicState == BehaviorState.Exit)
                {
                    // 已退出的子节点视为已成功
                    succeedCount++;
                    continue;
                }

                try
                {
                    result = child.Tick();
                }
                catch (Exception e)
                {
                    // An exception from a child is logged and counted as that child's failure, so
                    // the remaining children still get ticked.
                    Debug.LogErrorFormat("{0}: {1}", child, e);
                    result = BehaviorState.Failure;
                }

                // 跳过已经成功的子节点（又称“一次性”检查，可以避免翻来覆去的播音乐之类的麻烦）
                if (skipSucceedChild && result == BehaviorState.Success)
                {
                    child.LogicState = BehaviorState.Exit;
                }

                switch (result)
                {
                    case BehaviorState.Failure:
                        failedCount++;
                        break;

                    case BehaviorState.Running:
                        runningCount++;
                        break;

                    case BehaviorState.Success:
                        succeedCount++;
                        break;
                }
            }

            // 只要有一个动作（总是）在运行，我们则需要告诉父节点：我们依然是在运行
            result = runningCount > 0 ? BehaviorState.Running : BehaviorState.Exit;

            // Example with three children, FailureOnOne and SuccessOnAll: results Success, Running
            // and Failure give failedCount 1, so Failure wins even though one child is still
            // running.
            if ((failurePolicy == FailurePolicyType.FailureOnAll && failedCount == childCount)
                || (failurePolicy == FailurePolicyType.FailureOnOne && failedCount > 0))
            {
                result = BehaviorState.Failure;
            }
            else if ((successPolicy == SuccessPolicyType.SuccessOnAll && succeedCount == childCount)
                || (successPolicy == SuccessPolicyType.SuccessOnOne && succeedCount > 0))
            {
                result = BehaviorState.Success;
            }

            return result;
        }
    }
}
