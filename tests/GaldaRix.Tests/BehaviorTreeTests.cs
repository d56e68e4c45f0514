/*
 * These tests build behaviour trees from serialised node records and check how the nodes are
 * initialised, ticked and reset. Node turns a behaviour into a record holding its type name, its
 * JSON fields, its object references and the indices of its children in the tree's Behaviors
 * array, and every test tree puts its root at index 0. Root initialises a tree for a new owner,
 * and Frame ticks it and resets the root after Success. ScriptedBehavior leaves record every init
 * and Update in one static log, and Ticks counts the Update entries for one leaf. Each test clears
 * the log first, because it is shared.
 */
using System;
using System.Collections.Generic;
using GameFramework.GameStructure.Game.AI.Behaviors;
using UnityEngine;
using Xunit;
using static GameFramework.GameStructure.Game.AI.Behaviors.BehaviorState;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The behaviour tree as MonsterShooting drives it: built per owner from the tree's data, ticked
    /// once a frame, and reset at the root after a success.
    /// </summary>
    public class BehaviorTreeTests
    {
        /// <summary>
        /// A leaf that logs its calls and returns its results in turn since its last reset; like
        /// MonsterQuickenBehavior, its reset leaves LogicState alone.
        /// </summary>
        [Serializable]
        public class ScriptedBehavior : BaseBehavior
        {
            /// <summary>
            /// It is static, so every leaf in every tree and every test writes here, and the order
            /// of entries is what the assertions compare.
            /// </summary>
            public static readonly List<string> Log = new List<string>();

            public string Name;
            public BehaviorState[] Results;
            public bool Throws;
            [NonSerialized]
            public GameObject Target;
            /// <summary>
            /// This counts the Update calls since the last LogicReset and picks the next entry of
            /// Results.
            /// </summary>
            private int ticks;

            protected override void Initialize()
            {
                Log.Add(Name + " init");
            }

            public override void LogicReset()
            {
                ticks = 0;
            }

            protected override BehaviorState Update()
            {
                // An entry reads "name@owner" and adds ">target" when a target is set, for example
                // "a@first>target". Ticks counts entries by their "name@" prefix, so init entries
                // are never counted.
                Log.Add(Name + "@" + gameObject.name + (Target != null ? ">" + Target.name : ""));
                // Throws is checked before Results is read, so a throwing leaf needs no Results.
                if (Throws)
                {
                    throw new InvalidOperationException(Name);
                }
                // The index stops at the last entry, so that result repeats. For example, Results
                // {Running, Success} gives Running, then Success on every later tick until a reset
                // sets ticks back to 0.
                return Results[Math.Min(ticks++, Results.Length - 1)];
            }

            public override void SetReferencesFromContainer(UnityEngine.Object[] objectReferences)
            {
                // Target is restored only when exactly one reference arrives and it is a
                // GameObject. In every other case it is set to null.
                Target = objectReferences != null && objectReferences.Length == 1 ? objectReferences[0] as GameObject : null;
            }

            public override UnityEngine.Object[] GetReferencesForContainer()
            {
                // Target is NonSerialized, so JsonUtility leaves it out of Data. It only reaches
                // each built node through this array, which Node stores as ObjectReferences.
                return new UnityEngine.Object[] { Target };
            }
        }

        private static ScriptedBehavior Leaf(string name, params BehaviorState[] results)
        {
            return new ScriptedBehavior { Name = name, Results = results };
        }

        /// <summary>
        /// The children are indices into the array passed to Tree. For example, Tree(Node(seq, 1,
        /// 2), Node(a), Node(b)) gives the sequence the children a and b.
        /// </summary>
        private static BehaviorTree.BehaviorData Node(BaseBehavior behavior, params int[] children)
        {
            return new BehaviorTree.BehaviorData
            {
                ClassName = behavior.GetType().AssemblyQualifiedName,
                Data = JsonUtility.ToJson(behavior),
                ObjectReferences = behavior.GetReferencesForContainer(),
                Children = children,
            };
        }

        private static BehaviorTree Tree(params BehaviorTree.BehaviorData[] nodes)
        {
            var tree = ScriptableObject.CreateInstance<BehaviorTree>();
            tree.Behaviors = nodes;
            return tree;
        }

        /// <summary>
        /// Initialize fills root through the ref argument for a fresh owner GameObject, and the
        /// owner's name then appears in the leaves' log entries.
        /// </summary>
        private static IBehavior Root(BehaviorTree tree, string owner = "monster")
        {
            IBehavior root = null;
            tree.Initialize(ref root, new GameObject(owner));
            return root;
        }

        /// <summary>One frame of MonsterShooting.Update.</summary>
        private static BehaviorState Frame(IBehavior root)
        {
            var result = root.Tick();
            // Only Success resets the tree, so after Running or Failure the nodes keep their state
            // for the next frame.
            if (result == Success)
            {
                root.LogicReset();
            }
            return result;
        }

        private static int Ticks(string entry)
        {
            return ScriptedBehavior.Log.FindAll(e => e.StartsWith(entry + "@", StringComparison.Ordinal)).Count;
        }

        [Fact]
        public void EachOwnerGetsItsOwnNodesInitialisedOnceBeforeTheirFirstUpdate()
        {
            using (new TestGame().Start())
            {
                ScriptedBehavior.Log.Clear();
                var a = Leaf("a", Running, Success);
                a.Target = new GameObject("target");
                var tree = Tree(Node(new SequenceBehaviors(), 1, 2), Node(a), Node(Leaf("b", Success)));
                var first = Root(tree, "first");
                var second = Root(tree, "second");

                Assert.Equal(new[] { Running, Success }, new[] { Frame(first), Frame(first) });
                Assert.Equal(Running, Frame(second));
                // This is the trace the log shows. In frame 1, a is initialised and runs. In frame
                // 2, a succeeds, b is initialised only when the sequence reaches it, and b
                // succeeds. The second owner then gets its own a, initialised again, and that copy
                // still points at the shared target through its object reference.
                Assert.Equal(new[] { "a init", "a@first>target", "a@first>target", "b init", "b@first", "a init", "a@second>target" }, ScriptedBehavior.Log);
            }
        }

        [Fact]
        public void ANodeStartsAfreshUnlessRunningAndTheRootResetClearsParallelExits()
        {
            using (new TestGame().Start())
            {
                ScriptedBehavior.Log.Clear();
                var leaf = Root(Tree(Node(Leaf("c", Success, Failure))));
                // Tick is called here with no root reset, yet c gives Success both times, so the
                // test expects a node that ended on its last tick to start afresh.
                Assert.Equal(new[] { Success, Success }, new[] { leaf.Tick(), leaf.Tick() });

                var parallel = new ParallelBehaviors { successPolicy = ParallelBehaviors.SuccessPolicyType.SuccessOnAll };
                var root = Root(Tree(Node(parallel, 1, 2), Node(Leaf("a", Success, Failure)), Node(Leaf("b", Running, Success))));

                // a succeeds once and is skipped while b runs; after the root's reset both run again.
                Assert.Equal(new[] { Running, Success, Running }, new[] { Frame(root), Frame(root), Frame(root) });
                // Leaf a is ticked in frames 1 and 3 only, while b is ticked in all three frames,
                // because b was still running in frame 2.
                Assert.Equal(2, Ticks("a"));
                Assert.Equal(3, Ticks("b"));
            }
        }

        [Fact]
        public void ParallelWeighsItsChildrenByItsPolicies()
        {
            using (new TestGame().Start())
            {
                var either = new ParallelBehaviors
                {
                    failurePolicy = ParallelBehaviors.FailurePolicyType.FailureOnOne,
                    successPolicy = ParallelBehaviors.SuccessPolicyType.SuccessOnOne,
                };
                // The first tree has one success and one failure in the same tick, and the
                // assertion expects the failure to decide the result.
                Assert.Equal(Failure, Frame(Root(Tree(Node(either, 1, 2), Node(Leaf("a", Success)), Node(Leaf("b", Failure))))));
                Assert.Equal(Success, Frame(Root(Tree(Node(either, 1, 2), Node(Leaf("a", Success)), Node(Leaf("b", Running))))));

                var all = new ParallelBehaviors { skipSucceedChild = false };
                // Without explicit policies, one failure while another child runs still gives
                // Running. The next line expects Failure only once both children fail.
                Assert.Equal(Running, Frame(Root(Tree(Node(all, 1, 2), Node(Leaf("a", Failure)), Node(Leaf("b", Running))))));
                Assert.Equal(Failure, Frame(Root(Tree(Node(all, 1, 2), Node(Leaf("a", Failure)), Node(Leaf("b", Failure))))));
            }
        }

        [Fact]
        public void AfterALaterChildEndsTheTickASelectorOrSequenceStartsAgainFromItsFirstChild()
        {
            using (new TestGame().Start())
            {
                ScriptedBehavior.Log.Clear();
                // b runs, then fails and c succeeds: the next tick tries a first again.
                var selector = Root(Tree(Node(new SelectorBehaviors(), 1, 2, 3), Node(Leaf("a", Failure)), Node(Leaf("b", Running, Failure)), Node(Leaf("c", Success))));
                Assert.Equal(new[] { Running, Success, Running }, new[] { Frame(selector), Frame(selector), Frame(selector) });
                // Two ticks of a prove that frame 2 resumed at the running b rather than trying a
                // again. Frame 3 follows the reset after Success.
                Assert.Equal(2, Ticks("a"));

                // e runs, then succeeds and f fails: the next tick restarts at d.
                var sequence = Root(Tree(Node(new SequenceBehaviors(), 1, 2, 3), Node(Leaf("d", Success)), Node(Leaf("e", Running, Success)), Node(Leaf("f", Failure))));
                Assert.Equal(new[] { Running, Failure, Running }, new[] { Frame(sequence), Frame(sequence), Frame(sequence) });
                // Frame 2 ends in Failure, so no reset happens. Frame 3 still restarts at d, and e
                // answers Running again, so e also started afresh.
                Assert.Equal(2, Ticks("d"));
            }
        }

        [Fact]
        public void AChildsExceptionCountsAsFailureButTheRootsIsNotCaught()
        {
            using (new TestGame().Start())
            {
                ScriptedBehavior.Log.Clear();
                var thrower = new ScriptedBehavior { Name = "x", Throws = true };
                // Node serialises the same thrower into each tree, so each tree gets its own copy.
                // The exception counts as Failure, so the selector moves on to y.
                Assert.Equal(Success, Frame(Root(Tree(Node(new SelectorBehaviors(), 1, 2), Node(thrower), Node(Leaf("y", Success))))));
                Assert.Equal(Failure, Frame(Root(Tree(Node(new SequenceBehaviors(), 1, 2), Node(thrower), Node(Leaf("z", Success))))));
                Assert.Equal(1, Ticks("y"));
                // The sequence stops at the failed child, so z is never ticked.
                Assert.Equal(0, Ticks("z"));

                // When the root itself throws, the exception passes out through Tick and Frame.
                Assert.Throws<InvalidOperationException>(() => Frame(Root(Tree(Node(thrower)))));
            }
        }
    }
}
