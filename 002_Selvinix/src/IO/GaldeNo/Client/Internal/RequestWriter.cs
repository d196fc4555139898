using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Selvinix.Core.Extensions;
using Selvinix.IO.GaldeNo.Abstractions;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    /// <summary>
    /// Implements a GaldeNo request writer to write requests to a GaldeNo device
    /// using a GaldeNo stream
    /// </summary>
    internal sealed class RequestWriter : IRequestWriter
    {
        private readonly IProtocolStream _stream;
        /// <summary>
        /// Packets are built in this reused buffer. The bytes to send run from offset 0 up to the
        /// stream position.
        /// </summary>
        private readonly Memory<byte> _buffer;
        private readonly MemoryStream _memStream;
        private readonly BinaryWriter _writer;
        private readonly Stopwatch _sw;
        private readonly ResourceManager _rm;

        /// <summary>
        /// Initializes an instance of a GaldeNo response IO class.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="timeout"></param>
        internal RequestWriter(IProtocolStream stream, TimeSpan timeout)
        {
            _stream = stream 
                ?? throw new ArgumentNullException(nameof(stream));

            Timeout = timeout;

            var buffer = new byte[GaldeNoVersion.MaxVersionPacketSize];
            _buffer = buffer;
            _memStream = new MemoryStream(buffer, 0, buffer.Length, writable: true, publiclyVisible: true);
            _writer = new BinaryWriter(_memStream);

            _sw = new Stopwatch();
            _rm = new ResourceManager(
                "Selvinix.IO.GaldeNo.Client.Resources.Strings", 
                Assembly.GetExecutingAssembly()
            );
        }

        /// <summary>
        /// Gets or sets the timeout duration for this writer.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// write a Selvinix GaldeNo packet to the stream
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task WritePacket(IGaldeNoRequest request)
        {
            // The timeout and the request's token are linked, so either one can end the write.
            using var timeoutCts = new CancellationTokenSource(Timeout);
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                timeoutCts.Token, request.CancellationToken);

            try
            {
                _sw.Restart();

                // ensure the buffer has all of the data encoded correctly
                BuildBuffer(request);

                // the size of the packet is dictated by the encoded data size.
                var packet = _buffer.Slice(0, (int)_memStream.Position);

                // send the packet to the stream. packets use a Nack wait period.
                await _stream.Write(packet, linkedCts.Token);
            }
            catch (OperationCanceledException)
            {
                // if the request was manually canceled throw the operation
                // canceled exception.
                if (request.CancellationToken.IsCancellationRequested)
                    throw;

                // if we get an OperationCanceledException at this point, it means the
                // request timeout duration was exceeded. 
                throw TimeoutException(request);
            }
        }

        /// <summary>
        /// Internal method that composes the correct encoded bytes for
        /// a Selvinix GaldeNo request packet to a GaldeNo device.
        /// </summary>
        private void BuildBuffer(IGaldeNoRequest request)
        {
            // reset position to beginning of the buffer.
            _memStream.Position = 0L;

            // write the fixed-width header
            _writer.Write(GaldeNoConstants.StartOfHeader);
            // The field order must match what the reader parses: SOH, address, command, length,
            // data, checksum.
            _writer.Write(request.Address.Value);
            _writer.Write(request.Command);

            // write the length of the data
            if (request.Version == GaldeNoVersion.V1)
            {
                // The cast keeps only the low byte. For example, a 300-byte payload would be
                // announced as 44 in V1.
                _writer.Write((byte)request.Data.Length);
            }
            else
            {
                // BinaryWriter writes the two-byte length little-endian, the same order the reader
                // uses with ReadUInt16.
                _writer.Write((ushort)request.Data.Length);
            }

            // write the data payload
            _writer.Write(request.Data);

            // write the 16-bit, one's complement checksum to the buffer
            _writer.Write(_memStream.OnesComplement16());
        }

        private GaldeNoException TimeoutException(IGaldeNoRequest request)
        {
            _sw.Stop();

            return new GaldeNoException(request, GaldeNoError.ReadTimeout, _rm.FormatString(
                "Ex_WriteTimedOutAfter", 
                _sw.ElapsedMilliseconds));
        }

        public void Dispose()
        {
            _memStream.Dispose();
            _writer.Dispose();
        }
    }
}
