/*
 * One GaldeNo frame as settable parts: start byte, address, command, data payload and a 16-bit
 * checksum.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using System;

namespace Selvinix.IO.GaldeNo.Client
{
    internal interface IGaldeNoPacket
    {
        byte               StartOfHeader { get; set; }
        GaldeNoAddress   Address       { get; set; }
        int                Command       { get; set; }
        ReadOnlyMemory<byte> Data { get; set; }
        ushort             Checksum      { get; set; }
    }
}
