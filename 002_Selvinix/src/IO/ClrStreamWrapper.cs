/*
 * Adapts a System.IO.Stream to IProtocolStream, passing reads and writes to cancellable extension
 * methods on the wrapped stream. When the wrapped stream's runtime type is the framework's serial
 * stream, the constructor finds its non-public buffer-discard methods by reflection and stores an
 * action that calls them. Flush runs that action, then flushes the base stream, all on a
 * thread-pool task. ObjectDisposedException during flushing is logged as a warning through Logger
 * instead of being thrown. Dispose does nothing, so the caller still owns the wrapped stream.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Selvinix.IO.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Selvinix.IO;
/// <summary>
/// Class to wrap <see cref="System.IO.Stream"/> to create an <see cref="IProtocolStream"/>.
/// </summary>
internal sealed class ClrStreamWrapper : IProtocolStream
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stream">The underlying stream that will be wrapped by this class.</param>
    internal ClrStreamWrapper(System.IO.Stream stream)
    {
        BaseStream = stream ?? throw new ArgumentNullException(nameof(stream));

        var type = BaseStream.GetType();
        // That type is not public, so it is matched by its full name; any other stream keeps the
        // no-op _flushAction.
        if (type.FullName != "System.IO.Ports.SerialStream")
        {
            return;
        }

        // If a method is not found, GetMethod returns null and the ?.Invoke calls below skip it.
        var discardInMethod = type.GetMethod(nameof(SerialPort.DiscardInBuffer), BindingFlags.NonPublic | BindingFlags.Instance);
        var discardOutMethod = type.GetMethod(nameof(SerialPort.DiscardOutBuffer), BindingFlags.NonPublic | BindingFlags.Instance);
        _flushAction = () =>
        {
            try
            {
                discardInMethod?.Invoke(BaseStream, Array.Empty<Object>());
                discardOutMethod?.Invoke(BaseStream, Array.Empty<Object>());
            }
            catch (ObjectDisposedException exception)
            {
                // Logger is read when the action runs, so a logger set after construction is used.
                Logger.LogWarning(exception, "ObjectDisposedException while discarding buffers.");
            }
            catch (ArgumentNullException exception)
            {
                Logger.LogWarning(exception, "NullException while discarding buffers.");
            }
        };
    }

    /// <summary>
    /// Gets the underlying <see cref="System.IO.Stream"/> that is wrapped by this class.
    /// </summary>
    internal System.IO.Stream BaseStream { get; }
    /// <summary>
    /// Gets or sets the logger that will be used when flushing the stream.
    /// </summary>
    internal ILogger Logger { get; set; } = NullLogger.Instance;

    /// <inheritdoc/>
    public ValueTask Write(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default) => BaseStream.WriteAsyncCancellable(buffer, cancellationToken);

    /// <inheritdoc/>
    public ValueTask<int> Read(Memory<byte> buffer, CancellationToken cancellationToken = default) => BaseStream.ReadAsyncCancellable(buffer, cancellationToken);

    /// <inheritdoc/>
    public async Task Flush(CancellationToken cancellationToken = default) => await Task.Run(() =>
    {
        try
        {
            if (_flushAction != null)
                _flushAction();

            // Handle rethrows exceptions other than ObjectDisposedException, and Wait surfaces
            // them as an AggregateException. Cancelling the token ends the wait but not the flush.
            BaseStream.FlushAsync().ContinueWith((task) =>
                {
                    if (task.Exception == null)
                        return;
                    task.Exception.Flatten().Handle((ex) =>
                    {
                        if (ex is not ObjectDisposedException) return false;
                        Logger.LogWarning(ex, "The base stream was already disposed when performing a flush.");
                        return true;
                    });
                },
                TaskScheduler.Current
                ).Wait(cancellationToken);
        }
        catch (ObjectDisposedException exception)
        {
            Logger.LogWarning(exception, "The base stream was already disposed when performing a flush.");
        }
    }).ConfigureAwait(false);

    /// <inheritdoc/>
    public void Dispose()
    {
    }

    /// <summary>
    /// Replaced only by the constructor, and only for serial streams.
    /// </summary>
    internal readonly Action _flushAction = () => { };
}
