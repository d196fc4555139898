using System;

using Selvinix.Binary.Util;

namespace Selvinix.IO.Serialization;

/// <summary>
/// Holds up to 64 bits in one ulong. NumCurrentBits tracks how many low-order positions are filled.
/// </summary>
internal class Bits
{
    #region Constants
    internal const int BITS_PER_BYTE = 8;
    internal const double BITS_PER_BYTE_D = 8.0;
    internal const double MAX_SIZE_IN_BYTES = 8.0;
    #endregion

    #region Constructors
    internal Bits(int sizeInBits)
    {
        SizeInBits = sizeInBits;
    }

    internal Bits(int sizeInBits, ulong initialValue)
        : this(sizeInBits)
    {
        SetValue(initialValue);
    }
    #endregion

    #region Static Methods
    internal static Bits Create(double sizeInBytes)
    {
        return new Bits(ByteCountToBitCount(sizeInBytes));
    }

    internal static Bits Create(double sizeInBytes, ulong initialValue)
    {
        return new Bits(ByteCountToBitCount(sizeInBytes), initialValue);
    }
    #endregion

    #region Push Methods
    internal void Add(bool newBitValue)
    {
        // Add places the new bit above the existing ones, building the value from the least
        // significant bit up.
        Value |= (ulong)((newBitValue ? 1L : 0L) << NumCurrentBits);
        NumCurrentBits++;
    }

    internal void Push(bool newBitValue)
    {
        // Push shifts the existing bits up and puts the new bit in the lowest position.
        Value <<= 1;
        Value |= (ulong)(newBitValue ? 1 : 0);
        NumCurrentBits++;
    }
    internal void Add(Bits newBits, bool fromFront = false)
    {
        // Only as many bits as fit are moved; the rest stay in newBits for the next call.
        var numBits = Math.Min(BitsAvailable, newBits.NumCurrentBits);
        var removedBits = fromFront ? newBits.Remove(numBits) : newBits.Pop(numBits);
        Value |= removedBits.Value << NumCurrentBits;
        NumCurrentBits += numBits;
    }
    internal void Push(Bits newBits, bool fromFront)
    {
        var numBits = Math.Min(BitsAvailable, newBits.NumCurrentBits);
        var removedBits = fromFront ? newBits.Remove(numBits) : newBits.Pop(numBits);
        Value <<= numBits;
        Value |= removedBits.Value;
        NumCurrentBits += numBits;
    }
    #endregion

    #region Pop and Remove
    /// <summary>
    /// Removes the first available bit from the front.  Useful for little endian bit data.
    /// </summary>
    /// <returns>boolean bit</returns>
    internal bool Remove()
    {
        return Remove(1).Value != 0;
    }

    /// <summary>
    /// Pops the first available bit from the back.  Useful for big endian bit data.
    /// </summary>
    /// <returns>boolean bit</returns>
    internal bool Pop()
    {
        return Pop(1).Value != 0;
    }
    /// <summary>
    /// Removes the number of bits specified from the front of the bit storage.
    /// </summary>
    /// <param name="bitCount">The count of bits to remove</param>
    /// <returns>The bits removed from the storage</returns>
    internal Bits Remove(int bitCount)
    {
        // The front is the highest filled position, so removing 3 of 8 bits takes bits 5 to 7.
        var bitShift = NumCurrentBits - bitCount;
        var mask = BitwiseUtils.CreateBitMask(bitCount, bitShift);
        var removedValue = (Value & mask) >> bitShift;
        NumCurrentBits -= bitCount;
        Value &= ~mask;

        return new Bits(bitCount, removedValue);
    }

    /// <summary>
    /// Pops bits from the end of the bit storage and removes them.
    /// </summary>
    /// <param name="bitCount">The count of bits to remove</param>
    /// <returns>The bits removed from the storage</returns>
    internal Bits Pop(int bitCount)
    {
        var mask = BitwiseUtils.CreateBitMask(bitCount, 0);
        var poppedValue = Value & mask;
        // Popping takes the lowest bits and shifts the rest down, so 0b1011 popping 2 returns 0b11
        // and leaves 0b10.
        Value >>= bitCount;
        NumCurrentBits -= bitCount;

        return new Bits(bitCount, poppedValue);
    }
    #endregion

    #region RemoveByte
    internal byte RemoveByte()
    {
        // This needs at least 8 filled bits, or the shift comes out negative.
        return (byte)(Remove(BITS_PER_BYTE).Value & 0xFF);
    }
    #endregion
    #region Reverse
    /// <summary>
    /// Changes the order of the bits so that if the bits were interpreted as Little Endian, the resulting value is equivalent to the old value represented as Big Endian.
    /// </summary>
    internal void ReverseBitOrder()
    {
        Bits bits = new Bits(SizeInBits);
        while (!IsEmpty)
        {
            // Popping from the low end and pushing onto a fresh set puts the bits in reverse
            // order.
            bits.Push(Pop());
        }

        Value = bits.Value;
        NumCurrentBits = bits.NumCurrentBits;
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// The currently available bits in an unsigned integer of size up to 8 bytes.
    /// </summary>
    internal ulong Value { get; private set; } = 0;

    /// <summary>
    /// Marks every slot as filled whatever the value's width; higher bits in newValue are not
    /// masked off.
    /// </summary>
    internal void SetValue(ulong newValue)
    {
        Value = newValue;
        NumCurrentBits = SizeInBits;
    }
    /// <summary>
    /// The count of bits this class can maintain at any one time
    /// </summary>
    internal int SizeInBits { get; }

    /// <summary>
    /// The count of bytes equivalent to the count of bits contained here
    /// </summary>
    internal double SizeInBytes => SizeInBits / BITS_PER_BYTE_D;

    /// <summary>
    /// The count of current populated bits
    /// </summary>
    internal int NumCurrentBits { get; private set; } = 0;

    /// <summary>
    /// The number of bits currently available to be populated.
    /// </summary>
    internal int BitsAvailable => SizeInBits - NumCurrentBits;

    /// <summary>
    /// Indicates whether the backing storage is maximally populated.
    /// </summary>
    internal bool IsFull => NumCurrentBits == SizeInBits;
    /// <summary>
    /// Indicates whether the backing storage contains no populated values.
    /// </summary>
    internal bool IsEmpty => NumCurrentBits == 0;

    #endregion

    #region Utility
    internal static int ByteCountToBitCount(double byteCount)
    {
        // Rounds to the nearest bit, so 0.3 bytes gives 2 bits.
        return Convert.ToInt32(byteCount * BITS_PER_BYTE_D);
    }
    #endregion
}
