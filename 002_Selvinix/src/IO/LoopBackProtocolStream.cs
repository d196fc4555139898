using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Selvinix.IO;
/// <summary>
/// A loop-back stream used for testing, where the data written to it can be read back from it.
/// </summary>
internal sealed class LoopBackProtocolStream : IProtocolStream
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="capacity">The capacity of the internal protocol stream.</param>
    public LoopBackProtocolStream(int capacity = 8192)
    {
        // Connect, Flush and the constructor all create new channels with this same bound.
        Capacity = capacity;
        _dataChannel = Channel.CreateBounded<byte>(Capacity);
    }

    /// <summary>
    /// Gets the capacity of the underlying protocol channel.
    /// </summary>
    internal int Capacity { get; }

    /// <summary>
    /// Gets whether the loop-back stream is connected.
    /// </summary>
    internal bool IsConnected { get; private set; }

    /// <summary>
    /// Connects the loop-back stream so that written data can be read back.
    /// </summary>
    internal void Connect()
    {
        if (IsConnected)
        {
            return;
        }

        // Connecting completes the old channel and starts with an empty one, so bytes written
        // before the connection are dropped.
        _dataChannel.Writer.Complete();
        _dataChannel = Channel.CreateBounded<byte>(Capacity);
        IsConnected = true;
    }

    /// <summary>
    /// Disconnects the loop-back stream so that no data can be transferred.
    /// </summary>
    internal void Disconnect()
    {
        // The current channel is kept, so bytes already written can be read again after a later
        // Connect only if nothing replaces the channel.
        IsConnected = false;
    }

    /// <inheritdoc/>
    public ValueTask Write(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
    {
        if (!IsConnected)
        {
            return default;
        }

        cancellationToken.ThrowIfCancellationRequested();
        foreach (var c in buffer.Span)
        {
            // When the bounded channel is full, TryWrite fails and the remaining bytes are
            // silently dropped; Write never waits for space.
            if (!_dataChannel.Writer.TryWrite(c))
            {
                break;
            }
        }
        return default;
    }

    /// <inheritdoc/>
    public async ValueTask<int> Read(Memory<byte> buffer, CancellationToken cancellationToken = default)
    {
        if (!IsConnected)
        {
            return 0;
        }

        // The channel is read once into a local, so a Flush that swaps the field ends this read
        // through the completion of the old channel.
        var channel = _dataChannel;
        var bytesRead = 0;
        while (bytesRead < buffer.Length)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                throw new OperationCanceledException(cancellationToken);
            }

            await channel.Reader.WaitToReadAsync(cancellationToken).ConfigureAwait(false);

            // A completed channel means a Flush or Connect took place; the bytes read so far are
            // returned, which may be zero.
            if (channel.Reader.Completion.IsCompleted)
            {
                // We want to now return any remaining bytes, or zero if there are no remaining bytes
                return bytesRead;
            }

            if (channel.Reader.TryRead(out var b))
            {
                buffer.Span[bytesRead++] = b;
            }
        }

        return bytesRead;
    }

    /// <inheritdoc/>
    public Task Flush(CancellationToken cancellationToken = default)
    {
        // The new channel is set before the old one is completed, so a reader woken by the
        // completion is never left waiting on a dead channel.
        var oldChannel = _dataChannel;
        _dataChannel = Channel.CreateBounded<byte>(Capacity);

        oldChannel.Writer.Complete();

        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public void Dispose()
    {
    }

    private Channel<byte> _dataChannel;
}
