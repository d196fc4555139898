/*
 * Builds and fronts a request client over a protocol stream. The Create overloads wire a reader
 * and a writer on the same stream into a transport, wrap that in a request loop, and hand the loop
 * to the client as its processor. The Legacy overloads differ only by fixing the version to V1.
 * CreateRequest passes the client itself as each request's transport, so a request's Send comes
 * back through Send here and on to the processor. Timeout, interceptors and disposal are all
 * forwarded to that same processor.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.GaldeNo.Client.Extensions;
using Selvinix.IO.GaldeNo.Client.Internal;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Client
{
    internal sealed class GaldeNoClient : IGaldeNoClient, IRequestTransport
    {
        private readonly IRequestProcessor _processor;
        private readonly ILogger _logger;

        /// <summary>
        /// Version and Address are handed to each request made by CreateRequest, through UseVersion
        /// and UseAddress.
        /// </summary>
        public GaldeNoVersion Version { get; set; } = GaldeNoVersion.Default;
        public GaldeNoAddress Address { get; set; } = GaldeNoAddress.Default;

        internal GaldeNoClient(IRequestProcessor processor, ILogger logger)
        {
            _processor = processor ?? throw new ArgumentNullException(nameof(processor));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        internal static IGaldeNoClient Create(IProtocolStream stream, GaldeNoVersion version, GaldeNoAddress address, ILogger logger)
        {
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (logger is null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // The reader, the writer and the transport all start with this 500 ms timeout. The
            // Timeout property below can change the processor's value later.
            TimeSpan timeout = TimeSpan.FromMilliseconds(500);

            var reader = new RequestReader(stream, timeout, logger);
            var writer = new RequestWriter(stream, timeout);

            var processor = new RequestLoop(new RequestTransport(reader, writer, timeout, logger), logger);
            return new GaldeNoClient(processor, logger)
            {
                Version = version,
                Address = address
            };
        }

        internal static IGaldeNoClient Create(IProtocolStream stream, ILogger logger)
        {
            return Create(stream, GaldeNoVersion.Default, GaldeNoAddress.Default, logger);
        }

        internal static IGaldeNoClient Create(IProtocolStream stream, GaldeNoAddress address, ILogger logger)
        {
            return Create(stream, GaldeNoVersion.Default, address, logger);
        }

        /// <summary>
        /// Same as Create except that the protocol version is fixed to V1.
        /// </summary>
        internal static IGaldeNoClient CreateLegacy(IProtocolStream stream, ILogger logger)
        {
            return Create(stream, GaldeNoVersion.V1, GaldeNoAddress.Default, logger);
        }

        internal static IGaldeNoClient CreateLegacy(IProtocolStream stream, GaldeNoAddress address, ILogger logger)
        {
            return Create(stream, GaldeNoVersion.V1, address, logger);
        }

        public TimeSpan Timeout
        {
            get => _processor.Timeout;
            set => _processor.Timeout = value;
        }

        public Task<IGaldeNoResponse> Send(IGaldeNoRequest request)
        {
            return _processor.Send(request);
        }

        public ValueTask WaitUntilReady(CancellationToken cancellationToken = default)
        {
            return _processor.WaitUntilReady(cancellationToken);
        }

        /// <summary>
        /// The client is passed as the request's transport, so the request's Send goes through this
        /// client's Send and on to the processor.
        /// </summary>
        public IGaldeNoRequest CreateRequest(CancellationToken token = default)
        {
            return new GaldeNoRequest(this, token)
                .UseVersion(Version)
                .UseAddress(Address);
        }

        /// <summary>
        /// The processor itself is exposed as the interceptor registry.
        /// </summary>
        public IInterceptor Interceptors => _processor;

        public void Dispose()
        {
            _logger.LogTrace($"Disposing {nameof(GaldeNoClient)}...");
            _processor.Dispose();
        }
    }
}
