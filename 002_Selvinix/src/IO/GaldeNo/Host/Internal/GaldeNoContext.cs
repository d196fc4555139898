/*
 * Bundles one host request, its response and the host's address for the middleware pipeline.
 * HostAddress is settable, and both the discovery step and the address validator read it.
 */
using Selvinix.Core.Extensions;
using Selvinix.IO.GaldeNo.Abstractions;

namespace Selvinix.IO.GaldeNo.Host.Internal
{
    internal sealed class GaldeNoContext : IGaldeNoContext
    {
        internal GaldeNoContext(GaldeNoAddress hostAddress, IGaldeNoRequest request, IGaldeNoResponse response)
        {
            HostAddress = hostAddress;
            Request = request;
            Response = response;
        }

        public GaldeNoAddress HostAddress { get; set; }

        public IGaldeNoRequest Request { get; }

        public IGaldeNoResponse Response { get; }
    }
}
