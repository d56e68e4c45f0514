/*
 * Carries inspector settings for a field for a property drawer to read: the names of the source
 * fields, a HideInInspector flag and an And flag that defaults to true.
 */
using UnityEngine;

namespace GameFramework.EditorExtras
{
    /// <summary>
    /// 检视视图扩展属性，在相应属性的变量上加上此特性和其它条件属性可以作 readonly 属性使用
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class DisableIfAttribute : PropertyAttribute
    {
        public bool HideInInspector;
        public string[] BooleanSourceFields;
        public bool And = true;

        public DisableIfAttribute(params string[] booleanSourceFields)
        {
            BooleanSourceFields = booleanSourceFields;
        }
    }
}
