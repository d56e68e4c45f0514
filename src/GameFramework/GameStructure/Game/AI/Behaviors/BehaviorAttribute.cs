namespace GameFramework.GameStructure.Game.AI.Behaviors
{
    using System;

    /// <summary>
    /// Names a behaviour node class for the tree editor: its name, its menu path and a remark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class BehaviorAttribute : Attribute
    {
        public BehaviorAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The node's place in the editor menu, e.g. "Composite/Sequence".</summary>
        public string Path { get; set; }

        public string Remark { get; set; }
    }
}
