/*
 * Holds a plain mutable packet whose fields start at zero, with the default address and empty
 * data.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using System;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    internal sealed class ReceivedPacket : IGaldeNoPacket
    {
        public byte StartOfHeader { get; set; }
        public GaldeNoAddress Address { get; set; } = GaldeNoAddress.Default;
        public int Command { get; set; }
        public ReadOnlyMemory<byte> Data { get; set; } = default;
        public ushort Checksum { get; set; }
    }
}
