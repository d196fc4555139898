using System.IO;

namespace Selvinix.IO.Serialization;
/// <summary>
/// Bits are gathered into a single byte buffer and written only when 8 are filled; a partial byte
/// stays unwritten until more bits arrive.
/// </summary>
internal class BitWriter : BinaryWriter
{
    /// <summary>
    /// A temporary buffer to store bits to write to the stream. Has an initial size of 8 bits.
    /// </summary>
    private readonly Bits _cachedByte = new Bits(Bits.BITS_PER_BYTE);

    internal BitWriter(Stream stream) : base(stream) { }

    public override void Write(bool bitValue)
    {
        // The first bit written ends up as the most significant bit of the output byte.
        _cachedByte.Push(bitValue);
        if (_cachedByte.NumCurrentBits >= Bits.BITS_PER_BYTE)
        {
            var byteValue = _cachedByte.RemoveByte();
            // The byte overload is used here, so this does not call back into the bool override.
            Write(byteValue);
        }
    }

    internal void Write(Bits value)
    {
        while(!value.IsEmpty)
        {
            // Bits are moved from the low end of the value into the higher positions of the cache,
            // a few at a time until the value is empty.
            _cachedByte.Add(value);
            if (_cachedByte.NumCurrentBits >= Bits.BITS_PER_BYTE)
            {
                var byteValue = _cachedByte.RemoveByte();
                Write(byteValue);
            }
        }
    }

    /// <summary>
    /// Only the base disposal runs; any bits still in the cache are lost.
    /// </summary>
    internal new void Dispose()
    { 
        base.Dispose();
    }
}
