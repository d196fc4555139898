using System;
using System.IO;

using Selvinix.Binary.Extensions;
using Selvinix.IO.Serialization.Extensions;

namespace Selvinix.IO.Serialization;

/// <summary>
/// A serializer and deserializer for binary data streams
/// </summary>
internal sealed class BinarySerializer : ISerializationContext, IDisposable, IDeserializationContext
{
    #region Private Fields

    // Binary reader and writer.
    private readonly BitMemoryStream _stream;
    /// <summary>
    /// The reader and writer share one stream and so one position; interleaving reads and writes
    /// moves the same cursor.
    /// </summary>
    private readonly BitReader _reader;
    private readonly BitWriter _writer;

    #endregion

    #region Constructors
    /// <summary>
    /// Constructs a new BinarySerializer located in the provided buffer.
    /// </summary>
    /// <param name="buffer"></param>
    internal BinarySerializer(byte[] buffer, ByteOrder byteOrder = ByteOrder.LittleEndian)
    {
        // The stream wraps the caller's buffer, so written bytes land in that array and reads see
        // its current contents.
        _stream = new BitMemoryStream(buffer);
        _reader = new BitReader(_stream);
        _writer = new BitWriter(_stream);
        ByteOrder = byteOrder;
    }

    /// <summary>
    /// Constructs a new BinarySerializer located in the provided buffer starting at the
    /// provided index and with the provided count of bytes.
    /// </summary>
    /// <param name="buffer">the buffer containing the bytes.</param>
    /// <param name="index">the index at which to start</param>
    /// <param name="count">the number of bytes in the buffer</param>
    internal BinarySerializer(byte[] buffer, int index, int count, ByteOrder byteOrder = ByteOrder.LittleEndian)
    {
        _stream = new BitMemoryStream(buffer, index, count);
        _reader = new BitReader(_stream);
        _writer = new BitWriter(_stream);
        ByteOrder = byteOrder;
    }

    /// <summary>
    /// Constructs a new BinarySerializer.
    /// </summary>
    internal BinarySerializer(ByteOrder byteOrder = ByteOrder.LittleEndian)
    {
        // With no buffer the stream starts empty and grows as values are added.
        _stream = new BitMemoryStream();
        _reader = new BitReader(_stream);
        _writer = new BitWriter(_stream);
        ByteOrder = byteOrder;
    }

    /// <summary>
    /// Resets the serialization stream to the beginning
    /// </summary>
    internal void Reset()
    {
        // Only the position is rewound; the length and old contents remain, so a shorter rewrite
        // leaves trailing bytes past the new position.
        _stream.Position = 0;
    }

    #endregion

    #region Internal Properties

    /// <summary>
    /// The byte ordering of this serializer
    /// </summary>
    internal ByteOrder ByteOrder { get; }

    /// <summary>
    /// The currently serialized binary data buffer
    /// </summary>
    internal Memory<byte> Data => ((Memory<byte>)_stream.GetBuffer()).Slice(0, (int)_stream.Position);

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the current position of the serialized data stream
    /// </summary>
    public double Position => _writer.BaseStream.Position;
    
    /// <summary>
    /// The size of the buffer remaining to be deserialized
    /// </summary>
    public int RemainingBytes => (int)(_stream.Length - _stream.Position);
    
    /// <summary>
    /// Changes the position in the internal memory stream
    /// </summary>
    /// <param name="position">The position to set the stream to</param>
    public void Seek(double position)
    {
        // The position is a double so it can carry a fractional byte count, the same unit as field
        // offsets and sizes.
        _stream.Seek(position, SeekOrigin.Begin);
    }
    
    /// <summary>
    /// Add a value to the serialization stream
    /// </summary>
    /// <param name="value">The value to add to the serializer</param>
    /// <param name="sizeInBytes">An optional size parameter to support arbitrary bit size values for ints</param>
    /// <exception cref="ArgumentException">Thrown if the provided type is not of a serializable type</exception>
    public void Add(object value, double sizeInBytes = -1)
    {
        // A null value throws here, before any type dispatch.
        Type valueType = value.GetType();

        // Bits are written as they are, whatever size was requested.
        if (value is Bits bits)
        {
            Add(bits);
        }
        else if (0 <= sizeInBytes && sizeInBytes < 1)
        {
            // A size from 0 up to but not including 1 byte marks a bit field. Enums are converted
            // to their underlying integer first, so the value can be widened to a ulong and packed
            // into the bit count, for example 0.375 bytes giving 3 bits.
            var enumValue = Convert.ChangeType(value, valueType.IsEnum ? Enum.GetUnderlyingType(valueType) : valueType);
            Add(Bits.Create(sizeInBytes, Convert.ToUInt64(enumValue)));
        }
        else if (valueType == typeof(char))
            Add((char)value);
        else if (valueType == typeof(byte))
            Add((byte)value);
        else if (valueType == typeof(sbyte))
            Add((sbyte)value);
        else if (valueType == typeof(short))
            Add((short)value);
        else if (valueType == typeof(ushort))
            Add((ushort)value);
        else if (valueType == typeof(int))
            Add((int)value);
        else if (valueType == typeof(uint))
            Add((uint)value);
        else if (valueType == typeof(long))
            Add((long)value);
        else if (valueType == typeof(ulong))
            Add((ulong)value);
        else if (valueType == typeof(float))
            Add((float)value);
        else if (valueType == typeof(double))
            Add((double)value);
        else if (valueType == typeof(bool))
            Add((bool)value);
        else if (SerializationExtensions.IsSameOrSubclass(typeof(BinaryDto), valueType))
            Add((BinaryDto)value);
        else if (valueType.IsEnum)
        {
            // Enums over a whole byte or more are converted to their underlying type and sent back
            // through this method, which then writes them with the matching integer overload.
            var enumValue = Convert.ChangeType(value, Enum.GetUnderlyingType(valueType));
            Add(enumValue);
        }
        else
            throw new ArgumentException("The provided argument cannot be serialized.", nameof(value));
    }

