/*
 * A reply being built: header fields are settable, the body is written through a Stream, and Data
 * and HeaderSize are read-only.
 */
using System;
using System.IO;
using Selvinix.IO.GaldeNo.Abstractions;

namespace Selvinix.IO.GaldeNo.Host
{
    internal interface IGaldeNoResponse
    {
        GaldeNoVersion Version { get; set; }
        byte StartOfHeader { get; set; }
        byte Address { get; set; }
        byte Command { get; set; }
        Stream Body { get; }
        ReadOnlyMemory<byte> Data { get; }
        int HeaderSize { get; }
    }
}
