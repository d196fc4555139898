/*
 * Writes a request as a packet, with a configurable timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    internal interface IRequestWriter : IDisposable
    {
        TimeSpan Timeout { get; set; }

        Task WritePacket(IGaldeNoRequest request);
    }
}
