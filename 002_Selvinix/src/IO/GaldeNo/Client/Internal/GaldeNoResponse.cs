/*
 * Wraps a received packet together with the request that caused it and a measured round-trip time.
 * Every packet field is read and written straight through to the packet, so a change made here
 * changes the packet itself.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using System;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    internal sealed class GaldeNoResponse : IGaldeNoResponse
    {
        private readonly IGaldeNoPacket _packet;

        internal GaldeNoResponse(IGaldeNoRequest request, IGaldeNoPacket packet, long roundTripTime)
        {
            Request = request ?? throw new ArgumentNullException(nameof(request));

            _packet = packet ?? throw new ArgumentNullException(nameof(packet));
            // Zero is accepted; only a negative time throws.
            if (roundTripTime < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(roundTripTime));
            }

            RoundTripTime = roundTripTime;
        }

        public long RoundTripTime { get; }

        public byte StartOfHeader
        {
            get => _packet.StartOfHeader;
            set => _packet.StartOfHeader = value;
        }

        public GaldeNoAddress Address
        {
            get => _packet.Address;
            set => _packet.Address = value;
        }

        public int Command
        {
            get => _packet.Command;
            set => _packet.Command = value;
        }

        public ReadOnlyMemory<byte> Data
        {
            get => _packet.Data;
            set => _packet.Data = value;
        }

        public ushort Checksum
        {
            get => _packet.Checksum;
            set => _packet.Checksum = value;
        }

        /// <summary>
        /// Kept so that a reply can be traced back to the request that was passed in.
        /// </summary>
        public IGaldeNoRequest Request { get; }
    }
}
