using System;

namespace Selvinix.IO.Serialization;

/// <summary>
/// An attribute that indicates the decorated type is a fixed size, even 
/// if the actual size of the data type is ambiguous.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal class FixedSizeAttribute : Attribute
{
    /// <summary>
    /// The size, in bytes, of the decorated type.
    /// </summary>
    internal int Size { get; }

    /// <summary>
    /// Constructs a new instance of this type.
    /// </summary>
    /// <param name="size">The size, in bytes, of the decorated type.</param>
    internal FixedSizeAttribute(int size)
    {
        // Zero and negative sizes are rejected when the attribute is built, which is when the
        // decorated type is first read by reflection.
        if (size <= 0) throw new ArgumentOutOfRangeException(nameof(size), "The size must be greater than zero.");

        Size = size; 
    }
}
