using System;
using System.Collections.Generic;
using System.Reflection;

using Selvinix.IO.Serialization.Extensions;

namespace Selvinix.IO.Serialization;
/// <summary>
/// An implementation of a <see cref="DtoField"/> for serializable primitives, all numeric channel indexes, and enumerations.
/// </summary>
internal class PropertyDtoField : DtoField
{
    #region Private Fields

    private readonly object _source;
    private readonly PropertyInfo _info;

    #endregion

    /// <summary>
    /// Constructs a new instance of this type
    /// </summary>
    /// <param name="info">Reflection information for the property.  Used to get and set the property value</param>
    /// <param name="source">An instance of the owner of the property to get its reflection information</param>
    /// <param name="ordinal">The ordinal position of this field within the source object. Values go from 1 to N.</param>
    /// <param name="offset">The byte offset for this field when serialized</param>
    internal PropertyDtoField(PropertyInfo info, object source, int ordinal, double offset, int bitCount = -1)
        : base(info.Name, offset, info.PropertyType.GetByteSize(bitCount), bitCount)
    {
        _info = info;
        // The property is read once here, so an unreadable property fails at construction.
        _source = source ?? throw new ArgumentNullException(nameof(source));
        info.GetValue(source);
        Ordinal = ordinal;
    }

    internal int Ordinal { get; }

    #region Internal Methods

    internal override void Serialize(ISerializationContext context)
    {
        // Size is passed through so bit fields, sized under one byte, are packed as bits.
        context.Add(GetValue(), Size);
    }

    internal override void Deserialize(IDeserializationContext context, DeserializationOptions options)
    {
        SetValue(context.GetValue(_info.PropertyType, Size));
    }

    internal override object GetValue()
    {
        return _info.GetValue(_source);
    }

    internal override void SetValue(object value)
    {
        // Bit-field reads return Bits; these are converted to the property type, using an enum's
        // underlying integer, before assignment.
        if (value is Bits bits && _info.PropertyType != typeof(Bits))
        {
            var fieldType = _info.PropertyType.IsEnum ? Enum.GetUnderlyingType(_info.PropertyType) : _info.PropertyType;
            _info.SetValue(_source, Convert.ChangeType(bits.Value, fieldType));
        }
        else
            _info.SetValue(_source, value);
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// The ordinal takes part so two properties at the same offset with a different position are
    /// not equivalent.
    /// </summary>
    protected override IEnumerable<object> GetEquivalenceComponents()
    {
        yield return Ordinal;
    }

    protected override IEnumerable<object> GetEqualityComponents()
    {
        yield return Ordinal;
        yield return GetValue();
    }

    #endregion
}