    /// <summary>
    /// Raw bytes are written as given, with no length prefix and no byte order swap.
    /// </summary>
    public void Add(byte[] value)
    {
        _writer.Write(value);
    }

    public void Add(ReadOnlySpan<byte> value)
    {
        _writer.Write(value);
    }

    /// <summary>
    /// Add a character to the serialization stream
    /// </summary>
    /// <param name="value">The character value</param>
    public void Add(char value)
    {
        // A char goes through BinaryWriter's char encoding, so its byte count follows that
        // encoding.
        _writer.Write(value);
    }

    /// <summary>
    /// Add a byte to the serialization stream
    /// </summary>
    /// <param name="value">The byte value</param>
    public void Add(byte value)
    {
        _writer.Write(value);
    }
    
    /// <summary>
    /// Add a signed byte to the serialization stream
    /// </summary>
    /// <param name="value">The signed byte value</param>
    public void Add(sbyte value)
    {
        _writer.Write(value);
    }

    /// <summary>
    /// Add a 16b signed integer to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(short value)
    {
        // Every multi-byte number takes the same branch, so one serializer keeps a single byte
        // order for the whole message.
        if(IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a 16b unsigned integer to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(ushort value)
    {
        if(IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a 32b signed integer to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(int value)
    {
        if(IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a 32b unsigned integer to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(uint value)
    {
        if(IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a 64b signed integer to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(long value)
    {
        if (IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a 64b unsigned integer to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(ulong value)
    {
        if(IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a 32b IEEE single-precision float to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(float value)
    {
        if (IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a 64b IEEE double-precision float to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(double value)
    {
        if(IsBig()) _writer.WriteBig(value);
        else _writer.Write(value);
    }

    /// <summary>
    /// Add a boolean value as a single bit to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(bool value)
    {
        // BitWriter overrides this to buffer one bit at a time, so a bool becomes one bit, not one
        // byte.
        _writer.Write(value);
    }

    /// <summary>
    /// Add a bit structure to the serializer
    /// </summary>
    /// <param name="value">The bits to add</param>
    public void Add(Bits value)
    {
        _writer.Write(value);
    }

    /// <summary>
    /// Add a <see cref="BinaryDto"/> to the serialization stream
    /// </summary>
    /// <param name="value">The value to add</param>
    public void Add(BinaryDto value)
    {
        // The DTO writes its own fields back into this serializer, so nested structures share the
        // stream and its byte order.
        value.Serialize(this);
    }

    /// <summary>
    /// Get a byte array of fixed count from the serialization stream
    /// </summary>
    /// <param name="count">The count of bytes to read</param>
    /// <returns>The byte array</returns>
    public byte[] GetBytes(int count)
    {
        // Fewer bytes than requested come back when the stream runs out.
        return _reader.ReadBytes(count);
    }

    /// <summary>
    /// Gets a value of the specified type
    /// </summary>
    /// <param name="type">The type of value to get</param>
    /// <returns>The value</returns>
    /// <exception cref="ArgumentException">Raised if the type parameter is not a supported data type</exception>
    public object GetValue(Type type, double sizeInBytes = -1, double? offset = default)
    {
        // A size under one byte returns a Bits value whatever the requested type; the caller has
        // to convert it.
        if (0 <= sizeInBytes && sizeInBytes < 1)
        {
            // For example, 0.25 bytes gives 2 bits.
            int bitCount = Bits.ByteCountToBitCount(sizeInBytes);
            return GetBits(bitCount);
        }
        else if (type == typeof(char))
            return GetChar();
        else if (type == typeof(byte))
            return GetByte();
        else if (type == typeof(sbyte))
            return _reader.ReadSByte();
        else if (type == typeof(short))
            return GetInt16();
        else if (type == typeof(ushort))
            return GetUInt16();
        else if (type == typeof(int))
            return GetInt32();
        else if (type == typeof(uint))
            return GetUInt32();
        else if (type == typeof(long))
            return GetInt64();
        else if (type == typeof(ulong))
            return GetUInt64();
        else if (type == typeof(float))
            return GetSingle();
        else if (type == typeof(double))
            return GetDouble();
        else if (type == typeof(bool))
            return GetBoolean();
        else if (type.IsEnum)
            return GetValue(Enum.GetUnderlyingType(type), sizeInBytes);
        else if (SerializationExtensions.IsSameOrSubclass(typeof(BinaryDto), type))
            return GetBinaryDto(type, offset);
        else
            throw new ArgumentException("Unsupported value type", nameof(type));
    }

    /// <summary>
    /// Gets a character value from the serializer
    /// </summary>
    /// <returns>The character value</returns>
    public char GetChar()
    {
        // A char is read with BinaryReader's char decoding, which must match how it was written.
        return _reader.ReadChar();
    }

    /// <summary>
    /// Gets a byte value from the serializer
    /// </summary>
    /// <returns>The byte value</returns>
    public byte GetByte()
    {
        return _reader.ReadByte();
    }

    /// <summary>
    /// Gets a 16b signed integer value from the serializer
    /// </summary>
    /// <returns>The signed integer value</returns>
    public short GetInt16()
    {
        return IsBig() ? _reader.ReadInt16Big() : _reader.ReadInt16();
    } 

    /// <summary>
    /// Gets a 16b unsigned integer value from the serializer
    /// </summary>
    /// <returns>The unsigned integer value</returns>
    public ushort GetUInt16()
    {
        return IsBig() ? _reader.ReadUInt16Big() : _reader.ReadUInt16();
    }

    /// <summary>
    /// Gets a 32b signed integer value from the serializer
    /// </summary>
    /// <returns>The signed integer value</returns>
    public int GetInt32()
    {
        return IsBig() ? _reader.ReadInt32Big() : _reader.ReadInt32();
    }

    /// <summary>
    /// Gets a 32b unsigned integer value from the serializer
    /// </summary>
    /// <returns>The unsigned integer value</returns>
    public uint GetUInt32()
    {
        return IsBig() ? _reader.ReadUInt32Big() : _reader.ReadUInt32();
    }

    /// <summary>
    /// Gets a 64b signed integer value from the serializer
    /// </summary>
    /// <returns>The signed integer value</returns>
    public long GetInt64()
    {
        return IsBig() ? _reader.ReadInt64Big() : _reader.ReadInt64();
    }

    /// <summary>
    /// Gets a 64b unsigned integer value from the serializer
    /// </summary>
    /// <returns>The unsigned integer value</returns>
    public ulong GetUInt64()
    {
        return IsBig() ? _reader.ReadUInt64Big() : _reader.ReadUInt64();
    }

    /// <summary>
    /// Gets a 32b single precision floating point value from the serializer
    /// </summary>
    /// <returns>The floating point value</returns>
    public float GetSingle()
    {
        return IsBig() ? _reader.ReadSingleBig() : _reader.ReadSingle();
    }

    /// <summary>
    /// Gets a 64b double precision floating point value from the serializer
    /// </summary>
    /// <returns>The floating point value</returns>
    public double GetDouble()
    {
        return IsBig() ? _reader.ReadDoubleBig() : _reader.ReadDouble();
    }

    /// <summary>
    /// Gets a boolean value from the serializer
    /// </summary>
    /// <returns>The boolean value</returns>
    public bool GetBoolean()
    {
        // This reads a whole byte through BinaryReader, while Add(bool) writes a single bit; they
        // are not symmetric.
        return _reader.ReadBoolean();
    }

    public Bits GetBits(int sizeInBits)
    {
        // Reads whole bytes from the stream as the cached bits run out.
        return _reader.ReadBits(sizeInBits);
    }

    internal BinaryDto GetBinaryDto(Type t, double? offset)
    {
        // The DTO type needs a public parameterless constructor. Its offsets are shifted before
        // deserializing, so nested fields line up with where the DTO sits in the parent.
        var dto = (BinaryDto)Activator.CreateInstance(t);
        dto.IncrementOffsets(offset);
        dto.Deserialize(this);
        return dto;
    }

    #endregion

    /// <summary>
    /// The reader and writer were built over the stream already disposed above.
    /// </summary>
    public void Dispose()
    {
        _stream.Dispose();
        _reader.Dispose();
        _writer.Dispose();
    }

    /// <summary>
    /// Any ordering other than BigEndian is treated as little endian.
    /// </summary>
    private bool IsBig() => ByteOrder == ByteOrder.BigEndian;
}
