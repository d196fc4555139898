/*
 * Counterpart to the reader extensions: WriteBig overloads that emit each numeric type in
 * big-endian order through a BinaryWriter. The value is turned into bytes in the host's order with
 * BitConverter.GetBytes, reversed when the host is little-endian, then written as one array, so
 * exactly 2, 4 or 8 bytes go out per call. Values written here can be read back with the matching
 * Read...Big method.
 */
using System;
using System.IO;
using System.Text;

namespace Selvinix.Binary.Extensions
{
	internal static class BinaryWriterExtensions
    {
        internal static void WriteBig(this BinaryWriter writer, ushort value)
        {
            var bytes = BitConverter.GetBytes(value);
            // Reversal puts the most significant byte first: ushort 0x1234 gets bytes 0x34 0x12 on
            // a little-endian host, and those are written as 0x12 0x34.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }

        internal static void WriteBig(this BinaryWriter writer, short value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }

        internal static void WriteBig(this BinaryWriter writer, uint value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }

        internal static void WriteBig(this BinaryWriter writer, int value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }

        internal static void WriteBig(this BinaryWriter writer, ulong value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }

        internal static void WriteBig(this BinaryWriter writer, long value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }

        /// <summary>
        /// Floating-point values are reversed as their raw IEEE 754 bytes, so a float goes out as
        /// its four bit-pattern bytes with no rounding or conversion.
        /// </summary>
        internal static void WriteBig(this BinaryWriter writer, float value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }

        internal static void WriteBig(this BinaryWriter writer, double value)
        {
            var bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            writer.Write(bytes);
        }
    }
}
