using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selvinix.Core;
using Selvinix.IO.Serialization.Extensions;

namespace Selvinix.IO.Serialization;

/// <summary>
/// A <see cref="BinaryDto"/> is a data transfer object used for (de)serializing data in explicit formats.
/// </summary>
internal abstract class BinaryDto : ValueObject, IBinarySerializable
{
    private readonly List<DtoField> _fields;
    /// <summary>
    /// Sizes and offsets are in bytes and may be fractional to allow bit fields, but a fixed size
    /// is a whole number of bytes; zero means no fixed size.
    /// </summary>
    private int _fixedSize;

    protected BinaryDto()
    {
        _fields = new List<DtoField>();
        var fixedSizeAttr = GetType().GetCustomAttribute<FixedSizeAttribute>();
        if (fixedSizeAttr != null)
        {
            _fixedSize = fixedSizeAttr.Size;
        }

        var bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        // Find all properties in the class that are decorated with BinaryFieldAttribute
        var fieldProperties = GetType().GetProperties(bindingFlags)
            .Select(p => (PropertyInfo: p, Attribute: p.GetCustomAttribute<BinaryFieldAttribute>()))
            .Where(t => t.Attribute != null)
            .OrderBy(pf => pf.Attribute!.Ordinal)
            .ToList();

        // Verify that the attributes have unique ordinal values
        var attributes = fieldProperties.Select(f => f.Attribute!).ToList();
        // Two properties with the same ordinal would make field order ambiguous, so the first
        // duplicate found is reported.
        var duplicate = attributes.GroupBy(p => p.Ordinal).Where(g => g.Count() > 1).SelectMany(g => g).FirstOrDefault();
        if (duplicate != null)
        {
            throw new NotSupportedException($"Multiple ordinal values of {duplicate}");
        }

        // Verify that the attributes are monotonically increasing
        attributes.Skip(1).Select((x, index) =>
        {
            // Ordinals must increase by exactly one with no gaps, but they need not start at zero;
            // ordinals 2, 3, 4 pass, while 0, 2 fails.
            if (x.Ordinal != attributes[index].Ordinal + 1)
            {
                throw new NotSupportedException("Ordinal values must be monotonically increasing");
            }
            return x;
        }).ToList();

        // The running offset grows by each field's size, so without explicit offsets fields are
        // packed end to end, for example a 1-byte field followed by a 4-bit field at offset 1.0.
        double offset = 0;
        foreach ((var property, var binaryField) in fieldProperties)
        {
            // An attribute offset of zero means "use the running offset", so a field can never be
            // placed explicitly at offset zero after other fields.
            var explicitOffset = binaryField.Offset > 0 ? binaryField.Offset : offset;
            // Explicit offsets may leave gaps but never move backwards into a field already
            // placed.
            if (explicitOffset < offset)
            {
                throw new InvalidOperationException("Offset for property " + property.Name + " overlapped with a previously defined field.");
            }

            DtoField field;
            var type = property.PropertyType;
            if (type.IsSerializablePrimitive() || type.IsEnum || type == typeof(Bits))
            {
                field = new PropertyDtoField(property, this, binaryField.Ordinal, explicitOffset, binaryField.BitCount);
            }
            else if (type.IsGenericList())
            {
                // List fields need a whole-byte start, so a fractional running offset is converted
                // to an integer here.
                field = new PropertyListField(property, this, binaryField.Ordinal, Convert.ToInt32(explicitOffset), binaryField.Capacity);
            }
            else
            {
                throw new NotSupportedException(
                    $"The property type {type} cannot be serialized.");
            }

            AddField(field);
            // The running offset moves to the end of this field, gap before an explicit offset
            // included, so a later implicit field starts after it.
            offset = field.Offset + field.Size;
        }
    }

