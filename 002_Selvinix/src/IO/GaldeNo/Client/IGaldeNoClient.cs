using System;
using System.Threading;
using System.Threading.Tasks;
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.Serialization;

namespace Selvinix.IO.GaldeNo.Client
{
    /// <summary>
    /// Defines a GaldeNo client with the most common
    /// protocol usage in mind.  Most call abstract many
    /// layers of complication away from the caller.  If none
    /// of these methods suit the application's needs, users can
    /// use the underlying request object to compose custom
    /// requests.
    /// </summary>
    internal interface IGaldeNoClient : IDisposable
    {
        /// <summary>
        /// The GaldeNo protocol version to use for all requests.
        /// </summary>
        GaldeNoVersion Version { get; set; }

        /// <summary>
        /// The client address to use for all requests.
        /// </summary>
        GaldeNoAddress Address { get; set; }

        /// <summary>
        /// The maximum amount of time to wait for a response.
        /// </summary>
        TimeSpan Timeout { get; set; }

        /// <summary>
        /// Allows configuration of caching, logging and more.
        /// </summary>
        IInterceptor Interceptors { get; }

        /// <summary>
        /// Creates a request with all the current client settings.
        ///
        /// <remarks>
        /// Many of the functions defined here will piggyback on this
        /// function to compose other complex behavior.
        /// </remarks>
        /// </summary>
        IGaldeNoRequest CreateRequest(CancellationToken token = default);

        /// <summary>
        /// Some devices may not be ready for requests or will not have a
        /// buffer large enough to support reads or writes smoothly.  This
        /// method provides a way for the caller to wait until the
        /// associated device has passed enough time after connection to be
        /// ready to receive data.
        /// </summary>
        ValueTask WaitUntilReady(CancellationToken cancellationToken = default);
    }
}
