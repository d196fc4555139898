using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.Extensions
{
    /// <summary>
    /// Helpers that run blocking stream calls on a worker thread so a caller's token can abandon a
    /// wait that the stream itself may not honour.
    /// </summary>
    internal static class StreamExtensions
    {
        /// <summary>
        /// The first count bytes of the array behind the stream, from offset 0 whatever its
        /// position; the stream must be publicly visible.
        /// </summary>
        internal static Memory<byte> GetMemory(this MemoryStream stream, int count)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            return new Memory<byte>(stream.GetBuffer(), 0, count);
        }

        /// <summary>
        /// Loops until the whole buffer is filled, so a short read never returns early; an empty
        /// buffer returns 0 without reading. A stream that ends first throws EndOfStreamException.
        /// </summary>
        internal static async ValueTask<int> ReadAsyncCancellable(this Stream stream, Memory<byte> buffer, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            int bytesRead = 0;
            try
            {
                await Task.Run(() =>
                {
                    while (bytesRead < buffer.Length)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        Task<int> readTask = stream.ReadAsync(buffer.Slice(bytesRead)).AsTask();
                        // Wait(token) throws OperationCanceledException on cancellation and
                        // AggregateException if the read faults.
                        readTask.Wait(cancellationToken);
                        if (readTask.Result == 0) throw new EndOfStreamException();
                        bytesRead += readTask.Result;
                    }
                }).ConfigureAwait(false);
            }
            catch (AggregateException exception)
            {
                // Handle with a rethrowing predicate surfaces the first inner exception instead of
                // the AggregateException wrapper.
                exception.Flatten().Handle((inner) =>
                {
                    throw inner;
                });
            }

            return bytesRead;
        }
        
        /// <summary>
        /// Writes the whole buffer in one call; cancellation only stops the wait, not a write
        /// already handed to the stream.
        /// </summary>
        internal static async ValueTask WriteAsyncCancellable(this Stream stream, ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            try
            {
                await Task.Run(() =>
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    stream.WriteAsync(buffer).AsTask().Wait(cancellationToken);
                }).ConfigureAwait(false);
            }
            catch (AggregateException exception)
            {
                exception.Flatten().Handle((inner) =>
                {
                    throw inner;
                });
            }
        }
    }
}
