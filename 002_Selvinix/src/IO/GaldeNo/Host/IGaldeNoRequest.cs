/*
 * Read-only view of a received frame: header fields, declared data length, the whole frame buffer,
 * the data, the checksum, and header and body sizes.
 */
using System;
using System.Buffers;
using Selvinix.IO.GaldeNo.Abstractions;

namespace Selvinix.IO.GaldeNo.Host
{
    internal interface IGaldeNoRequest
    {
        GaldeNoVersion Version { get; }
        byte StartOfHeader { get; }
        byte Address { get; }
        byte Command { get; }
        ushort DataLength { get; }
        ReadOnlyMemory<byte> FrameBuffer { get; }
        ReadOnlyMemory<byte> Data { get; }
        ushort Checksum { get; }
        int HeaderSize { get; }
        int BodySize { get; }
    }
}
