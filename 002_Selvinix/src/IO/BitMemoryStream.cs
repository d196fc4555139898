using System;
using System.IO;

namespace Selvinix.IO;
/// <summary>
/// A MemoryStream that provides a data field to help track partial byte offsets.
/// </summary>
internal class BitMemoryStream : MemoryStream
{
    /// <summary>
    /// Constructor.
    /// </summary>
    internal BitMemoryStream()
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="buffer">The array from which this stream will be initialized.</param>
    internal BitMemoryStream(byte[] buffer) : base(buffer)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    internal BitMemoryStream(byte[] buffer, int index, int count) : base(buffer, index, count)
    {
    }

    /// <summary>
    /// Seeks into the stream and truncates any fractional bits.
    /// </summary>
    /// <param name="offset">The number of bytes to move by.</param>
    /// <param name="origin">The seek origin.</param>
    internal void Seek(double offset, SeekOrigin origin)
    {
        // Fractional byte offsets are dropped, not rounded: seeking by 2.75 moves by 2 bytes.
        base.Seek(Convert.ToInt64(Math.Truncate(offset)), origin);
    }
}
