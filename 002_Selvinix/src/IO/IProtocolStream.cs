/*
 * Minimal async byte stream: write from caller buffers, read into them with a returned count, and
 * flush, all cancellable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO
{
    internal interface IProtocolStream : IDisposable
    {
        ValueTask Write(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default);

        ValueTask<int> Read(Memory<byte> buffer, CancellationToken cancellationToken = default);

        Task Flush(CancellationToken cancellationToken = default);
    }
}
