/*
 * Runs a receive loop on its own thread that reads framed requests from an IProtocolStream, passes
 * those addressed to this host or to broadcast through a request pipeline, and writes back any
 * response. One fixed byte array backs the read buffer, a MemoryStream, a reader and a writer, so
 * each incoming frame, its parsing and the outgoing response all reuse the same bytes from offset
 * 0. Start builds the pipeline and launches the thread, and Stop clears IsActive and cancels the
 * token source. A semaphore held for the loop's lifetime lets Completion report when the loop has
 * ended.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Selvinix.Core.Extensions;
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.GaldeNo.Host.Extensions;
using Selvinix.IO.GaldeNo.Host.Internal;
using Selvinix.IO.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using IHostBuilder = Selvinix.IO.GaldeNo.Host.IHostBuilder;

namespace Selvinix.IO.GaldeNo.Host
{
    internal sealed class GaldeNoHost : IGaldeNoHost
    {
        /// <summary>
        /// Configure calls change this builder, and Build turns its state into the delegate stored
        /// in _requestPipeline.
        /// </summary>
        private readonly HostBuilder _hostBuilder = new HostBuilder();
        private Thread? _hostThread;
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Count 1: the host thread holds it from loop start until after cleanup, so Completion can
        /// wait on it.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Does nothing until Start or Configure builds the real pipeline.
        /// </summary>
        private RequestDelegate _requestPipeline = _ => Task.CompletedTask;

        private readonly IProtocolStream _stream;
        /// <summary>
        /// Wraps the same array as _memStream; reads from _stream land here directly and do not
        /// move the MemoryStream's position.
        /// </summary>
        private readonly Memory<byte> _buffer;
        private readonly MemoryStream _memStream;
        private readonly BinaryReader _reader;
        private readonly BinaryWriter _writer;

        internal ILogger Logger { get; set; } = NullLogger.Instance;

        /// <summary>
        /// Copied into each new request at the top of every loop pass, so a change applies from the
        /// next frame on.
        /// </summary>
        public GaldeNoVersion Version { get; set; } = GaldeNoVersion.V2;
        /// <summary>
        /// Bounds the reads of header and body after a start byte; waiting for the start byte
        /// itself has no time limit.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMilliseconds(2000);
        public GaldeNoAddress Address { get; set; } = GaldeNoAddress.Default;

        internal GaldeNoHost(IProtocolStream stream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
            byte[] arr = new byte[GaldeNoVersion.MaxVersionDataSize];
            _buffer = arr;
            // publiclyVisible is true so that GetBuffer, which GetMemory uses, works; the stream
            // is writable but not expandable, so writing past the array's length throws
            // NotSupportedException.
            _memStream = new MemoryStream(arr, 0, arr.Length, true, true);
            _reader = new BinaryReader(_memStream);
            _writer = new BinaryWriter(_memStream);
            _hostBuilder.UseDefault();
        }

        /// <summary>
        /// Returns a completed task whenever no host thread is set, which includes the state after
        /// CleanUp has run at loop end.
        /// </summary>
        public Task Completion
        {
            get
            {
                // Completion takes the semaphore once the loop has let it go and releases it at
                // once, so a later Start is not kept waiting.
                return _hostThread != null ? _semaphore.WaitAsync().ContinueWith(_ => _semaphore.Release(), TaskScheduler.Default) : Task.CompletedTask;
            }
        }

        public bool IsActive { get; private set; }

        public void Start()
        {
            if (IsActive)
            {
                throw new System.InvalidOperationException("The host is already started.");
            }

            try
            {
                // Needed when Configure was never called, because the constructor only sets up the
                // builder and the field would stay a no-op.
                _requestPipeline = _hostBuilder.Build();
                ConfigureCancellationToken();
                // Set before the thread starts, because HostLoop's while condition reads it and
                // would exit at once otherwise.
                IsActive = true;
                _hostThread = new Thread(HostLoopWrapper)
                {
                    Priority = ThreadPriority.Highest,
                    Name = "GaldeNo Host"
                };
                _hostThread.Start();
            }
            catch (Exception e)
            {
                // Any failure resets IsActive, the thread field and the token source before the
                // exception is rethrown, so Start can be called again.
                this.Logger.LogWarning(e, "Failed to start polling loop.");
                CleanUp();
                throw;
            }
        }

        public void Stop()
        {
            if (IsActive == false)
            {
                return;
            }

            try
            {
                // Clearing IsActive ends the loop at its next check, and cancelling interrupts
                // reads already waiting; Stop returns without waiting, so await Completion to know
                // the loop has finished.
                IsActive = false;
                _cts.Cancel();
            }
            catch (ObjectDisposedException)
            {
                this.Logger.LogDebug("The cancellation token was already disposed when stopping the host loop.");
            }
        }

        public IGaldeNoHost Configure(Action<IHostBuilder> configureDelegate)
        {
            // HostLoop reads _requestPipeline for each request, so the rebuilt pipeline serves the
            // next handled frame.
            configureDelegate(_hostBuilder);
            _requestPipeline = _hostBuilder.Build();
            return this;
        }

        private async void HostLoopWrapper()
        {
            _cts = new CancellationTokenSource();
            // Held until the finally block, so Completion's WaitAsync succeeds only after the loop
            // and CleanUp have finished.
            await _semaphore
                .WaitAsync()
                .ConfigureAwait(false);

            try
            {
                await HostLoop().ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is the normal way out; the finally block runs on every exit,
                // resetting state and releasing the semaphore for Completion.
                IsActive = false;
            }
            finally
            {
                CleanUp();
                _semaphore.Release();
            }
        }

        private async Task HostLoop()
        {
            // Exits at once if the token was cancelled before the loop began.
            _cts.Token.ThrowIfCancellationRequested();
            while (IsActive)
            {
                // Each frame is read into the buffer from offset 0, overwriting the previous frame
                // and any response built there.
                _memStream.Position = 0;
                GaldeNoRequest request = new GaldeNoRequest()
                {
                    Version = Version,
                };

                // Waits for a start byte with only the host token, so an idle line never triggers
                // the timeout.
                await ReadStartOfHeader(_cts.Token)
                    .ConfigureAwait(false);

                // The timeout starts once a start byte has been seen and covers the rest of the
                // frame; the linked token fires on either the timeout or Stop.
                using (CancellationTokenSource timeoutCts = new CancellationTokenSource(Timeout))
                using (CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, _cts.Token))
                {
                    try
                    {
                        await ReadHeader(request, linkedCts.Token).ConfigureAwait(false);
                        bool handleRequest = ParseHeader(request);

                        // Frames for other addresses, or too large for the buffer, are dropped
                        // after the header; their body bytes are not consumed, so the next
                        // start-byte search scans through them byte by byte.
                        if (handleRequest == false)
                        {
                            continue;
                        }

                        await ReadBody(request, linkedCts.Token).ConfigureAwait(false);
                        ParseBody(request);
                        // Awaited, so the next frame is not read until the pipeline and any
                        // response write have finished.
                        await HandleRequest(request).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
                    {
                        // The filter catches only cancellations seen while the timeout token is
                        // set; when the host token is cancelled too, the exception is rethrown to
                        // end the loop. A cancellation from the host token alone skips this catch
                        // and reaches HostLoopWrapper.
                        if (this._cts.IsCancellationRequested)
                        {
                            throw;
                        }

                        // We got a start of header but the message timed out: throw away
                        // messages until the main CancellationTokenSource is cancelled
                    }
                }
            }
        }

        private async Task ReadStartOfHeader(CancellationToken token)
        {
            // Reads one byte at a time into offset 0 and discards every byte until the start byte
            // arrives; if IsActive turns false first, it returns without one.
            while (IsActive)
            {
                await this.Read(_memStream.GetMemory(1), token).ConfigureAwait(false);
                if (_buffer.Span[0] == GaldeNoConstants.StartOfHeader)
                {
                    // Writing the byte moves the position to 1; the header read fills the bytes
                    // after it.
                    this._memStream.WriteByte(GaldeNoConstants.StartOfHeader);
                    return;
                }
            }
        }

        private async Task ReadHeader(IGaldeNoRequest request, CancellationToken token)
        {
            // GetMemory(HeaderSize) starts at offset 0, so Slice(1) reads the HeaderSize-1 bytes
            // after the start byte.
            await this.Read(_memStream.GetMemory(request.HeaderSize).Slice(1), token).ConfigureAwait(false);
        }

        private async Task ReadBody(IGaldeNoRequest request, CancellationToken token)
        {
            // The body follows the header in the buffer.
            await this.Read(_memStream.GetMemory(request.HeaderSize + request.BodySize).Slice(request.HeaderSize), token).ConfigureAwait(false);
        }

        /// <summary>
        /// Fills the whole slice by repeated reads and checks the token before each one;
        /// cancellation surfaces as OperationCanceledException, which HostLoop's filter sorts into
        /// timeout or stop.
        /// </summary>
        private async Task Read(Memory<byte> buffer, CancellationToken token)
        {
            int bytesRead = 0;
            while (bytesRead < buffer.Length)
            {
                if (token.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                int read = await this._stream.Read(buffer.Slice(bytesRead), token);
                bytesRead += read;
            }
        }


        /// <summary>
        /// Returns false to skip the frame when the address is neither this host's nor broadcast,
        /// or when the body would run past the buffer.
        /// </summary>
        private bool ParseHeader(GaldeNoRequest request)
        {
            // The frame is parsed from its start byte at offset 0.
            _memStream.Position = 0;
            request.StartOfHeader = _reader.ReadByte();
            request.Address = _reader.ReadByte();

            if (request.Address != Address.Value && request.Address != GaldeNoAddress.Broadcast.Value)
            {
                return false;
            }

            request.Command = _reader.ReadByte();
            // V1 carries a one-byte length and every other version a two-byte little-endian length
            // as BinaryReader reads it, so the header parsed here is 4 or 5 bytes.
            request.DataLength = request.Version == GaldeNoVersion.V1 ? _reader.ReadByte() : _reader.ReadUInt16();
            request.BodySize = request.DataLength + GaldeNoConstants.ChecksumSize;

            // Example: a V2 header leaves Position at 5; with DataLength 300 the frame needs 305
            // plus ChecksumSize bytes, and it is kept only if that fits the array sized by
            // GaldeNoVersion.MaxVersionDataSize.
            if (_memStream.Position + request.BodySize > _buffer.Length)
            {
                this.Logger.LogDebug("Discarding request with data length {length} exceeding the receive buffer.", request.DataLength);
                return false;
            }

            return true;
        }

        private void ParseBody(GaldeNoRequest request)
        {
            // Data gets its own array, so it outlives the shared buffer's reuse.
            byte[] requestData = new byte[request.DataLength];
            // Continues from the Position that ParseHeader left at the end of the header.
            _reader.Read(requestData);
            request.Data = requestData;
            // The checksum is stored on the request but not verified here; the pipeline checks it
            // against the frame.
            request.Checksum = _reader.ReadUInt16();
            // A view of the shared buffer, overwritten when the next frame is read or when this
            // request's response is built.
            request.FrameBuffer = _buffer.Slice(0, request.HeaderSize + request.BodySize);
        }

        private async Task HandleRequest(GaldeNoRequest request)
        {
            GaldeNoResponse response = new GaldeNoResponse(request);
            // The context carries the host's address with the request and response, and the
            // pipeline decides whether a response is set.
            await _requestPipeline(new GaldeNoContext(Address, request, response)).ConfigureAwait(false);

            if (response.HasResponse)
            {
                await SendResponse(response).ConfigureAwait(false);
            }
        }

        private async Task SendResponse(IGaldeNoResponse response)
        {
            BuildSendBuffer(response);
            // BuildSendBuffer leaves Position just past the checksum, so this sends exactly the
            // bytes written, starting at offset 0.
            await _stream.Write(_memStream.GetMemory((int) _memStream.Position));
        }

        private void BuildSendBuffer(IGaldeNoResponse response)
        {
            // Writes over the received frame in the shared buffer.
            _memStream.Position = 0;
            _writer.Write(response.StartOfHeader);
            _writer.Write(response.Address);
            _writer.Write(response.Command);

            if (response.Version == GaldeNoVersion.V1)
            {
                // The V1 length field holds one byte; the cast keeps only the low 8 bits, so only
                // data up to 255 bytes is described correctly.
                _writer.Write((byte) response.Data.Length);
            }
            else
            {
                _writer.Write((ushort) response.Data.Length);
            }

            _writer.Write(response.Data.Span);
            // The 16-bit checksum goes last, so the frame reads header, data, checksum.
            _writer.Write(_memStream.OnesComplement16());
        }

        private void CleanUp()
        {
            // Clearing _hostThread makes Completion return a completed task from now on.
            IsActive = false;
            _hostThread = null;
            DisposeCancellationTokenSource();
        }

        private void ConfigureCancellationToken()
        {
            // The previous source is disposed before it is replaced, so each Start has a token
            // that is not cancelled.
            DisposeCancellationTokenSource();
            _cts = new CancellationTokenSource();
        }

        private void DisposeCancellationTokenSource()
        {
            try
            {
                _cts.Dispose();
            }
            catch (System.ObjectDisposedException ode)
            {
                Logger.LogWarning(ode, "The CancellationTokenSource was already disposed.");
            }
        }

        public void Dispose()
        {
            // Only the token source is released; the injected stream is not disposed here.
            this.DisposeCancellationTokenSource();
        }
    }
}
