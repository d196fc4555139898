using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Selvinix.IO.Serialization.Extensions;

namespace Selvinix.IO.Serialization;
/// <summary>
/// An implementation of a <see cref="DtoField"/> for generic lists of serializable primitives or <see cref="BinaryDto"/> implementations.
/// </summary>
internal class PropertyListField : DtoField
{
    #region Private Fields

    private readonly PropertyInfo _info;
    private readonly object _source;
    private readonly int _capacity;
    private readonly Type _itemType;
    private readonly double _itemSize;

    #endregion

    /// <summary>
    /// Constructs a new instance of this type
    /// </summary>
    /// <param name="info">Reflection information for the property.  Used to get and set the property value</param>
    /// <param name="source">An instance of the owner of the property to get its reflection information</param>
    /// <param name="ordinal">The ordinal position of this field within the source object. Values go from 1 to N.</param>
    /// <param name="offset">The byte offset for this field when serialized</param>
    internal PropertyListField(PropertyInfo info, object source, int ordinal, int offset, int capacity)
        : base(info.Name, offset, ComputeSize(info, capacity))
    {
        // The base constructor has already run ComputeSize, so the capacity was checked before
        // these assignments.
        _info = info;
        _source = source ?? throw new ArgumentNullException(nameof(source));
        _capacity = capacity;
        Ordinal = ordinal;

        // Cache generic list item type information
        var propertyType = info.PropertyType;
        // Only generic types other than List<> are rejected here; a non-generic property reaches
        // the index below and throws there.
        if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() != typeof(List<>))
            throw new NotSupportedException("The property must be a List<> type");
        _itemType = propertyType.GetGenericArguments()[0];
        // The item size is fixed, so each list element takes the same number of bytes.
        _itemSize = _itemType.GetByteSize();

        // If the item we are dealing with is a serializable DTO, we need to 
        // dynamically update its offset at serialization time.
        if (GetList() is null) CreateNewInstance();
        // Existing DTO items are chained so each one starts where the previous ends.
        UpdateOffsetsIfListOfBinaryDto();
    }
    /// <summary>
    /// The ordinal position of this property in relation to other fields in this object.
    /// </summary>
    internal int Ordinal { get; }

    #region Internal Methods

    /// <summary>
    /// Only the items present are written; a list shorter than its capacity writes fewer bytes than
    /// Size.
    /// </summary>
    internal override void Serialize(ISerializationContext context)
    {
        foreach (var item in GetList()) context.Add(item);
    }

    /// <summary>
    /// Override to properly handle deserialization of this field, which
    /// could indicate a partial deserialization if a non-fixed size DTO is encountered.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="options"></param>
    internal override void Deserialize(IDeserializationContext context, DeserializationOptions options)
    {
        // The offsets are taken from the current items before the list is replaced, so new DTO
        // items inherit their positions.
        var offsets = GatherOffsets();

        CreateNewInstance();
        IList list = GetList();
        for (var i = 0; i < _capacity; ++i)
        {
            // With AllowPartial, reading stops once less than one item remains. Without it,
            // reading carries on and the underlying read fails.
            if (context.RemainingBytes < _itemSize && options.AllowPartial)
                break;
            // offsets is null for lists of non-DTO items. A DTO item that the old list did not
            // hold is placed by its index after the start of this field.
            list.Add(context.GetValue(_itemType, offset: offsets == null ? null : i < offsets.Count ? offsets[i] : Offset + i * _itemSize));
        }
    }

    internal override object GetValue()
    {
        return GetList();
    }

    internal override void SetValue(object value)
    {
        SetList(value);
    }

    #endregion

    #region Private Methods

    private IList GetList()
    {
        return (IList)_info.GetValue(_source);
    }

    private void SetList(object value)
    {
        _info.SetValue(_source, value);
    }

    /// <summary>
    /// The list is created with its capacity already set, which leaves it empty.
    /// </summary>
    private void CreateNewInstance()
    {
        // Get new instance with the configured capacity
        var instance = Activator.CreateInstance(typeof(List<>).MakeGenericType(_info.PropertyType.GetGenericArguments()[0]), new object[] { _capacity });
        SetList(instance);
    }

    #endregion
    #region Private Static Methods

    /// <summary>
    /// Size is the item size times the capacity, for example 4 ints giving 16 bytes.
    /// </summary>
    private static double ComputeSize(PropertyInfo info, int capacity)
    {
        var args = info.PropertyType.GetGenericArguments();

        if (args.Length > 1)
            throw new NotSupportedException("Generic properties only support a single generic type.");

        if (capacity < 1)
            throw new NotSupportedException("Generic properties must have a capacity of at least one.");

        return args[0].GetByteSize() * capacity;
    }
    #endregion

    #region Protected Methods

    protected override IEnumerable<object> GetEquivalenceComponents()
    {
        yield return Ordinal;
        yield return _info;
        yield return _capacity;
        yield return _itemSize;
        yield return _itemType;
    }
    protected override IEnumerable<object> GetEqualityComponents()
    {
        yield return Ordinal;
        yield return _info;
        yield return _capacity;
        yield return _itemSize;
        yield return _itemType;

        // Compare the values
        yield return GetList();
    }

    #endregion
    /// <summary>
    /// Each DTO is placed after the one before it, starting from index 1, so the first item keeps
    /// its own offset.
    /// </summary>
    private void UpdateOffsetsIfListOfBinaryDto()
    {
        var itemType = _info.PropertyType.GenericTypeArguments[0];
        if (SerializationExtensions.IsSameOrSubclass(typeof(BinaryDto), itemType))
        {
            var list = GetList();
            for(int i = 1; i < list.Count; i++)
            {
                var lastDto = list[i - 1] as BinaryDto;
                ((BinaryDto)list[i]).PlaceThisAfter(lastDto);
            }
        }
    }

    private List<double> GatherOffsets()
    {
        List<double> offsets = null;
        if (IsBinaryDtoList())
        {
            var list = GetList();
            offsets = new List<double>(list.Count);
            for(int i = 0; i < list.Count; ++i)
            {
                var serializedItem = (BinaryDto)list[i];
                // The first field's offset stands for the item's offset, so each DTO needs at
                // least one field.
                offsets.Add(serializedItem.Fields[0].Offset);
            }
        }

        return offsets;
    }

    private bool IsBinaryDtoList()
    {
        var itemType = _info.PropertyType.GenericTypeArguments[0];
        return SerializationExtensions.IsSameOrSubclass(typeof(BinaryDto), itemType);
    }
}
