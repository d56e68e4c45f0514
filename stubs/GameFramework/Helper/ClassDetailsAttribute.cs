// Replacement for the Game Framework asset: ClassDetailsAttribute, written from its callers in this repository.
namespace GameFramework.Helper
{
    using System;

    /// <summary>Editor menu data of a class: its name, menu path and description.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ClassDetailsAttribute : Attribute
    {
        public ClassDetailsAttribute(string name, string path, string description)
        {
            Name = name;
            Path = path;
            Description = description;
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public string Description { get; private set; }
    }
}
