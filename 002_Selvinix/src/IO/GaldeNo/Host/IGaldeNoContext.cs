/*
 * What each host handler receives: host address, request and response.
 */
using Selvinix.IO.GaldeNo.Abstractions;

namespace Selvinix.IO.GaldeNo.Host
{
    internal interface IGaldeNoContext
    {
        GaldeNoAddress HostAddress { get; }
        IGaldeNoRequest Request { get; }
        IGaldeNoResponse Response { get; }
    }
}
