// Stand-in for the Unity engine: Object, with the engine's null rules (a destroyed object, or a
// component that was made with `new` and never added to a GameObject, compares equal to null).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private static readonly Dictionary<int, WeakReference<Object>> instances = new Dictionary<int, WeakReference<Object>>();

        [NonSerialized] private readonly int instanceId;
        [NonSerialized] private string objectName = string.Empty;
        [NonSerialized] internal bool destroyed;

        public Object()
        {
            instanceId = ++nextInstanceId;
            instances[instanceId] = new WeakReference<Object>(this);
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>False once destroyed; a component also needs its GameObject.</summary>
        internal virtual bool IsAlive
        {
            get { return !destroyed; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal static Object FindObjectFromInstanceID(int id)
        {
            WeakReference<Object> reference;
            Object found;
            return instances.TryGetValue(id, out reference) && reference.TryGetTarget(out found) && found ? found : null;
        }

        public override bool Equals(object other)
        {
            var otherObject = other as Object;
            if (other != null && ReferenceEquals(otherObject, null))
            {
                return false;
            }
            return this == otherObject;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return IsAlive ? string.Format("{0} ({1})", name, GetType().FullName) : "null";
        }

        public static bool operator ==(Object x, Object y)
        {
            var xNull = ReferenceEquals(x, null) || !x.IsAlive;
            var yNull = ReferenceEquals(y, null) || !y.IsAlive;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && exists.IsAlive;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                Runtime.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                Runtime.DestroyNow(obj);
            }
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // The allowDestroyingAssets argument is ignored here; in Unity an asset is destroyed
            // only when it is true.
            DestroyImmediate(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject)
            {
                Runtime.KeepAcrossLoads(gameObject.transform.root.gameObject);
            }
        }

        public static Object Instantiate(Object original)
        {
            return Runtime.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Runtime.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Runtime.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Runtime.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Runtime.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            var found = Runtime.FindObjects(type, includeInactive);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Runtime.FindObjects(typeof(T), includeInactive).ConvertAll(o => (T)o).ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Runtime.FindObjects(type, false).ToArray();
        }
    }
}
