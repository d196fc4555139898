/*
 * Builds a ulong mask of numBits consecutive ones shifted left by bitShift; for example, (4, 8)
 * gives 0xF00.
 */
using Selvinix.Binary.Extensions;
using System;

namespace Selvinix.Binary.Util
{
    internal static class BitwiseUtils
    {
        internal static ulong CreateBitMask(int numBits, int bitShift)
        {
            if (numBits < 0 || numBits > 64)
                throw new ArgumentOutOfRangeException(nameof(numBits));
            if (bitShift < 0 || bitShift > 63)
                throw new ArgumentOutOfRangeException(nameof(bitShift));

            var mask = 0ul;
            for (var i = 0; i < numBits; i++) {
                mask |= 1ul << i;
            }

            // Rejects masks whose top bit would move past bit 63. With numBits 0 the top bit is
            // -1, so any shift passes and the result is 0.
            if (mask.GetMostSignificantSetBit() + bitShift > 63)
                throw new InvalidOperationException("The bit-mask size exceeded the available number of bits.");

            return mask << bitShift;
        }
    }
}
