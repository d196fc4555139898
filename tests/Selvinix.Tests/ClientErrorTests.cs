/*
 * Exercises the client over an in-memory null-modem pair, with the test playing the device on the
 * other terminal: it reads the client's request and writes back hand-built reply frames. Reply
 * builds a checksummed frame and Exchange runs one request and reply round, so each error case
 * differs only in the bytes written back. Further tests cover a stream that ends early, repeated
 * disconnects, a host restarted twice and disposal with requests still queued.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using Selvinix.Core.Extensions;
using Selvinix.IO;
using Selvinix.IO.GaldeNo.Client;
using Selvinix.IO.GaldeNo.Client.Extensions;
using Xunit;

namespace Selvinix.Tests
{
    /// <summary>
    /// The client's replies and error paths, with the reply bytes written by the test, and the
    /// streams and host that it runs over.
    /// </summary>
    public class ClientErrorTests
    {
        /// <summary>A reply frame from address, for command 0x87, with the right checksum.</summary>
        private static byte[] Reply(byte address, params byte[] data)
        {
            // The header is start byte 0xF4, the address, the command, the data length and a zero
            // byte, followed by the data.
            var frame = new byte[] { 0xF4, address, 0x87, (byte)data.Length, 0 }.Concat(data).ToArray();
            var sum = ((ReadOnlySpan<byte>)frame).OnesComplement16();
            // The 16-bit ones' complement sum is appended low byte first, the same layout as the
            // 0x43, 0xFE ending of the request checked below.
            return frame.Concat(new[] { (byte)sum, (byte)(sum >> 8) }).ToArray();
        }

        /// <summary>Sends a request for command 0x87 on a new client and answers it with reply.</summary>
        private static async Task<IGaldeNoResponse> Exchange(byte[] reply)
        {
            using var modem = new NullModemStream(true);
            using var client = GaldeNoClient.Create(modem.Terminal1, NullLogger.Instance);
            // One second keeps the no-reply case short; that case ends in ReadTimeout.
            client.Timeout = TimeSpan.FromSeconds(1);
            var request = new byte[7];
            var sent = client.Exec(0x87);
            // The request is read before replying so the reply is never written ahead of it; an
            // empty command 0x87 to address 0x41 always gives these seven bytes.
            Assert.Equal(7, await modem.Terminal2.Read(request));
            Assert.Equal(new byte[] { 0xF4, 0x41, 0x87, 0, 0, 0x43, 0xFE }, request);
            if (reply != null)
            {
                await modem.Terminal2.Write(reply);
            }
            return await sent;
        }

        [Fact]
        public async Task AGoodReplyIsReturned()
        {
            var response = await Exchange(Reply(0x41, 0x02));
            Assert.Equal(new byte[] { 0x02 }, response.Data.ToArray());
        }

        [Fact]
        public async Task EachBadReplySurfacesAsItsError()
        {
            var badChecksum = Reply(0x41, 0x02);
            // Flipping the high checksum byte leaves the frame intact but makes the sum fail.
            badChecksum[^1] ^= 0xFF;
            var cases = new (byte[] Reply, GaldeNoError Error)[]
            {
                (badChecksum, GaldeNoError.InvalidChecksum),
                (Reply(0x41, 0x15), GaldeNoError.Nack),
                (Reply(0x42, 0x06), GaldeNoError.MismatchedAddress),
                (null, GaldeNoError.ReadTimeout),
            };
            foreach (var (reply, error) in cases)
            {
                var e = await Assert.ThrowsAsync<GaldeNoException>(() => Exchange(reply));
                Assert.Equal(error, e.Error);
                Assert.False(string.IsNullOrEmpty(e.Message));
            }
        }

        [Fact]
        public async Task AStreamThatEndsBeforeTheBufferIsFullFailsTheRead()
        {
            var stream = new ClrStreamWrapper(new MemoryStream(new byte[1]));
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));

            // The memory stream holds one byte but two are asked for; the token only bounds the
            // wait if the read never ends.
            await Assert.ThrowsAsync<EndOfStreamException>(async () => await stream.Read(new byte[2], cts.Token));
        }

        [Fact]
        public async Task ANullModemFlushesAndDisconnectsAgainOnceDisconnected()
        {
            using var modem = new NullModemStream(true);
            modem.Disconnect();

            // A second Disconnect and a Flush on a disconnected terminal must both complete
            // without throwing.
            modem.Disconnect();
            await modem.Terminal1.Flush();

            Assert.False(modem.IsConnected);
        }

        [Fact]
        public async Task AHostAnswersAFrameAndAnswersAgainOnceAwaitedAndRestarted()
        {
            using var modem = new NullModemStream(true);
            using var host = new IO.GaldeNo.Host.GaldeNoHost(modem.Terminal1);
            using var client = GaldeNoClient.Create(modem.Terminal2, NullLogger.Instance);
            client.Timeout = TimeSpan.FromSeconds(1);

            for (var i = 0; i < 2; i++)
            {
                host.Start();
                // The host answers command 0x87 with a Nack, which reaches the test as a
                // GaldeNoException.
                var e = await Assert.ThrowsAsync<GaldeNoException>(() => client.Exec(0x87));
                Assert.Equal(GaldeNoError.Nack, e.Error);
                host.Stop();
                // Waiting for Completion before the next Start shows the host can run again after
                // fully stopping; the five-second cap turns a hang into a failure.
                await host.Completion.WaitAsync(TimeSpan.FromSeconds(5));
            }
        }

        [Fact]
        public async Task DisposingTheClientCancelsTheRequestsStillQueued()
        {
            using var modem = new NullModemStream(true);
            var client = GaldeNoClient.Create(modem.Terminal1, NullLogger.Instance);
            client.Timeout = TimeSpan.FromSeconds(1);
            // The first request goes out and is never answered, so the next two stay queued behind
            // it.
            _ = client.Exec(0x87);
            var queued = new[] { client.Exec(0x86), client.Exec(0x85) };
            // Reading its seven bytes confirms the first request was sent before disposing.
            Assert.Equal(7, await modem.Terminal2.Read(new byte[7]));

            client.Dispose();

            foreach (var request in queued)
            {
                // ThrowsAnyAsync also accepts TaskCanceledException; WaitAsync turns a request
                // that never finishes into a TimeoutException, which fails the test.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => request.WaitAsync(TimeSpan.FromSeconds(5)));
            }
        }
    }
}
