// Stand-in for the Unity engine: the Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy). There is
// no Java VM: an object's Java side is a stand-in that answers calls by method name; UnityPlayer's currentActivity is
// UnityEngine.StandIn.AndroidActivity. Java invokes a proxy's methods by name, as Unity does.
using System;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>An exception thrown on the Java side (no such class, method or field).</summary>
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>For the stand-ins of Java objects, which answer through JavaCall.</summary>
        protected AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            JavaCall(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)JavaCall(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)JavaGetStatic(fieldName);
        }

        public void Dispose()
        {
        }

        /// <summary>The Java side of a call: its result, or an AndroidJavaException.</summary>
        protected virtual object JavaCall(string methodName, object[] args)
        {
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        protected virtual object JavaGetStatic(string fieldName)
        {
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        protected override object JavaGetStatic(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return AndroidActivity.Current;
            }
            return base.JavaGetStatic(fieldName);
        }
    }

    /// <summary>
    /// A C# implementation of the named Java interface; Java calls its methods by name (public or not).
    /// </summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName);
            }
            try
            {
                return method.Invoke(this, args) as AndroidJavaObject;
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
        }
    }
}
