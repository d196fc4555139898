/*
 * Computes a 16-bit checksum as the bitwise complement of the byte sum, over a span, a memory
 * block or a MemoryStream.
 */
using System;
using System.IO;

namespace Selvinix.Core.Extensions
{
    internal static class OnesComplement16Extensions
    {
        internal static ushort OnesComplement16(this ReadOnlySpan<byte> buffer) {
            ushort sum = 0;
            foreach (byte b in buffer) {
                // The ushort wraps modulo 65536: bytes 0x01 0x02 sum to 3 and give 0xFFFC, and an
                // empty buffer gives 0xFFFF.
                sum += b; // Intentional overflow expected here.
            }
            return (ushort) ~sum;
        }

        internal static ushort OnesComplement16(this ReadOnlyMemory<byte> buffer) {
            return buffer.Span.OnesComplement16();
        }

        internal static ushort OnesComplement16(this MemoryStream stream) {
            if (stream == null) {
                throw new ArgumentNullException(nameof(stream));
            }

            // Only bytes before Position count, not the whole Length.
            var span = new ReadOnlySpan<byte>(stream.GetBuffer(), 0, (int) stream.Position);
            return span.OnesComplement16();
        }
    }
}
