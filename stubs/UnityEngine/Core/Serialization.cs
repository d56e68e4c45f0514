// Stand-in for the Unity engine: the copy that Instantiate makes of the serialized fields (references inside the cloned hierarchy point at the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Copies serialized field values into a clone: Unity objects found in the map become their
    /// clones, other Unity objects are kept, and arrays, lists and plain objects are copied
    /// recursively, giving null past ten levels.
    /// </summary>
    internal static class Serialization
    {
        private const int MaxDepth = 10;

        internal static void CopyFields(object source, object target, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var field in JsonUtility.GetSerializedFields(source.GetType(), true))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            var reference = value as Object;
            if (!ReferenceEquals(reference, null))
            {
                object mapped;
                return map.TryGetValue(reference, out mapped) ? mapped : value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            var list = value as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            var instance = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }
}
