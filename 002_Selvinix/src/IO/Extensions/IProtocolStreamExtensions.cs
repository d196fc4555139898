/*
 * Extension methods that move text and single bytes over an IProtocolStream. Writes encode the
 * whole string into one byte array, UTF-8 unless an encoding is given, and pass it to the stream's
 * Write in a single call. Reads go one byte at a time through a fresh one-byte buffer and retry
 * whenever Read reports zero bytes. ReadLine is ReadTo with '\n' as the terminator, and no state
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.Extensions;

internal static class IProtocolStreamExtensions
{

    #region Public Methods

    /// <summary>
    /// Writes a string to the stream using the provided encoding.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="text"></param>
    /// <param name="encoding"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    internal static ValueTask Write(this IProtocolStream stream, string text, Encoding encoding, CancellationToken cancellationToken = default)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));
        if (text == null) throw new ArgumentNullException(nameof(text));
        if (encoding == null) throw new ArgumentNullException(nameof(encoding));

        var bytes = encoding.GetBytes(text);
        return stream.Write(bytes, cancellationToken);
    }

    /// <summary>
    /// Writes a string to the stream in UTF-8 form.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="text"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    internal static ValueTask Write(this IProtocolStream stream, string text, CancellationToken cancellationToken = default)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));
        if (text == null) throw new ArgumentNullException(nameof(text));

        return Write(stream, text, Encoding.UTF8, cancellationToken);
    }

    internal static ValueTask WriteLine(this IProtocolStream stream, string text, CancellationToken cancellationToken = default)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));
        if (text == null) throw new ArgumentNullException(nameof(text));

        // The newline is appended before encoding, so "ok" goes out as the three bytes 6F 6B 0A.
        return Write(stream, text + "\n", Encoding.UTF8, cancellationToken);
    }

    internal static async ValueTask<byte> ReadByte(this IProtocolStream stream, CancellationToken cancellationToken = default)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));

        byte[] buffer = new byte[1];
        while (await stream.Read(buffer, cancellationToken) == 0);
        return buffer[0];
    }

    internal static async ValueTask<string> ReadTo(this IProtocolStream stream, char terminator, CancellationToken cancellationToken = default)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));

        byte[] buffer = new byte[1];

        List<byte> bytes = new List<byte>();

        while (true)
        {
            if (await stream.Read(buffer, cancellationToken) == 0)
                continue;
            var currentByte = buffer[0];

            // Each byte is cast to char on its own, so the terminator matches one byte value; it
            // is consumed but never added to the result.
            if ((char)currentByte == terminator) break;

            bytes.Add(currentByte);
        }

        // The bytes are decoded together only after the terminator, so a multi-byte UTF-8
        // character still decodes whole; if the terminator comes first, the result is empty.
        return Encoding.UTF8.GetString(bytes.ToArray());
    }

    internal static ValueTask<string> ReadLine(this IProtocolStream stream, CancellationToken cancellationToken = default)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));

        // A "\r\n" line ending leaves the '\r' at the end of the returned string.
        return stream.ReadTo('\n', cancellationToken);
    }
    #endregion
}
