// Replacement for the Game Framework asset: ConditionalHideAttribute, written from its callers in this repository.
namespace GameFramework.EditorExtras
{
    using UnityEngine;

    /// <summary>Editor hint: hide a field while the named bool field is false (true when Inverse).</summary>
    public sealed class ConditionalHideAttribute : PropertyAttribute
    {
        public ConditionalHideAttribute(string conditionalSourceField)
        {
            ConditionalSourceField = conditionalSourceField;
        }

        public string ConditionalSourceField { get; private set; }

        public bool Inverse { get; set; }
    }
}
