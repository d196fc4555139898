/*
 * Shorthand for asking whether an attribute of type T is applied to a property or field, using
 * Attribute.IsDefined.
 */
using System;
using System.Reflection;

namespace Selvinix.Core.Reflection
{
	internal static class ReflectionExtensions
    {
        internal static bool HasAttribute<T>(this PropertyInfo info) where T : Attribute
        {
            return Attribute.IsDefined(info, typeof(T));
        }

        internal static bool HasAttribute<T>(this FieldInfo info) where T : Attribute
        {
            return Attribute.IsDefined(info, typeof(T));
        }
    }
}
