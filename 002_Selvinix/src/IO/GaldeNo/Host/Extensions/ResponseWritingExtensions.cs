/*
 * Writes reply bytes into a response's Body stream in several forms: a single ACK or NACK byte, a
 * little-endian serialized object, raw bytes, or text in UTF-8 or a given encoding. Each call
 * writes at the stream's current position, so several calls append one after another to the reply.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.Serialization;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host.Extensions
{
    internal static class ResponseWritingExtensions
    {
        internal static Task WriteAck(this IGaldeNoResponse response, CancellationToken cancellationToken = default)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            // Writes a one-byte reply. If other data was written first, this byte is appended
            // rather than replacing it.
            return response.Write(new byte[] { GaldeNoConstants.SerialAck }, cancellationToken);
        }

        internal static Task WriteNack(this IGaldeNoResponse response, CancellationToken cancellationToken = default)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            return response.Write(new byte[] { GaldeNoConstants.SerialNack }, cancellationToken);
        }

        internal static Task Write(this IGaldeNoResponse response, IBinarySerializable serializable, CancellationToken cancellationToken = default)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            if (serializable is null)
            {
                throw new ArgumentNullException(nameof(serializable));
            }

            // The object is serialized little-endian, the same byte order the client uses for
            // request payloads.
            var serializer = new BinarySerializer(ByteOrder.LittleEndian);
            serializable.Serialize(serializer);

            return response.Write(serializer.Data, cancellationToken);
        }

        internal static Task Write(this IGaldeNoResponse response, ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            // Stream.WriteAsync returns a ValueTask here, which is turned into a Task to match the
            // other overloads.
            return response.Body.WriteAsync(buffer, cancellationToken).AsTask();
        }

        internal static Task Write(this IGaldeNoResponse response, string text, CancellationToken cancellationToken = default)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            if (text is null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            // Defaults to UTF-8. Encoding.GetBytes adds no byte order mark, so only the text's own
            // bytes are written.
            return response.Write(text, Encoding.UTF8, cancellationToken);
        }

        internal static Task Write(this IGaldeNoResponse response, string text, Encoding encoding, CancellationToken cancellationToken = default)
        {
            if (response is null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            if (text is null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            if (encoding is null)
            {
                throw new ArgumentNullException(nameof(encoding));
            }

            byte[] bytes = encoding.GetBytes(text);
            // The whole encoded array is written in one call, so an empty string writes nothing.
            return response.Body.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
        }
    }
}