    /// <summary>
    /// Gets whether the DTO has a fixed size. If it does, it will always have the same size going in and out.
    /// </summary>
    internal bool HasFixedSize => _fixedSize > 0;
    /// <summary>
    /// Gets the total size of the fields contained in the DTO.
    /// </summary>
    internal double TotalFieldSize => _fields.Sum(f => f.Size);
    /// <summary>
    /// The size of the DTO. If the DTO has an explicit <see cref="FixedSize"/>, this get property will return the fixed size.
    /// </summary>
    internal double Size => !HasFixedSize ? TotalFieldSize : _fixedSize;
    /// <summary>
    /// Get or set whether to allow deserialization by incoming byte blobs that are smaller than then the fields defined in the DTO
    /// </summary>
    internal bool AllowPartialDeserialization { get; set; }
    /// <summary>
    /// Gets or sets the size of the DTO when it is serialized or deserialized.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">Thrown if the value provided is smaller than the serialized fields</exception>
    internal int FixedSize
    {
        get => _fixedSize;
        set
        {
            // Zero or a negative value is accepted as "no fixed size"; any positive value must
            // hold all fields that are already added.
            if ((value > 0) && (value < TotalFieldSize))
            {
                throw new ArgumentOutOfRangeException(nameof(value),
                    "The fixed size must be at least as big as the contained field size.");
            }
            _fixedSize = value;
        }
    }

    /// <summary>
    /// Adds a field to the DTO.
    /// </summary>
    /// <param name="field">The nonnull field.</param>
    /// <returns>Returns the same field for chaining.</returns>
    /// <exception cref="ArgumentNullException">Thrown if the field is null</exception>
    /// <exception cref="InvalidOperationException">Thrown if adding the field will put the DTO out of bounds.</exception>
    internal DtoField AddField(DtoField field)
    {
        if (field == null)
        {
            throw new ArgumentNullException(nameof(field));
        }

        if (HasFixedSize)
        {
            // Both the total of all sizes and the end of this field must fit, since explicit
            // offsets can leave gaps.
            if (TotalFieldSize + field.Size > _fixedSize)
            {
                throw new InvalidOperationException(
                    "The field cannot fit in the fixed-size DTO.");
            }
            if (field.Offset + field.Size > _fixedSize)
            {
                throw new InvalidOperationException(
                    "The field cannot fit in the fixed-size DTO.");
            }
        }

        _fields.Add(field);
        return field;
    }

