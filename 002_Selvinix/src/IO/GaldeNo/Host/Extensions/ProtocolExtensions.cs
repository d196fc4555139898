/*
 * Adds the protocol's standard checks to a host pipeline as inline middleware. Each validator
 * passes the request on only when its check holds. Otherwise it returns without calling next and
 * without writing anything, so the request is dropped silently. UseDefault fixes the order of
 * these checks.
 */
using Selvinix.Core.Extensions;
using Selvinix.IO.GaldeNo.Abstractions;
using System;

namespace Selvinix.IO.GaldeNo.Host.Extensions
{
    internal static class ProtocolExtensions
    {
        internal static IHostBuilder UseDefault(this IHostBuilder host)
        {
            // Discovery runs before the host address check, because a broadcast discovery request
            // is not addressed to this host and would otherwise be dropped. The start of header
            // and the checksum are checked first, so discovery replies only to well-formed frames.
            host.UseStartOfHeaderValidator()
                .UseChecksumValidator()
                .UseDiscovery()
                .UseHostAddressValidator();

            return host;
        }

        internal static IHostBuilder UseStartOfHeaderValidator(this IHostBuilder host)
        {
            host.Use(async (context, next) =>
            {
                if (context.Request.StartOfHeader == GaldeNoConstants.StartOfHeader)
                {
                    await next().ConfigureAwait(false);
                }
            });

            return host;
        }

        internal static IHostBuilder UseDiscovery(this IHostBuilder host)
        {
            host.Use(async (context, next) =>
            {
                // A broadcast discovery command is answered with an acknowledgement carrying this
                // host's address, whatever the host address is.
                if (context.Request.Address == (byte)GaldeNoAddress.Broadcast
                    && context.Request.Command == GaldeNoConstants.DiscoveryCommand)
                {
                    context.Response.Address = (byte)context.HostAddress;
                    await context.Response.WriteAck().ConfigureAwait(false);
                    return;
                }

                await next().ConfigureAwait(false);
            });

            return host;
        }

        internal static IHostBuilder UseHostAddressValidator(this IHostBuilder host)
        {
            host.Use(async (context, next) =>
            {
                if (context.Request.Address == (byte)context.HostAddress)
                {
                    await next().ConfigureAwait(false);
                }
            });

            return host;
        }

        internal static IHostBuilder UseChecksumValidator(this IHostBuilder host)
        {
            host.Use(async (context, next) =>
            {
                IGaldeNoRequest request = context.Request;
                // The checksum covers the header and data bytes of the raw frame: for example, a
                // header size of 5 with a DataLength of 3 sums the first 8 bytes. A frame buffer
                // shorter than that makes Slice throw ArgumentOutOfRangeException.
                ReadOnlyMemory<byte> buffer = request.FrameBuffer
                    .Slice(0, request.HeaderSize + request.DataLength);

                ushort checksum = buffer.Span.OnesComplement16();
                if (context.Request.Checksum == checksum)
                {
                    await next().ConfigureAwait(false);
                }
            });

            return host;
        }
    }
}
