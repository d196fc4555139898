using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Selvinix.IO;
/// <summary>
/// A null-modem stream used for testing that has two terminals, both of which can send and receive data to each other.
/// </summary>
internal sealed class NullModemStream : IDisposable
{
    private Channel<byte> _dataChannel1;
    private Channel<byte> _dataChannel2;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="capacity">The capacity of the internal protocol streams.</param>
    internal NullModemStream(int capacity = 8192) : this(false, capacity) { }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="isConnected">Whether the NullModemStream is conntected upon initialization.</param>
    /// <param name="capacity">The capacity of the internal protocol streams.</param>
    internal NullModemStream(bool isConnected, int capacity = 8192)
    {
        Capacity = capacity;
        _dataChannel1 = Channel.CreateBounded<byte>(Capacity);
        _dataChannel2 = Channel.CreateBounded<byte>(Capacity);

        // Each terminal reads from one channel and writes to the other, crossing them like a
        // null-modem cable. The channels are fetched through delegates so terminals always use the
        // current channels after Connect or Flush swaps them.
        Terminal1 = new NullModemChannel(this, () => _dataChannel1, () => _dataChannel2);
        Terminal2 = new NullModemChannel(this, () => _dataChannel2, () => _dataChannel1);

        IsConnected = isConnected;
    }

    /// <summary>
    /// Gets the capacity of the underlying protocol channels.
    /// </summary>
    internal int Capacity { get; }

    /// <summary>
    /// Gets whether the null modem stream is connected.
    /// </summary>
    internal bool IsConnected { get; private set; }

    /// <summary>
    /// Connects both null modem terminals so that one can send data to the other.
    /// </summary>
    internal void Connect()
    {
        if (IsConnected)
        {
            return;
        }

        // TryComplete is used because Disconnect may already have completed these channels;
        // Complete would throw on a second call.
        _dataChannel1.Writer.TryComplete();
        _dataChannel2.Writer.TryComplete();
        // Fresh channels mean nothing sent before connecting reaches the other side.
        _dataChannel1 = Channel.CreateBounded<byte>(Capacity);
        _dataChannel2 = Channel.CreateBounded<byte>(Capacity);
        IsConnected = true;
    }

    /// <summary>
    /// Disconnects both null modem terminals so that neither can transfer data with the other.
    /// </summary>
    internal void Disconnect()
    {
        IsConnected = false;
        // Completing both channels wakes any pending reads, which then return the bytes read so
        // far. TryComplete makes a second Disconnect a no-op.
        _dataChannel1.Writer.TryComplete();
        _dataChannel2.Writer.TryComplete();
    }

    /// <summary>
    /// Gets the first terminal of the null modem.
    /// </summary>
    internal IProtocolStream Terminal1 { get; }
    /// <summary>
    /// Gets the second terminal of the null modem.
    /// </summary>
    internal IProtocolStream Terminal2 { get; }

    /// <summary>
    /// A flush from either terminal empties both directions, not only the one the caller writes to.
    /// </summary>
    private void Flush()
    {
        var oldChannel1 = _dataChannel1;
        var oldChannel2 = _dataChannel2;
        _dataChannel1 = Channel.CreateBounded<byte>(Capacity);
        _dataChannel2 = Channel.CreateBounded<byte>(Capacity);

        // A Disconnect may already have completed them.
        oldChannel1.Writer.TryComplete();
        oldChannel2.Writer.TryComplete();
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        Terminal1.Dispose();
        Terminal2.Dispose();
    }

    private sealed class NullModemChannel : IProtocolStream
    {
        private readonly NullModemStream _stream;
        private readonly Func<Channel<byte>> _readChannelFunc;
        private readonly Func<Channel<byte>> _writeChannelFunc;

        internal NullModemChannel(NullModemStream stream, Func<Channel<byte>> readChannelFunc, Func<Channel<byte>> writeChannelFunc)
        {
            _stream = stream;
            _readChannelFunc = readChannelFunc;
            _writeChannelFunc = writeChannelFunc;
        }

        public ValueTask Write(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        {
            if (!_stream.IsConnected)
            {
                return default;
            }

            cancellationToken.ThrowIfCancellationRequested();
            var channel = _writeChannelFunc();
            foreach (var c in buffer.Span)
            {
                // A full channel drops the rest of the buffer, matching the loop-back behaviour.
                if (!channel.Writer.TryWrite(c))
                {
                    break;
                }
            }
            return default;
        }

        public async ValueTask<int> Read(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            if (!_stream.IsConnected)
            {
                return 0;
            }
            // The read channel is captured once, so a flush or disconnect ends this read through
            // completion of that channel.
            var channel = _readChannelFunc();
            var bytesRead = 0;
            while (bytesRead < buffer.Length)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await channel.Reader.WaitToReadAsync(cancellationToken).ConfigureAwait(false);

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

        public Task Flush(CancellationToken cancellationToken = default)
        {
            _stream.Flush();
            return Task.CompletedTask;
        }

        public void Dispose()
        {
        }
    }
}
