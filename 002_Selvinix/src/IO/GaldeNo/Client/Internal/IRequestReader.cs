/*
 * Reads the reply packet for a sent request, bounded by a configurable timeout.
 */
using System;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    internal interface IRequestReader : IDisposable
    {
        TimeSpan Timeout { get; set; }

        Task<IGaldeNoPacket> ReadPacket(IGaldeNoRequest request);
    }
}
