using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Selvinix.IO.GaldeNo.Abstractions;
using Microsoft.Extensions.Logging;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    /// <summary>
    /// Implements the underlying transport layer for a GaldeNo IO client.
    /// </summary>
    internal sealed class RequestTransport : IRequestTransport
    {
        /// <summary>
        /// the underlying GaldeNo response reader.
        /// </summary>
        private readonly IRequestReader _reader;

        /// <summary>
        /// the underlying GaldeNo request writer.
        /// </summary>
        private readonly IRequestWriter _writer;

        /// <summary>
        /// Gets logger instance that is used to trace diagnostic information during client operation.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// round trip stopwatch.
        /// </summary>
        private readonly Stopwatch _roundTripSw = new Stopwatch();

        /// <summary>
        /// ready task backing field
        /// </summary>
        private Task _readyTask = Task.CompletedTask;

        /// <summary>
        /// thread-safety semaphore.
        /// </summary>
        private readonly SemaphoreSlim _readySemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// timeout backing field.
        /// </summary>
        private TimeSpan _timeout;

        /// <summary>
        /// Initializes a GaldeNo IO client with a request reader, request writer, timeout duration, and logger.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="writer"></param>
        /// <param name="timeout"></param>
        /// <param name="logger"></param>
        internal RequestTransport(
            IRequestReader reader,
            IRequestWriter writer,
            TimeSpan timeout,
            ILogger logger)
        {
            _reader = reader 
                ?? throw new ArgumentNullException(nameof(reader));

            _writer = writer 
                ?? throw new ArgumentNullException(nameof(writer));

            _logger = logger 
                ?? throw new ArgumentNullException(nameof(logger));

            Timeout = timeout;
        }

        /// <summary>
        /// Gets or sets the timeout duration for this transport.
        /// </summary>
        public TimeSpan Timeout 
        {
            get
            {
                return _timeout;
            }
            set
            {
                // The reader and writer each keep their own copy of the timeout. This setter keeps
                // all three the same.
                _timeout = value;
                _reader.Timeout = value;
                _writer.Timeout = value;
            }
        }

        /// <summary>
        /// Asynchronously sends a request to the device through the transport,
        /// returning the GaldeNo response.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<IGaldeNoResponse> Send(
            IGaldeNoRequest request)
        {
            // The ready task is awaited before the semaphore. After a cancellation, new requests
            // wait out the cooldown instead of queuing on the semaphore.
            await _readyTask
                .ConfigureAwait(false);

            await _readySemaphore
                .WaitAsync(request.CancellationToken)
                .ConfigureAwait(false);

            // Exactly one release must happen per successful wait, either in finally or after the
            // delay below, never both.
            bool releaseImmediately = true;

            try
            {
                _logger.LogTrace("Sending GaldeNo request {@request}", request);

                // This check runs after the semaphore is acquired, so a request cancelled while
                // waiting never writes to the device.
                request.CancellationToken.ThrowIfCancellationRequested();

                _roundTripSw.Restart();

                // send the complete GaldeNo request.
                await _writer.WritePacket(request)
                    .ConfigureAwait(false);

                // read the complete GaldeNo response.
                var packet = await _reader.ReadPacket(request)
                    .ConfigureAwait(false);

                _roundTripSw.Stop();

                // The data is copied into an array here for logging only. The response keeps the
                // packet as received.
                _logger.LogTrace("Received GaldeNo response {@response}", new
                {
                    StartOfHeader = packet.StartOfHeader,
                    Address = packet.Address,
                    Command = packet.Command,
                    Data = packet.Data.ToArray(),
                    Checksum = packet.Checksum,
                    roundTripInMs = _roundTripSw.ElapsedMilliseconds
                });

                return new GaldeNoResponse(
                    request, packet, _roundTripSw.ElapsedMilliseconds);
            }
            catch (OperationCanceledException)
            {
                _logger.LogDebug("The GaldeNo request operation was canceled.");

                // hold the semaphore for a delay before the next request may proceed.
                releaseImmediately = false;

                // After a cancelled request, the semaphore stays held for 2 seconds, presumably so
                // a late reply to the cancelled request is not read as the answer to the next one.
                // WaitUntilReady and the next Send both wait on this task.
                _readyTask = Task.Run(async () =>
                {
                    await Task.Delay(2000)
                        .ConfigureAwait(false);

                    _logger.LogTrace("Releasing request semaphore...");
                    _readySemaphore.Release();
                });

                // The cancellation still reaches the caller; only the semaphore release is
                // deferred.
                throw;
            }
            finally
            {
                if (releaseImmediately)
                {
                    _logger.LogTrace("Releasing request semaphore...");
                    _readySemaphore.Release();
                }
            }
        }

        public ValueTask WaitUntilReady(
            CancellationToken cancellationToken = default)
        {
            // An already-cancelled token completes as cancelled without looking at the ready task.
            if (cancellationToken.IsCancellationRequested)
            {
                return new ValueTask(
                    Task.FromCanceled(cancellationToken)
                );
            }

            // This does not take the semaphore. A request sent after it completes can still queue
            // behind one that is in progress.
            return new ValueTask(_readyTask);
        }

        public void Dispose()
        {
            _logger.LogTrace("Disposing RequestTransport...");

            _reader.Dispose();
            _writer.Dispose();
        }
    }
}
