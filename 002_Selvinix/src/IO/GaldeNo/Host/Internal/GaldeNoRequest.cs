/*
 * Holds the fields of a parsed incoming frame.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using System;

namespace Selvinix.IO.GaldeNo.Host.Internal
{
    internal sealed class GaldeNoRequest : IGaldeNoRequest
    {
        public byte StartOfHeader { get; set; }
        public byte Address { get; set; }
        public byte Command { get; set; }
        public ushort DataLength { get; set; }
        public ushort Checksum { get; set; }

        /// <summary>
        /// Follows Version, so changing Version changes the header size the checksum check uses to
        /// slice FrameBuffer.
        /// </summary>
        public int HeaderSize => Version.HeaderSize;
        public int BodySize { get; set; }

        public GaldeNoVersion Version { get; set; } = GaldeNoVersion.Default;

        /// <summary>
        /// Holds the raw frame bytes, header first, which the checksum check reads. It is empty
        /// until set.
        /// </summary>
        public ReadOnlyMemory<byte> FrameBuffer { get; set; } = ReadOnlyMemory<byte>.Empty;
        public ReadOnlyMemory<byte> Data { get; set; } = ReadOnlyMemory<byte>.Empty;
    }
}
