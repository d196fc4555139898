using System.Collections.Generic;

using Selvinix.IO.Serialization.Extensions;

namespace Selvinix.IO.Serialization;

/// <summary>
/// This field holds its own value instead of reading a property, and is never a bit field.
/// </summary>
internal sealed class DynamicDtoField<T> : DtoField where T : struct
{
    /// <summary>
    /// Creates and instance of this type from the provided parameters
    /// </summary>
    /// <param name="name">The name of this field</param>
    /// <param name="offset">The offset of this field in a serialized object</param>
    internal DynamicDtoField(string name, int offset)
        : base(name, offset, typeof(T).GetByteSize(-1), -1)
    { }

    #region Internal Properties

    internal T Value { get; set; }

    internal override void Serialize(ISerializationContext context)
    {
        context.Add(Value);
    }

    internal override void Deserialize(IDeserializationContext context, DeserializationOptions options)
    {
        // No size is passed, so T is always read at its full byte width.
        Value = (T) context.GetValue(typeof(T));
    }

    internal override object GetValue() => Value;

    internal override void SetValue(object value)
    {
        Value = (T)value;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Only the base name, offset and size decide equivalence.
    /// </summary>
    protected override IEnumerable<object> GetEquivalenceComponents()
    {
        yield break;
    }

    protected override IEnumerable<object> GetEqualityComponents()
    {
        yield return Value;
    }

    #endregion
}
