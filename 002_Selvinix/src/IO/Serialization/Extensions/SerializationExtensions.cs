using System;

namespace Selvinix.IO.Serialization.Extensions;

internal static class SerializationExtensions
{
    /// <summary>
    /// Retrieves the serial byte size of the current type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="InvalidOperationException"></exception>
    internal static double GetByteSize(this Type type, int bitCount = -1)
    {
        if (type == null) throw new ArgumentNullException(nameof(type));

        // Fixed-width primitives are checked before bitCount, so a bit count never shrinks them.
        if (type == typeof(char)
            || type == typeof(byte)
            || type == typeof(sbyte)
            || type == typeof(bool))
            return 1;
        else if (type == typeof(short)
            || type == typeof(ushort))
            return 2;
        else if (type == typeof(int)
            || type == typeof(uint)
            || type == typeof(float))
            return 4;
        else if (type == typeof(long)
            || type == typeof(ulong)
            || type == typeof(double))
            return 8;
        else if (bitCount >= 0)
            return bitCount / Bits.BITS_PER_BYTE_D;
        else if (type.IsEnum)
            return Enum.GetUnderlyingType(type).GetByteSize();
        else if (IsSameOrSubclass(typeof(BinaryDto), type))
        {
            // Building a throwaway instance needs a parameterless constructor and pays its full
            // cost on each call.
            var dto = (BinaryDto)Activator.CreateInstance(type);
            return dto.Size;
        }
        else throw new InvalidOperationException($"Unsupported data type {type}");
    }

    /// <summary>
    /// Indicates whether the current type is a serializable primitive type.
    /// </summary>
    /// <param name="type">the type to check</param>
    /// <returns>True if serializable primitive.</returns>
    /// <exception cref="ArgumentNullException"></exception>
    internal static bool IsSerializablePrimitive(this Type type)
    {
        if(type == null) throw new ArgumentNullException(nameof(type));

        return type == typeof(char)
            || type == typeof(byte)
            || type == typeof(sbyte)
            || type == typeof(short)
            || type == typeof(ushort)
            || type == typeof(int)
            || type == typeof(uint)
            || type == typeof(long)
            || type == typeof(ulong)
            || type == typeof(float)
            || type == typeof(double)
            || type == typeof(bool);
    }

    /// <summary>
    /// Indicates whether the current type is a generic list.
    /// </summary>
    internal static bool IsGenericList(this Type type)
    {
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>);
    }

    /// <summary>
    /// Indicates whether the potential descendant is a subtype of potential base.
    /// This also considers values of which are the same as base to be true.
    /// </summary>
    /// <param name="potentialBase">The type thought of as the parent type.</param>
    /// <param name="potentialDescendant">The potential child or same type of parent.</param>
    /// <returns>True if potentialDescendant is the same as or a subtype of potentialBase, false otherwise.</returns>
    internal static bool IsSameOrSubclass(Type potentialBase, Type potentialDescendant)
    {
        // IsSubclassOf is false for interfaces and for the same type, so equality is checked
        // separately.
        return potentialDescendant.IsSubclassOf(potentialBase)
               || potentialDescendant == potentialBase;
    }
}
