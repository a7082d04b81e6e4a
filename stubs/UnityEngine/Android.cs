// Stand-in for the Unity engine (UnityEngine Android bridge: AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy): there is no Java side. Every call prints one line `[android] class.method(args)` to
// standard output; a call or field read of an object type gives a new stand-in object named after it, of
// any other type the default value. Proxies handed to the device as arguments are kept in
// AndroidJavaProxy.Kept so the host can raise their callbacks with Invoke.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            Send("<init>", args);
        }

        private protected AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Send(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Send(methodName, args);
            return Result<ReturnType>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Send(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Send(methodName, args);
            return Result<ReturnType>(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Console.WriteLine("[android] " + m_ClassName + "." + fieldName);
            return Result<FieldType>(fieldName);
        }

        public void Dispose()
        {
        }

        public override string ToString() => m_ClassName;

        private void Send(string methodName, object[] args)
        {
            args = args ?? new object[0];
            foreach (AndroidJavaProxy proxy in args.OfType<AndroidJavaProxy>())
            {
                if (!AndroidJavaProxy.Kept.Contains(proxy))
                    AndroidJavaProxy.Kept.Add(proxy);
            }
            Console.WriteLine("[android] " + m_ClassName + "." + methodName + "(" + string.Join(", ", args.Select(Format)) + ")");
        }

        private T Result<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T) (object) new AndroidJavaObject(m_ClassName + "." + member);
            return default(T);
        }

        private static string Format(object arg)
        {
            switch (arg)
            {
                case null: return "null";
                case string s: return "\"" + s + "\"";
                case bool b: return b ? "true" : "false";
                case AndroidJavaProxy proxy: return proxy.javaInterface.ToString();
                default: return Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public static List<AndroidJavaProxy> Kept = new List<AndroidJavaProxy>();

        static AndroidJavaProxy()
        {
            Engine.OnReset += () => Kept.Clear();
        }

        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = new AndroidJavaClass(javaInterface);
        }

        // What the device does to call back: runs this proxy's method of that name and argument count.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo method = GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new Exception("No such proxy method: " + GetType() + "." + methodName);
            return method.Invoke(this, args) as AndroidJavaObject;
        }
    }
}

namespace UnityEngine.Android
{
    // The game has `using UnityEngine.Android;` but calls nothing in it; this keeps the namespace.
    internal static class NamespaceAnchor
    {
    }
}
