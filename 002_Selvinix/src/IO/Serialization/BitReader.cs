using System.IO;

using Selvinix.Core;

namespace Selvinix.IO.Serialization;

/// <summary>
/// Bits are taken from whole bytes read from the stream; leftover bits carry over to the next
/// ReadBits call.
/// </summary>
internal class BitReader : BinaryReader
{
    /// <summary>
    /// A temporary buffer to store bits retrieved from the stream. Has an initial size of 8 bits.
    /// </summary>
    private readonly Bits _cachedByte = new Bits(Bits.BITS_PER_BYTE);

    internal BitReader(Stream stream) : base(stream) { }

    internal Bits ReadBits(int sizeInBits)
    {
        Bits bits = new Bits(sizeInBits);
        // A zero-bit request returns at once without reading any byte.
        while (!bits.IsFull)
        {
            if (_cachedByte.IsEmpty)
                _cachedByte.SetValue(ReadByte());
            // Bits are taken from the low end of the cached byte and shifted in, with the earliest
            // taken ending up in the highest position.
            bits.Push(_cachedByte, false);
        }

        return bits;
    }
}
