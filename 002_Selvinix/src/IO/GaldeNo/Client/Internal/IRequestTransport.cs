/*
 * Sends a request and returns its response within Timeout; WaitUntilReady waits until the device
 * can accept data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    internal interface IRequestTransport : IDisposable
    {
        TimeSpan Timeout { get; set; }

        Task<IGaldeNoResponse> Send(IGaldeNoRequest request);

        ValueTask WaitUntilReady(CancellationToken cancellationToken = default);
    }
}
