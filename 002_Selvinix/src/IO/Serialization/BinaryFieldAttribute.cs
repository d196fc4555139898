using System;

namespace Selvinix.IO.Serialization;

/// <summary>
/// Attribute that is assigned to fields of a <see cref="BinaryDto"/>, that allow the dto to find and identify the fields for serialization and deserializaiton
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal class BinaryFieldAttribute : Attribute
{
    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="ordinal">The 0-based index of the field relative to the first properties of the <see cref="BinaryDto"/>.</param>
    /// <param name="offset">The byte-offset of the field. If this is zero, the offset will be implicity calculated by the size of the field.</param>
    /// <param name="capacity">The capacity/size of the field, if it is a list of DtoSerializables.</param>
    /// <param name="numberOfBits">The maxmimum number of bits in a field, assuming the underlying object is of type <see cref="Bits"/>.</param>
    internal BinaryFieldAttribute(int ordinal, int offset = 0, int capacity = 0, int numberOfBits = -1)
    {
        // Ordinals and offsets may not be negative, and numberOfBits uses -1 to mean no bit limit.
        if (ordinal < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(ordinal));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(offset));
        }
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(capacity));
        }
        if (numberOfBits < 0 && numberOfBits != -1)
        {
            throw new ArgumentOutOfRangeException(nameof(numberOfBits));
        }
        Ordinal = ordinal;
        Offset = offset;
        Capacity = capacity;
        BitCount = numberOfBits;
    }

    /// <summary>
    /// Gets the 0-based index of a property. If two or more properties have the same ordinal, an exception will be thrown.
    /// </summary>
    internal int Ordinal { get; }
    /// <summary>
    /// The explicit byte offset of a property. If this is not explicitly defined in the attribute. Defaults to zero.
    /// </summary>
    internal double Offset { get; }
    /// <summary>
    /// The size/capacity of a list. This is only used for containers of serializable objects.
    /// </summary>
    internal int Capacity { get; }
    /// <summary>
    /// The number of bits the field should occupy.
    /// </summary>
    internal int BitCount { get; }
}
