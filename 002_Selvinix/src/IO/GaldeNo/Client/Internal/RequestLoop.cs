using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Selvinix.IO.GaldeNo.Abstractions;
using Microsoft.Extensions.Logging;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    /// <summary>
    /// Implements a GaldeNo request processing loop.
    /// 
    /// This class handles GaldeNo request processing, queues incoming
    /// requests for later processing.
    /// 
    /// This class is useful for implementing a multi-threaded client,
    /// as multiple threads can call Send and the requests will be
    /// queued for processing.
    /// 
    /// It also enables the ability to have a single IO loop that has
    /// no cancellation tokens, so will never corrupt the IO stream in the
    /// event that a client operation is canceled.
    /// </summary>
    internal sealed class RequestLoop : IRequestProcessor, IRequestTransport
    {
        /// <summary>
        /// All reads and writes go through this single transport, and only the IO loop calls it, so
        /// only one request is ever on the wire at a time.
        /// </summary>
        private readonly IRequestTransport _transport;

        /// <summary>
        /// Gets logger instance that is used to trace diagnostic information during request processing.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// request and response interceptor.
        /// </summary>
        private readonly Interceptor _interceptor;

        /// <summary>
        /// Store a lock object for use when we spin up the
        /// IO loop task so that only one such IO loop task
        /// will ever be created per instance of this class.
        /// </summary>
        private readonly object _ioLoopLock = new object();

        /// <summary>
        /// IO loop cancellation token
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// request processing channel.
        /// </summary>
        private readonly Channel<RequestQueueEntry> _channel = Channel.CreateUnbounded<RequestQueueEntry>();

        /// <summary>
        /// The task created for the asynchronous IO loop that
        /// processes GaldeNo requests and responses.
        /// </summary>
        private Task? _ioLoop;

        /// <summary>
        /// round trip stopwatch.
        /// </summary>
        private readonly Stopwatch _roundTripSw = new Stopwatch();

        /// <summary>
        /// Internal container for request queue entries.
        /// </summary>
        private class RequestQueueEntry : TaskCompletionSource<IGaldeNoResponse>
        {
            /// <summary>
            /// The request being queued. The IO loop passes it to the transport exactly as it was
            /// given to Send.
            /// </summary>
            internal IGaldeNoRequest Request { get; }

            /// <summary>
            /// This is true once the entry has a result or an exception. The IO loop uses it to
            /// skip entries that are already finished instead of sending them.
            /// </summary>
            internal bool IsCompleted
            {
                get
                {
                    return Task.IsCompleted;
                }
            }

            /// <summary>
            /// Continuations run asynchronously, so a caller awaiting the entry never resumes
            /// inline on the IO loop thread. Without this, a slow caller could stall the processing
            /// of the next request.
            /// </summary>
            internal RequestQueueEntry(IGaldeNoRequest request)
                : base(TaskCreationOptions.RunContinuationsAsynchronously)
            {
                Request = request;
            }

            /// <summary>
            /// SetResult throws if the entry is already completed. Each entry must be completed
            /// exactly once.
            /// </summary>
            internal void Complete(IGaldeNoResponse response)
            {
                this.SetResult(response);
            }

            /// <summary>
            /// The exception is delivered to the caller awaiting in Send, where it is rethrown.
            /// </summary>
            internal void Complete(Exception exception)
            {
                this.SetException(exception);
            }
        }

        /// <summary>
        /// Initializes an instance of a GaldeNo RequestLoop
        /// </summary>
        /// <param name="transport"></param>
        /// <param name="logger"></param>
        public RequestLoop(IRequestTransport transport, ILogger logger)
        {
            _transport = transport 
                ?? throw new ArgumentNullException(nameof(transport));

            _logger = logger
                ?? throw new ArgumentNullException(nameof(logger));

            // A single interceptor instance backs both the Request and Response properties. It is
            // shared by every request sent through this loop.
            _interceptor = new Interceptor();
        }

        /// <summary>
        /// Timeout for read and write operations.
        /// </summary>
        public TimeSpan Timeout
        {
            get
            {
                // The timeout is held only by the transport. Setting it here changes the timeout
                // for every request that has not been sent yet.
                return _transport.Timeout;
            }
            set
            {
                _transport.Timeout = value;
            }
        }

        /// <summary>
        /// Queues the request and waits for the IO loop to complete it. Many threads may call this
        /// at once. Their requests are sent in the order the channel receives them.
        /// </summary>
        public async Task<IGaldeNoResponse> Send(IGaldeNoRequest request)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            // Each caller gets its own completion source. This is the only link between the caller
            // and the result the IO loop produces.
            var entry = new RequestQueueEntry(request);

            // The caller's token only affects queuing. Once the entry is in the channel,
            // cancelling the token does not remove it.
            await _channel.Writer.WriteAsync(entry, request.CancellationToken);

            // The loop is started after the write so that a newly started loop finds the entry
            // waiting. Calling this when a loop is already running does nothing.
            StartIoProcessing();

            // The await ends when the IO loop calls Complete on the entry, with either a response
            // or an exception.
            return await entry.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// This passes through to the transport. It completes when the transport is ready for the
        /// next request.
        /// </summary>
        public ValueTask WaitUntilReady(CancellationToken cancellationToken = default)
        {
            return _transport.WaitUntilReady(cancellationToken);
        }

        /// <summary>
        /// The GaldeNo processing loop.
        /// This uses channels to make all request processing single-channeled
        /// through a single queue, so that only one request or response will
        /// be processed at a time, even in a multi-threaded environment.
        /// </summary>
        private async Task IoLoop()
        {
            // The loop ends only through cancellation of _cts, which happens in Dispose. That
            // cancellation is swallowed, and the task finishes normally.
            try
            {
                await ProcessEntries()
                    .ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // squelch
            }
            finally
            {
                // clear out the reference to the IO loop task,
                // so that if we call Send() again it
                // will start another IO processing loop.
                lock (_ioLoopLock)
                {
                    // This runs under the same lock as StartIoProcessing. A concurrent Send
                    // therefore either sees the old task or starts a new one, never neither.
                    _ioLoop = null;
                }
            }
        }

        private async Task ProcessEntries()
        {
            // Requests are handled strictly one after another. The next entry is not read until
            // ProcessEntry has finished the previous one.
            while (!_cts.IsCancellationRequested)
            {
                // This waits for data using only the loop's own token. It returns false once the
                // writer is completed, and the loop then checks cancellation again.
                if (await _channel.Reader.WaitToReadAsync(_cts.Token))
                {
                    // TryRead can fail even after WaitToReadAsync succeeded. In that case the loop
                    // just goes round again.
                    if (_channel.Reader.TryRead(out var entry))
                    {
                        await ProcessEntry(entry)
                            .ConfigureAwait(false);
                    }
                }
            }
        }

        private async Task ProcessEntry(
            RequestQueueEntry entry)
        {
            // An entry already completed elsewhere is dropped without touching the transport.
            if (entry.IsCompleted)
            {
                // nothing to do.
                return;
            }

            try
            {
                _roundTripSw.Restart();

                // Every exception, including cancellation, is caught below and passed to the
                // waiting caller. The loop itself keeps running.
                var response = await ProcessRequest(entry.Request)
                    .ConfigureAwait(false);

                entry.Complete(response);
            }
            catch (Exception e)
            {
                // A failed request completes only its own entry. Entries queued behind it are
                // still processed.
                entry.Complete(e);
            }
            finally
            {
                _roundTripSw.Stop();
            }
        }

        private async Task<IGaldeNoResponse> ProcessRequest(
            IGaldeNoRequest request)
        {
            // Order matters here: request interceptors run before the send, and response
            // interceptors run only after a response was received. If an interceptor throws, the
            // request fails and nothing is sent.
            await InterceptRequest(request)
                .ConfigureAwait(false);

            var response = await _transport.Send(request)
                .ConfigureAwait(false);

            await InterceptResponse(response)
                .ConfigureAwait(false);

            return response;
        }

        private Task InterceptRequest(
            IGaldeNoRequest request)
            => _interceptor.Intercept(request);

        private Task InterceptResponse(
            IGaldeNoResponse response)
            => _interceptor.Intercept(response);

        private void StartIoProcessing()
        {
            lock (_ioLoopLock)
            {
                if (_ioLoop != null)
                {
                    return;
                }

                _logger.LogDebug("Starting the GaldeNo request loop...");

                // LongRunning gives the loop its own thread instead of holding a pool thread for
                // the lifetime of the loop. CancellationToken.None means starting the task cannot
                // be cancelled.
                _ioLoop = Task.Factory.StartNew(
                    IoLoop,
                    CancellationToken.None,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default
                );
            }
        }

        public void Dispose()
        {
            _logger.LogTrace("Disposing RequestLoop...");

            // Completing the writer first stops new Sends from queuing. Cancelling then wakes the
            // loop out of WaitToReadAsync, and the entries still queued are cancelled so that no
            // caller waits for a request that is never sent.
            _channel.Writer.Complete();
            _cts.Cancel();
            while (_channel.Reader.TryRead(out var entry))
            {
                entry.TrySetCanceled();
            }
            // A task that has not yet completed throws when disposed; the loop may still be
            // starting up around the request in flight.
            if (_ioLoop is { IsCompleted: true } ioLoop)
            {
                ioLoop.Dispose();
            }
            // The transport is owned by this loop and is disposed with it.
            _transport.Dispose();
        }

        public IRequestInterceptor Request
        {
            get
            {
                return _interceptor.Request;
            }
        }

        public IResponseInterceptor Response
        {
            get
            {
                return _interceptor.Response;
            }
        }
    }
}
