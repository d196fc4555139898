/*
 * GaldeNo framing values: header start byte, ack and nack codes, two-byte checksum size, discovery
 * command and a millisecond delay.
 */
namespace Selvinix.IO.GaldeNo.Abstractions
{
    internal static class GaldeNoConstants
    {
        internal const byte StartOfHeader = (byte) '\xF4';
        internal const byte SerialAck     = 0x06;
        internal const byte SerialNack    = 0x15;
        internal const int  ChecksumSize  = sizeof(ushort);

        internal const byte DiscoveryCommand = (byte) '>';
        internal const int ResetDelayMs = 2_000;
    }
}
