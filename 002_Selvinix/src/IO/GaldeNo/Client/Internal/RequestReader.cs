using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Selvinix.Binary.Extensions;
using Selvinix.Core.Extensions;
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.GaldeNo.Client.Extensions;
using Microsoft.Extensions.Logging;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    /// <summary>
    /// Implements a GaldeNo response reader to read responses from a GaldeNo device.
    /// 
    /// GaldeNo responses must follow this pattern:
    /// V1: | SOH | ADR | CMD | Length                  | Data (Length bytes) | CSUM (2 bytes) |
    /// V2: | SOH | ADR | CMD | Length_lsb | Length_msb | Data (Length bytes) | CSUM (2 bytes) |
    /// 
    /// 
    /// However, this class only reads the response, it does not validate it. That is left
    /// to other classes to do as the rules for validation may change based on the request.
    /// </summary>
    internal sealed partial class RequestReader : IRequestReader
    {
        /// <summary>
        /// The reader fills a single shared buffer, so one instance must only read one packet at a
        /// time.
        /// </summary>
        private readonly IProtocolStream _stream;
        private readonly ILogger _logger;

        /// <summary>
        /// The buffer is sized for the largest packet of any protocol version. Header and body are
        /// read into it back to back: the header starts at offset 0, and the body follows at
        /// _headerSize.
        /// </summary>
        private readonly Memory<byte> _buffer;
        private readonly MemoryStream _memStream;
        private readonly BinaryReader _reader;
        private readonly Stopwatch _sw;
        private readonly ResourceManager _rm;

        /// <summary>
        /// Both values are set per packet, the header size from the request's version and the body
        /// size from the parsed length field. ReadBody depends on ParseHeader having run first.
        /// </summary>
        private int _headerSize;
        private int _bodySize;

        /// <summary>
        /// the received SOH.
        /// </summary>
        private byte _startOfHeader;

        /// <summary>
        /// the received device address.
        /// </summary>
        private GaldeNoAddress _address = GaldeNoAddress.Default;

        /// <summary>
        /// the received response command.
        /// </summary>
        private int _command;

        /// <summary>
        /// the received data length.
        /// </summary>
        private int _dataLength;

        /// <summary>
        /// the data response
        /// </summary>
        private byte[] _data = Array.Empty<byte>();

        /// <summary>
        /// the computed checksum.
        /// </summary>
        private ushort _checksum;

        /// <summary>
        /// Initializes a GaldeNo reader with a GaldeNo stream, response timeout, and logger.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="timeout"></param>
        /// <param name="logger"></param>
        internal RequestReader(
            IProtocolStream stream, 
            TimeSpan timeout, 
            ILogger logger)
        {
            _stream = stream
                ?? throw new ArgumentNullException(nameof(stream));

            _logger = logger
                ?? throw new ArgumentNullException(nameof(logger));

            Timeout = timeout;

            byte[] buffer = new byte[GaldeNoVersion.MaxVersionPacketSize];
            _buffer = buffer;
            // The BinaryReader sees the same bytes as _buffer. Parsing therefore reads whatever
            // the last ReadHeader and ReadBody placed there, in stream order.
            _memStream = new MemoryStream(buffer, writable: false);
            _reader = new BinaryReader(_memStream);

            _sw = new Stopwatch();
            _rm = new ResourceManager(
                "Selvinix.IO.GaldeNo.Client.Resources.Strings",
                Assembly.GetExecutingAssembly()
            );
        }

        /// <summary>
        /// Gets or sets the timeout duration for this reader.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Reads a GaldeNo packet from the stream that comes after the provided request.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<IGaldeNoPacket> ReadPacket(
            IGaldeNoRequest request)
        {
            // The header size comes from the request's version, so the reply is expected to use
            // the same version as the request.
            _headerSize = request.Version.HeaderSize;

            // Rewinding means parsing starts at the SOH byte of the newly read header, not where
            // the previous packet left off.
            _memStream.Position = 0L;

            // One timeout covers the whole packet, header and body together, rather than each read
            // separately. Either the timeout or the request's own token cancels the read.
            using var timeoutCts = new CancellationTokenSource(Timeout);
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                timeoutCts.Token, request.CancellationToken);

            try
            {
                _sw.Restart();

                // read the header first, since the header is fixed-width.
                await ReadHeader(linkedCts.Token)
                    .ConfigureAwait(false);

                // The header must be parsed before the body is read, because the body size comes
                // from the length field.
                ParseHeader(request);

                // read the body based on the body size received.
                await ReadBody(linkedCts.Token)
                    .ConfigureAwait(false);

                // The body is parsed after ParseHeader, so the reader's position is at the first
                // data byte.
                ParseBody(request);
            }
            catch (OperationCanceledException)
            {
                // if the request was manually canceled throw the operation
                // canceled exception.
                if (request.CancellationToken.IsCancellationRequested)
                    throw;

                // If we get an operation canceled exception we translate
                // that to a GaldeNoException.ReadTimeout
                throw TimeoutException(request);
            }

            // instantiate a response
            return new ReceivedPacket
            {
                StartOfHeader = _startOfHeader,
                Address = _address,
                Command = _command,
                Data = _data,
                Checksum = _checksum
            };
        }

        /// <summary>
        /// Reads bytes from the stream until the GaldeNo header is filled.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        internal async Task ReadHeader(
            CancellationToken token)
        {
            // The header is read in full before anything is parsed. A partial header waits until
            // it is complete or the timeout expires.
            var headerBuf = _buffer.Slice(0, _headerSize);

            await Read(headerBuf, token)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Reads bytes from the stream until the GaldeNo body is filled.
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        internal async Task ReadBody(
            CancellationToken token)
        {
            // This starts right after the header. For example, with a 4-byte header and a body
            // size of 5, it reads bytes 4 through 8.
            var bodyBuf = _buffer.Slice(_headerSize, _bodySize);

            await Read(bodyBuf, token)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Parses the header content from the _buffer of bytes.
        /// </summary>
        internal void ParseHeader(IGaldeNoRequest request)
        {
            // These must be called in wire order: SOH, address, command, length. Each one advances
            // the shared reader.
            ParseStartOfHeader(request);
            ParseAddress(request);
            ParseCommand(request);
            ParseDataLength(request);
        }

        /// <summary>
        /// Parses the body content from the _buffer of bytes.
        /// </summary>
        internal void ParseBody(IGaldeNoRequest request)
        {
            // Data is parsed first, then the checksum, because the checksum follows the data on
            // the wire.
            ParseData(request);
            ParseChecksum(request);
        }

        /// <summary>
        /// Reads bytes from the underlying response stream until the
        /// provided buffer is completely filled.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task Read(
            Memory<byte> buffer,
            CancellationToken token)
        {
            int bytesRead = 0;

            // A stream read may return fewer bytes than asked for. The loop keeps going until the
            // slice is full, and the token is checked between reads.
            while (bytesRead < buffer.Length)
            {
                token.ThrowIfCancellationRequested();

                var br = await _stream.Read(
                    buffer.Slice(bytesRead),
                    token);

                bytesRead += br;
            }
        }

        /// <summary>
        /// Parses the <see cref="_startOfHeader"/> bytes from the response / header.
        /// </summary>
        private void ParseStartOfHeader(IGaldeNoRequest request)
        {
            // read the SOH.
            _startOfHeader = _reader.ReadByte();

            // A wrong SOH is always logged. It only throws when the request has the StartOfHeader
            // validation flag set; otherwise parsing goes on with the received byte.
            if (_startOfHeader != GaldeNoConstants.StartOfHeader)
            {
                _logger.LogDebug("Invalid GaldeNo SOH received: {SOH}", _startOfHeader);

                if (request.ValidationFlags.CheckFlag(
                    ResponseValidationFlags.StartOfHeader))
                {
                    throw new GaldeNoException(request, GaldeNoError.InvalidStartOfHeader,
                        _rm.FormatString("Ex_InvalidStartOfHeader",
                            GaldeNoConstants.StartOfHeader.ToHexString(),
                            _startOfHeader.ToHexString()));
                }
            }
        }

        /// <summary>
        /// Parses the <see cref="_address"/> bytes from the response / header.
        /// </summary>
        private void ParseAddress(IGaldeNoRequest request)
        {
            // The address byte is always consumed, even when it is not checked, so the following
            // fields stay aligned.
            var address = _reader.ReadByte();

            // compare packet ADR to what we received,
            // unless the packet ADR is 0xFF (broadcast)
            if (request.Address != GaldeNoAddress.Broadcast &&
                address != request.Address.Value)
            {
                _logger.LogDebug("Invalid GaldeNo address received: {address}", address);

                if (request.ValidationFlags.CheckFlag(
                    ResponseValidationFlags.Address))
                {
                    throw new GaldeNoException(request, GaldeNoError.MismatchedAddress,
                        _rm.FormatString("Ex_InconsistentAddress",
                            request.Address.Value.ToHexString(),
                            address.ToHexString()));
                }
            }

            // The received address is stored even when it did not match and validation was off.
            _address = new GaldeNoAddress(address);
        }

        /// <summary>
        /// Parses the <see cref="_command"/> bytes from the response / header.
        /// </summary>
        private void ParseCommand(IGaldeNoRequest request)
        {
            _command = _reader.ReadByte();

            // The request's command is compared with the received byte. Validation only throws
            // when the Command flag is set.
            if (_command != request.Command)
            {
                _logger.LogDebug("Invalid GaldeNo command received: {command}", _command);

                if (request.ValidationFlags.CheckFlag(
                    ResponseValidationFlags.Command))
                {
                    throw new GaldeNoException(request, GaldeNoError.MismatchedCommand,
                        _rm.FormatString("Ex_InconsistentCommand",
                            request.Command.ToHexString(),
                            ((byte)_command).ToHexString()));
                }
            }
        }

        /// <summary>
        /// Parses the length of the data payload, in bytes.
        /// 
        /// This is parsed from the _buffer and does not
        /// necessarily correspond to the byte length of the
        /// header or body content.
        /// 
        /// It can be a single byte, or two bytes, depending
        /// on the version of GaldeNo protocol used by the
        /// encoded message.
        /// </summary>
        private void ParseDataLength(IGaldeNoRequest request)
        {
            // Version 1 uses a one-byte length, so data is 0 to 255 bytes. Other versions use two
            // bytes, which BinaryReader reads in little-endian order.
            _dataLength = 
                (request.Version == GaldeNoVersion.V1) ? _reader.ReadByte() : _reader.ReadUInt16();

            // For example, a length of 3 gives a body of 5 bytes: 3 data bytes followed by the
            // 2-byte checksum.
            _bodySize = _dataLength + GaldeNoConstants.ChecksumSize;

            // The body size is clamped so that ReadBody never slices past the buffer, whatever the
            // length field says.
            _bodySize = Math.Min(GaldeNoVersion.MaxVersionBodySize, _bodySize);
        }

        /// <summary>
        /// Parses the data payload from the _buffer of bytes.
        /// </summary>
        private void ParseData(IGaldeNoRequest request)
        {
            // The array is allocated fresh for every packet. The returned packet therefore does
            // not share memory with the reusable buffer.
            _data = new byte[_dataLength];
            _reader.Read(_data);

            // NACK error goes straight to the error handler as it essentially
            // should never retry, even if the error handler suppresses it.
            if (request.DataExpectation.IsSatisfiedBy(1) &&
                _data.Length == 1 && 
                _data[0] == GaldeNoConstants.SerialNack)
            {
                _logger.LogDebug("GaldeNo NACK received");

                if (request.ValidationFlags.CheckFlag(ResponseValidationFlags.Nack))
                {
                    throw new GaldeNoException(request, GaldeNoError.Nack,
                        _rm.FormatString("Ex_NackReceived"));
                }
            }

            // The general expectation check runs on every payload. When a NACK was accepted above,
            // it still runs here.
            if (!request.DataExpectation.IsSatisfiedBy(_data))
            {
                _logger.LogDebug("GaldeNo data expectation failed.");

                if (request.ValidationFlags.CheckFlag(ResponseValidationFlags.DataLength))
                {
                    throw new GaldeNoException(request, GaldeNoError.DataExpectation,
                        _rm.FormatString("Ex_InconsistentDataLength",
                            request.DataExpectation.Length,
                            _data.Length));
                }
            }
        }

        /// <summary>
        /// Parses the <see cref="_checksum"/> bytes that follow the data payload.
        /// </summary>
        private void ParseChecksum(IGaldeNoRequest request)
        {
            // The checksum covers every byte before it: the header and the data.
            var expected = ((ReadOnlyMemory<byte>)_buffer.Slice(0, (int)_memStream.Position)).OnesComplement16();

            // BinaryReader reads the two checksum bytes little-endian, as the writer wrote them.
            _checksum = _reader.ReadUInt16();

            if (_checksum != expected)
            {
                _logger.LogDebug("Invalid GaldeNo checksum received: {checksum}", _checksum);

                if (request.ValidationFlags.CheckFlag(
                    ResponseValidationFlags.Checksum))
                {
                    throw new GaldeNoException(request, GaldeNoError.InvalidChecksum,
                        _rm.FormatString("Ex_InvalidChecksum",
                            expected.ToHexString(),
                            _checksum.ToHexString()));
                }
            }
        }

        /// <summary>
        /// The elapsed time is measured from the start of ReadPacket, so it includes the header and
        /// body reads.
        /// </summary>
        private GaldeNoException TimeoutException(IGaldeNoRequest request)
        {
            _sw.Stop();
            _logger.LogDebug("The GaldeNo read timed out after {timeout}ms", _sw.ElapsedMilliseconds);

            return new GaldeNoException(request, GaldeNoError.ReadTimeout, 
                _rm.FormatString("Ex_ReadTimedOutAfter", _sw.ElapsedMilliseconds));
        }

        public void Dispose()
        {
            _memStream.Dispose();
            _reader.Dispose();
        }
    }
}
