namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A behaviour tree asset, shared by every owner that uses it. Each node is stored as data: its
    /// class name, its serialized fields as JSON, the engine objects it refers to (its reference
    /// container) and the indices of its children. The first node is the root.
    /// </summary>
    public class BehaviorTree : ScriptableObject
    {
        [Tooltip("行为树的节点列表，第一个节点为根节点")]
        [SerializeField]
        private BehaviorData[] _behaviors = new BehaviorData[0];

        public BehaviorData[] Behaviors
        {
            get
            {
                return _behaviors;
            }
            set
            {
                _behaviors = value;
            }
        }

        /// <summary>
        /// Builds a fresh set of nodes for the owner (nodes keep per-owner state and may change their
        /// own data), restores their references, attaches the children and returns the root; an empty
        /// tree leaves root as it is. The nodes initialise themselves on their first tick.
        /// </summary>
        public void Initialize(ref IBehavior root, GameObject owner)
        {
            var behaviors = new BaseBehavior[_behaviors.Length];
            for (int i = 0; i < behaviors.Length; i++)
            {
                var data = _behaviors[i];
                var behavior = (BaseBehavior)Activator.CreateInstance(Type.GetType(data.ClassName, true));
                JsonUtility.FromJsonOverwrite(data.Data, behavior);
                behavior.SetReferencesFromContainer(data.ObjectReferences);
                behavior.gameObject = owner;
                behaviors[i] = behavior;
            }

            for (int i = 0; i < behaviors.Length; i++)
            {
                var composite = behaviors[i] as BaseCompositeBehavior;
                if (composite != null && _behaviors[i].Children != null)
                {
                    foreach (int child in _behaviors[i].Children)
                    {
                        composite.Children.Add(behaviors[child]);
                    }
                }
            }

            if (behaviors.Length > 0)
            {
                root = behaviors[0];
            }
        }

        /// <summary>
        /// One node of the tree, as stored.
        /// </summary>
        [Serializable]
        public class BehaviorData
        {
            [Tooltip("节点类的全名（其他程序集中的类需带程序集名）")]
            public string ClassName;

            [Tooltip("节点数据（JSON）")]
            public string Data;

            [Tooltip("节点引用的对象（对应 SetReferencesFromContainer）")]
            public UnityEngine.Object[] ObjectReferences;

            [Tooltip("子节点在列表中的序号（仅组合节点）")]
            public int[] Children;
        }
    }
}
