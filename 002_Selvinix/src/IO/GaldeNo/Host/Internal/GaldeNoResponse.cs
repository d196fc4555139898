/*
 * Builds a reply for one request. Version, address and command are copied from the request, and
 * the start of header comes from the constant. Handlers write the payload into Body, which sits on
 * a fixed buffer of MaxVersionDataSize bytes.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using System;
using System.IO;

namespace Selvinix.IO.GaldeNo.Host.Internal
{
    internal sealed class GaldeNoResponse : IGaldeNoResponse
    {
        private readonly byte[] _buffer = new byte[GaldeNoVersion.MaxVersionDataSize];

        internal GaldeNoResponse(IGaldeNoRequest request)
        {
            Version = request.Version;
            StartOfHeader = GaldeNoConstants.StartOfHeader;
            Address = request.Address;
            Command = request.Command;
            // A MemoryStream over a fixed array cannot grow, so writing past the end of the buffer
            // throws NotSupportedException.
            Body = new MemoryStream(_buffer, writable: true);
        }

        public GaldeNoVersion Version { get; set; }
        public byte StartOfHeader { get; set; }
        public byte Address { get; set; }
        public byte Command { get; set; }
        public int HeaderSize => Version.HeaderSize;
        public Stream Body { get; }
        /// <summary>
        /// Only the bytes up to Body's current position count as data; for example, after a single
        /// ACK this is one byte long.
        /// </summary>
        public ReadOnlyMemory<byte> Data => new Memory<byte>(_buffer, 0, (int)Body.Position);
        /// <summary>
        /// True once a handler has written any byte of a reply.
        /// </summary>
        internal bool HasResponse => Body.Position > 0;
    }
}
