/*
 * Extension methods that read big-endian integers and floating-point values from a BinaryReader,
 * whose own Read methods use little-endian order. Each one takes the exact byte count for its
 * type, puts the bytes into the host's order and converts them with BitConverter. They keep no
 * state, and each call advances the stream by that count.
 */
using System;
using System.IO;

namespace Selvinix.Binary.Extensions
{
    internal static class BinaryReaderExtensions
    {
        internal static short ReadInt16Big(this BinaryReader reader)
        {
            // ReadBytes returns fewer bytes when the stream ends early, and the shorter array then
            // makes the BitConverter call throw instead of returning a value.
            var value = reader.ReadBytes(2);
            // On a little-endian host the bytes are reversed, so stream bytes 0x01 0x02 become
            // 0x0102 (258) rather than 0x0201.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToInt16(value);
        }

        internal static ushort ReadUInt16Big(this BinaryReader reader)
        {
            var value = reader.ReadBytes(2);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToUInt16(value);
        }

        internal static int ReadInt32Big(this BinaryReader reader)
        {
            var value = reader.ReadBytes(4);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToInt32(value);
        }

        internal static uint ReadUInt32Big(this BinaryReader reader)
        {
            var value = reader.ReadBytes(4);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToUInt32(value);
        }

        internal static long ReadInt64Big(this BinaryReader reader)
        {
            var value = reader.ReadBytes(8);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToInt64(value);
        }

        internal static ulong ReadUInt64Big(this BinaryReader reader)
        {
            var value = reader.ReadBytes(8);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToUInt64(value);
        }

        internal static float ReadSingleBig(this BinaryReader reader)
        {
            var value = reader.ReadBytes(4);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToSingle(value);
        }

        internal static double ReadDoubleBig(this BinaryReader reader)
        {
            var value = reader.ReadBytes(8);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(value);

            return BitConverter.ToDouble(value);
        }
    }
}
