// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass and the Java side's
// UnitySendMessage). There is no JVM: a Java class name resolves to a .NET class of the phone app
// stand-in (stubs/Android) marked with [JavaClass("java.class.Name")], and calls go by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // The wrapped app object, or null when this stands for a class (static members only).
        internal readonly object instance;
        internal readonly Type type;

        internal AndroidJavaObject(object instance, Type type)
        {
            this.instance = instance;
            this.type = type;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return JavaBridge.ToResult<T>(JavaBridge.Invoke(type, instance, methodName, args));
        }

        public void Call(string methodName, params object[] args)
        {
            JavaBridge.Invoke(type, instance, methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            FieldInfo field = type.GetField(fieldName, flags);
            PropertyInfo property = field == null ? type.GetProperty(fieldName, flags) : null;
            if (field == null && property == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            }
            return JavaBridge.ToResult<T>(field != null ? field.GetValue(null) : property.GetValue(null));
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, JavaBridge.FindClass(className))
        {
        }
    }

    public sealed class AndroidJavaException : Exception
    {
        internal AndroidJavaException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    // Names the Java class a .NET class of the app stand-in answers for.
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class JavaClassAttribute : Attribute
    {
        internal readonly string name;

        internal JavaClassAttribute(string name)
        {
            this.name = name;
        }
    }

    internal static class JavaBridge
    {
        internal static Type FindClass(string className)
        {
            Type found = typeof(JavaBridge).Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<JavaClassAttribute>()?.name == className);
            if (found == null)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            return found;
        }

        // Calls the method with the Java name and argument count, converting the arguments to its
        // parameter types; an exception thrown inside comes out as an AndroidJavaException.
        internal static object Invoke(Type type, object instance, string methodName, object[] args)
        {
            args = args ?? new object[0];
            BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (instance != null ? BindingFlags.Instance : 0);
            MethodInfo method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.Name + "." + methodName + " with " + args.Length + " arguments");
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object arg = args[i] is AndroidJavaObject wrapped ? wrapped.instance : args[i];
                values[i] = arg == null || parameters[i].ParameterType.IsInstanceOfType(arg)
                    ? arg
                    : Convert.ChangeType(arg, parameters[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            }
            try
            {
                return method.Invoke(method.IsStatic ? null : instance, values);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                throw new AndroidJavaException(inner.GetType().Name + ": " + inner.Message, inner);
            }
        }

        internal static T ToResult<T>(object value)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
            }
            if (value == null || value is T)
            {
                return (T)value;
            }
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        // The Java side's UnityPlayer.UnitySendMessage: delivered on the main thread at the next frame
        // to an active scene object of that name; with none, it is dropped with a warning.
        internal static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            EngineLoop.Post(() =>
            {
                GameObject target = GameObject.SceneObjects().FirstOrDefault(go => go.name == gameObjectName && go.activeInHierarchy);
                if (target == null)
                {
                    Debug.LogWarning("UnitySendMessage: object " + gameObjectName + " not found, " + methodName + " dropped");
                    return;
                }
                try
                {
                    target.SendMessage(methodName, message ?? string.Empty);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            });
        }
    }
}
