/*
 * Pure helpers for bit work: setting, clearing and testing single bits, splitting nibbles and
 * bytes, counting and locating set bits, reading and writing a masked field inside a byte, and hex
 * formatting. Each returns a new value rather than changing its argument. The single-bit methods
 * reject positions above 7 with an ArgumentOutOfRangeException whose message comes from the
 * assembly's resources.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;

namespace Selvinix.Binary.Extensions
{
	internal static class BitwiseExtensions
	{
		#region Resources

		private static readonly ResourceManager s_rm = new ResourceManager("Selvinix.Binary.Resources.Exceptions", Assembly.GetExecutingAssembly());

		#endregion // Resources

		#region Public methods

		internal static byte SetBit(this byte @byte, uint position)
		{
			if (position > 7)
				throw new ArgumentOutOfRangeException(nameof(position), s_rm.GetString("ByteIndexOutOfRange", CultureInfo.CurrentCulture));

			// Position counts from the least significant bit, so SetBit(0x00, 3) gives 0x08.
			// Because position is a uint it cannot be negative, and only the upper bound is
			// checked.
			return (byte) (@byte | (1 << (int)position));
		}

		internal static byte ClearBit(this byte @byte, uint position)
		{
			if (position > 7)
				throw new ArgumentOutOfRangeException(nameof(position), s_rm.GetString("ByteIndexOutOfRange", CultureInfo.CurrentCulture));

			return (byte) (@byte & ~(1 << (int) position));
		}

		internal static byte ToggleBit(this byte @byte, uint position)
		{
			if (position > 7)
				throw new ArgumentOutOfRangeException(nameof(position), s_rm.GetString("ByteIndexOutOfRange", CultureInfo.CurrentCulture));

			return (byte) (@byte ^ (1 << (int) position));
		}

		internal static byte ModifyBit(this byte @byte, uint position, bool value)
		{
			// ModifyBit gets its range check from whichever of ClearBit or SetBit it calls.
			return !value ? @byte.ClearBit(position) : @byte.SetBit(position);
		}

		internal static bool CheckBit(this byte @byte, uint position)
		{
			if (position > 7)
				throw new ArgumentOutOfRangeException(nameof(position), s_rm.GetString("ByteIndexOutOfRange", CultureInfo.CurrentCulture));

			return (@byte & (1 << (int) position)) != 0;
		}

		internal static byte UpperNibble(this byte @byte)
		{
			return (byte) (@byte >> 4 & 0x0F);
		}

		internal static byte LowerNibble(this byte @byte)
		{
			return (byte) (@byte & 0x0F);
		}

		internal static byte UpperByte(this ushort value)
		{
			return (byte) (value >> 8 & 0xFF);
		}

		internal static byte LowerByte(this ushort value)
		{
			return (byte) (value & 0xFF);
		}

		#endregion // Public methods

		#region Internal methods

        internal static int CountOneBits(this int value)
        {
			// Brian Kernighan's way
			int count = 0;
			while (value != 0)
			{
				// Each pass clears the lowest set bit, so the loop runs once per set bit: 0b1011
				// takes three passes. Negative input also ends, since int.MinValue & (int.MinValue
				// - 1) is 0.
				value = value & (value - 1);
				count++;
			}

            return count;
        }

		internal static int CountOneBits(this byte value)
        {
			return ((int) value).CountOneBits();
		}

		internal static int CountOneBits(this uint value)
        {
			return ((int) value).CountOneBits();
		}

		internal static int GetLeastSignificantSetBit(this ulong value)
        {
			// Zero has no set bit, so it returns -1. Otherwise it returns the index counted from
			// bit 0; for example, 0x28 gives 3.
			if (value == 0)
				return -1;

			int c = 0;
            while ((value & 1) == 0)
			{
				value >>= 1;
				c++;
            }

			return c;
        }

		internal static int GetLeastSignificantSetBit(this long value)
        {
			return ((ulong) value).GetLeastSignificantSetBit();
        }

		internal static int GetMostSignificantSetBit(this ulong value)
        {
			if (value == 0)
				return -1;

			int c = 0;
			// Counts how many right shifts still leave a non-zero value: 0x10 shifts to 0x8, 0x4,
			// 0x2 and 0x1 (four counts), then to 0, giving 4.
			while ((value >>= 1) > 0)
				c++;

			return c;
        }

		internal static int GetMostSignificantSetBit(this long value)
        {
			// After the cast a negative long has bit 63 set, so the result is 63.
			return ((ulong) value).GetMostSignificantSetBit();
        }

		#endregion // Internal methods

		#region Masked value methods

		internal static byte GetMaskedValue(this byte @byte, byte mask, byte shift)
		{
			return (byte) ((@byte & mask) >> shift);
		}

		internal static byte ClearMask(this byte @byte, byte mask)
		{
			return (byte)(@byte & ~mask);
		}

		internal static byte SetMask(this byte @byte, byte mask)
		{
			return (byte)(@byte | mask);
		}

		internal static byte ModifyMaskedValue(this byte @byte, byte mask, byte shift, byte maskValue)
		{
			// The bits under the mask are cleared, then the new value is shifted in and masked, so
			// an oversized value cannot touch other bits. For example, 0xB4 with mask 0x30, shift
			// 4 and value 5 gives 0x94.
			return (byte) (@byte.ClearMask(mask) | ((maskValue << shift) & mask));
		}

		#endregion // Masked value methods

		#region Hex helper methods

		internal static string ToHexString(this byte value)
        {
			return string.Format("0x{0:X2}", value);
        }

		internal static string ToHexString(this ushort value)
        {
			return string.Format("0x{0:X4}", value);
        }

		internal static string ToHexString(this uint value)
		{
			return string.Format("0x{0:X8}", value);
		}

        #endregion // Hex helper methods
    }
}
