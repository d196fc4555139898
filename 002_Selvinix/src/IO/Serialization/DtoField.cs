using System;
using System.Collections.Generic;
using System.Linq;

using Selvinix.Core;

namespace Selvinix.IO.Serialization;

/// <summary>
/// An abstract class which defines a serializable field within a <see cref="BinaryDto"/> serializable object.
/// </summary>
internal abstract class DtoField : ValueObject, IComparable
{
    #region Public Methods

    /// <summary>
    /// Serializes the field using the provided <see cref="ISerializationContext"/>
    /// </summary>
    /// <param name="context">The context to use in serializing this field</param>
    internal abstract void Serialize(ISerializationContext context);

    /// <summary>
    /// Deserializes the field using the provided <see cref="IDeserializationContext"/>
    /// </summary>
    /// <param name="context">The context from which to deserialize this field</param>
    internal abstract void Deserialize(IDeserializationContext context, DeserializationOptions options);

    /// <summary>
    /// Gets the current value of the field
    /// </summary>
    /// <returns>The field's value</returns>
    internal abstract object GetValue();

    /// <summary>
    /// Sets the field to the provided value.  Throws exception if value is inconsistent with the field type.
    /// </summary>
    /// <param name="value">The value to set</param>
    internal abstract void SetValue(object value);

    #endregion

    #region Constructors

    /// <summary>
    /// Constructs a new instance of this type.
    /// </summary>
    /// <param name="name">Name of the this field</param>
    /// <param name="offset">The byte offset of this field in an instance of its host serializable object</param>
    /// <param name="size">The size, in bytes, of this field in an instance of its host serializable object</param>
    protected DtoField(string name, double offset, double size, int sizeInBits = -1)
    {
        // The name has to be present because equivalence checks compare fields by name.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentNullException(nameof(name));

        if (offset < 0)
            throw new ArgumentOutOfRangeException(nameof(offset));

        // A zero size is rejected even for bit fields, so a bit field needs a nonzero byte-size
        // estimate as well.
        if (size <= 0)
            throw new ArgumentOutOfRangeException(nameof(size));

        Name = name;
        Offset = offset;
        Size = size;
        // -1 means the field is byte-sized; its bit size comes from the byte size, so 2 bytes
        // gives 16 bits.
        if (sizeInBits == -1)
        {
            BitSize = Bits.ByteCountToBitCount(size);
            IsBitField = false;
        }
        else
        {
            // For a bit field the exact bit count overrides the size passed in, for example 3 bits
            // giving 0.375 bytes.
            Size = sizeInBits / Bits.BITS_PER_BYTE_D;
            BitSize = sizeInBits;
            IsBitField = true;
        }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Gets components that represent the equivalence of this Dto Field type.  Used to validate that this object is the correct abstract type.
    /// </summary>
    /// <returns></returns>
    protected abstract IEnumerable<object> GetEquivalenceComponents();

    #endregion

    #region Internal Properties

    /// <summary>
    /// Name of the field.  This usually matches the associated property.
    /// </summary>
    internal string Name { get; }

    /// <summary>
    /// The offset of this field in the owning Dto instance.
    /// </summary>
    internal double Offset { get; private set; }

    /// <summary>
    /// The size of this field, in bytes, in serialized form.
    /// </summary>
    internal double Size { get; }

    /// <summary>
    /// Indicates whether the field is a fixedsize or bit field type.
    /// </summary>
    internal bool IsBitField { get; }

    /// <summary>
    /// The size of the field in bits, which matches the Size property for fixed size and bit fields.
    /// </summary>
    internal int BitSize { get; }

    #endregion

    #region Internal Methods
    
    /// <summary>
    /// Determines if this object is of the same type and has the same characteristics as the provided value.
    /// </summary>
    /// <param name="other">The object to compare equivalency to this instance</param>
    /// <returns>True if equivalent, false otherwise.</returns>
    internal virtual bool IsEquivalentTo(DtoField other)
    {

        // Values are not compared here, only the shape: type, name, offset, size and the subclass
        // components.
        if (other == null) return false;
        if (GetType() != other.GetType()) return false;
        if (Name != other.Name) return false;
        if (Offset != other.Offset) return false;
        if (Size != other.Size) return false;
        return GetEquivalenceComponents().SequenceEqual(other.GetEquivalenceComponents());
    }
    
    /// <summary>
    /// Modifies the offset value in this object by a certain amount.
    /// </summary>
    /// <param name="amount"></param>
    internal void IncrementOffset(double amount)
    {
        // The offset is shifted in place, so calling this twice shifts it twice.
        Offset += amount;
    }
    #endregion

    /// <summary>
    /// Fields sort by offset, bit fields less than one byte apart included.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (!(obj is DtoField))
            throw new ArgumentException("obj is not the same type as this instance.");

        var other = (DtoField)obj;
        return Offset.CompareTo(other.Offset);
    }
}
