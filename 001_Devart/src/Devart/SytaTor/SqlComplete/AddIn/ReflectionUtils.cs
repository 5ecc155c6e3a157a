using System;
using System.Reflection;

namespace Devart.SytaTor.SqlComplete.AddIn
{
    /// <summary>
    /// Reaches members of the host's objects by name, public or not. A Type given as the target
    /// stands for the static members of that type.
    /// </summary>
    public static class ReflectionUtils
    {
        private const BindingFlags AnyVisibility = BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Finds a loaded assembly by its full name, or by its simple name when fullName is false;
        /// null when none is loaded.
        /// </summary>
        public static Assembly GetAssembly(string name, bool fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName assemblyName = assembly.GetName();
                if (string.Equals(fullName ? assemblyName.FullName : assemblyName.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly;
                }
            }
            return null;
        }

        /// <summary>
        /// The type from the assembly of that name, loaded or else loaded from the program's folder.
        /// </summary>
        public static Type CreateType(string assemblyName, string typeName)
        {
            Assembly assembly = GetAssembly(assemblyName, false) ?? Assembly.Load(assemblyName);
            return assembly.GetType(typeName, true);
        }

        public static object CreateInstance(Type type, params object[] args)
        {
            return Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Reads a field or property, looked up from the target's type down to its bases.
        /// </summary>
        public static T Get<T>(object target, string memberName)
        {
            Type type = TargetType(ref target);
            BindingFlags flags = Flags(target) | BindingFlags.DeclaredOnly;
            for (Type current = type; current != null; current = current.BaseType)
            {
                PropertyInfo property = current.GetProperty(memberName, flags);
                if (property != null)
                {
                    return (T)property.GetValue(target, null);
                }
                FieldInfo field = current.GetField(memberName, flags);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new MissingMemberException(type.FullName, memberName);
        }

        public static T Invoke<T>(object target, string methodName, params object[] args)
        {
            Type type = TargetType(ref target);
            return (T)FindMethod(type, methodName, Flags(target)).Invoke(target, args);
        }

        public static void InvokeVoid(object target, string methodName, object[] args)
        {
            Invoke<object>(target, methodName, args);
        }

        public static void AddEventHandler(object target, string eventName, Delegate handler)
        {
            Type type = TargetType(ref target);
            EventInfo eventInfo = type.GetEvent(eventName, Flags(target));
            if (eventInfo == null)
            {
                throw new MissingMemberException(type.FullName, eventName);
            }
            eventInfo.AddEventHandler(target, handler);
        }

        private static MethodInfo FindMethod(Type type, string methodName, BindingFlags flags)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                MethodInfo method = current.GetMethod(methodName, flags | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    return method;
                }
            }
            throw new MissingMethodException(type.FullName, methodName);
        }

        /// <summary>
        /// The type whose members are looked up; a Type target becomes null, for static members.
        /// </summary>
        private static Type TargetType(ref object target)
        {
            Type type = target as Type;
            if (type != null)
            {
                target = null;
                return type;
            }
            return target.GetType();
        }

        private static BindingFlags Flags(object target)
        {
            return AnyVisibility | (target == null ? BindingFlags.Static : BindingFlags.Instance);
        }
    }
}