    /// <summary>
    /// Adds a field to the DTO
    /// </summary>
    /// <typeparam name="T">The underlying type of the field. This must be a numeric type (or cannot be any other unserializable type).</typeparam>
    /// <param name="name">Name of the field. This must not be null or empty.</param>
    /// <param name="initialValue">The optional initial value. This default to the default value of the generic type.</param>
    /// <exception cref="ArgumentNullException">Thrown if the name is null or empty.</exception>
    internal DtoField AddField<T>(string name, T initialValue = default) where T : struct
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(nameof(name));
        }

        // A new dynamic field is placed directly after the total size of the existing fields,
        // which ignores gaps made by explicit offsets.
        var field = new DynamicDtoField<T>(name, Convert.ToInt32(TotalFieldSize)) { Value = initialValue };
        return AddField(field);
    }

    /// <summary>
    /// Serialization to a <see cref="ISerializationContext"/>
    /// </summary>
    /// <param name="context">The serialization context.</param>
    public void Serialize(ISerializationContext context)
    {
        foreach (var field in _fields)
        {
            // Seeking only when the position differs keeps packed fields contiguous and still
            // honours explicit offsets and gaps.
            if (context.Position != field.Offset)
            {
                context.Seek(field.Offset);
            }

            field.Serialize(context);
        }

        // Padding is meant to fill the fixed size: its whole bytes are added as zero bytes and any
        // fraction is added as zero bits.
        var spareSpace = Size - context.Position;
        var bytes = Convert.ToInt32(Math.Truncate(spareSpace));
        var bits = Bits.ByteCountToBitCount(spareSpace - bytes);

        if (bytes >= 1)
        {
            context.Add(new byte[bytes]);
        }
        if (bits > 0)
        {
            context.Add(new Bits(bits));
        }
    }

    /// <summary>
    /// Deserialization from an <see cref="IDeserializationContext"/>
    /// </summary>
    /// <param name="context">The deserialization context</param>
    public void Deserialize(IDeserializationContext context)
    {
        foreach (var field in _fields)
        {
            if (context.Position != field.Offset)
            {
                context.Seek(field.Offset);
            }

            // Each field gets new options built from the current AllowPartialDeserialization
            // setting.
            field.Deserialize(context, new DeserializationOptions { AllowPartial = AllowPartialDeserialization });
        }
    }

    /// <summary>
    /// Gets the list of fields.
    /// </summary>
    internal IReadOnlyList<DtoField> Fields => _fields;

    /// <summary>
    /// Finds and returns a field by its name.
    /// </summary>
    /// <param name="fieldName">The name of the field.</param>
    /// <returns>The found <see cref="DtoField"/></returns>
    internal DtoField GetField(string fieldName)
    {
        if (string.IsNullOrEmpty(fieldName))
        {
            throw new ArgumentNullException(nameof(fieldName));
        }

        // First throws if no field has this name; it never returns null.
        return _fields.First(f => f.Name == fieldName);
    }

    /// <summary>
    /// Copies values from another DTO, provided that the DTOs are equivalent fields-wise. 
    /// </summary>
    /// <param name="other">The other DTO.</param>
    /// <returns>A copy of this DTO</returns>
    /// <exception cref="InvalidOperationException">Thrown if the structures of the DTOs are different</exception>
    internal BinaryDto CopyFrom(BinaryDto other)
    {
        if (!IsEquivalentTo(other))
        {
            throw new InvalidOperationException(
                "A DTO can only be copied from DTOs of the same type.");
        }

        for (var idx = 0; idx < _fields.Count; idx++)
        {
            // Fields are copied by matching position, which the equivalence check above makes sure
            // is consistent.
            _fields[idx].SetValue(other._fields[idx].GetValue());
        }

        _fixedSize = other._fixedSize;
        AllowPartialDeserialization = other.AllowPartialDeserialization;

        return this;
    }

    /// <inheritdoc/>
    protected override IEnumerable<object?> GetEqualityComponents()
    {
        yield return _fixedSize;
        yield return AllowPartialDeserialization;
        foreach (var field in _fields)
        {
            yield return field;
        }
    }

    /// <summary>
    /// Gets whether another DTO is the same as this one - same type, same fields.
    /// </summary>
    /// <param name="other">The other DTO.</param>
    /// <returns>True if the DTOs are equivalent.</returns>
    internal bool IsEquivalentTo(BinaryDto other)
    {
        if (other == null)
        {
            return false;
        }

        // check types
        if (other.GetType() != GetType())
            return false;

        var components1 = GetEquivalenceComponents();
        var components2 = other.GetEquivalenceComponents();
        if (!components1.SequenceEqual(components2))
        {
            return false;
        }

        // Check the fields
        foreach ((var field1, var field2) in _fields.Zip(other._fields, (f1, f2) => (f1, f2)))
        {
            if (!field1.IsEquivalentTo(field2))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Subclasses can override this to allow them to do additional equivalence checks.
    /// </summary>
    /// <returns>A collection of of values relevant to which the DTO is equivilent.</returns>
    protected virtual IEnumerable<object?> GetEquivalenceComponents()
    {
        yield return _fields.Count;
    }

    /// <summary>
    /// Gets the very start of the first field of the DTO
    /// </summary>
    private double FirstPosition() => _fields.Min()!.Offset;

    /// <summary>
    /// Magically moves this DTO after another other and increments the offsets of the fields.
    /// </summary>
    /// <remarks><b>WARNING: magical, possibly destructive behavior.</b></remarks>
    internal void PlaceThisAfter(BinaryDto? otherBdto)
    {
        if (otherBdto == null)
        {
            return;
        }

        // Fields of this DTO are moved to start right after the other DTO; for example, another
        // DTO starting at 2 with size 3 moves these fields by 5.
        var offset = otherBdto.FirstPosition() + otherBdto.Size;
        IncrementOffsets(offset);
    }

    /// <summary>
    /// Increments the offset of all fields contained in this DTO by a provided amount.
    /// </summary>
    internal void IncrementOffsets(double? offsetOffset)
    {
        if (!offsetOffset.HasValue)
        {
            return;
        }

        foreach (var field in _fields)
        {
            // Each offset grows by the amount given, so calling this twice shifts the fields
            // twice.
            field.IncrementOffset((double)offsetOffset);
        }
    }
    internal bool HasNullField()
    {
        // The check recurses into nested DTO values so a null anywhere in the tree is found.
        return _fields.Exists(f => f.GetValue() == null || ((f.GetValue() as BinaryDto)?.HasNullField() ?? false));
    }

}
