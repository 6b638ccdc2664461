/*
 * Reflection shortcuts for finding a method up a type's base chain and for reading custom
 * attributes of one type. GetAttributes returns null, not an empty array, when nothing matches;
 * GetFirstAttribute and HasAttribute build on it and treat that null as none. Overloads without
 * the flag pass false, so attributes from ancestors are not searched.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Helpers
{
    public class ReflectionHelper
    {
        /// <summary>
        /// Finds the method on the type or, failing that, on its base types, public or not; null
        /// when none has it.
        /// </summary>
        public static MethodInfo GetMethodInfoWithParent(String methodName, Type type)
        {
            MethodInfo result = null;
            // DeclaredOnly limits each step to one type, so the most derived declaration wins;
            // example: a method only on base B, searched from D, misses on D and is found on B.
            // Several same-named overloads on one type make GetMethod throw
            // AmbiguousMatchException.
            for (Type current = type; current != null && result == null; current = current.BaseType)
                result = current.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic |
                    BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            return result;
        }

        public static T[] GetAttributes<T>(ICustomAttributeProvider obj, bool inheret)
            where T : Attribute
        {
            var atributes = obj.GetCustomAttributes(typeof(T), inheret);
            if (CollectionHelper.IsNullOrEmpty(atributes))
                return null;

            return atributes.ToList().Select(attr => (T)attr).ToArray();
        }

        public static T[] GetAttributes<T>(ICustomAttributeProvider obj)
            where T : Attribute
        {
            return GetAttributes<T>(obj, false);
        }

        public static T GetFirstAttribute<T>(ICustomAttributeProvider obj, bool inheret)
            where T : Attribute
        {
            T[] atributes = GetAttributes<T>(obj, inheret);
            if (CollectionHelper.IsNullOrEmpty(atributes))
                return null;

            return atributes.First();
        }

        public static T GetFirstAttribute<T>(ICustomAttributeProvider obj)
            where T : Attribute
        {
            return GetFirstAttribute<T>(obj, false);
        }

        public static bool HasAttribute<T>(ICustomAttributeProvider obj, bool inheret)
            where T : Attribute
        {
            return !CollectionHelper.IsNullOrEmpty(GetAttributes<T>(obj, inheret));
        }
        public static bool HasAttribute<T>(ICustomAttributeProvider obj)
            where T : Attribute
        {
            return HasAttribute<T>(obj, false);
        }

    }
}
