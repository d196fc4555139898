using Selvinix.IO;
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.GaldeNo.Client;
using Selvinix.IO.Serialization;
using System;
using System.Threading.Tasks;

namespace Selvinix.TL50.DummyGaldeNoResponse
{
    // This isn't apart of the SDK.
    // It houses classes that are
    // helpers used to limit network
    // requests.
    //
    // In Version 4 and later, the devices
    // appear to store their various settings,
    // even in failures of power and whatnot.
    //
    // While this means that we don't
    // have to do the fancy read/updating
    // after writing and verifying the ack
    // as below, we still want to keep this
    // at least as a fail-safe in case something
    // goes wrong above and we don't want to worry
    // about resending commands to each device.
    // 
    // In a typical, end-user situation, they would
    // still use discover in order to ensure that
    // at least one device is there before attempting
    // to blindly send data through.
    //
    // The above fancy read/updated behavior turn on with
    // FullCommunication.
    // 
    // There is some risk at leaving FullCommunication off
    // in that a device can be swapped out of the network
    // and since we wouldn't be making the multiple requests
    // we would never know that our settings were wrong.
    // However, we need to balance the tradeoff between
    // sending a dozen commands (to check each setting)
    // over and over again.
    internal static class DummyUtilities
    {
        /// <summary>
        /// Stands in for a device ack when a write is skipped. Only RoundTripTime and Data are
        /// usable.
        /// </summary>
        internal static async Task<IGaldeNoResponse> CreateDummyAckTask()
        {
            return await Task.FromResult<IGaldeNoResponse>(new DummyAck()).ConfigureAwait(false);
        }

        internal static async Task<IGaldeNoResult<T>> CreateDummyResultTask<T>(T result) where T : IBinarySerializable
        {
            return await Task.FromResult<IGaldeNoResult<T>>(new DummyResult<T>(result)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// The data is ack then zero, so WasResponseAck reads it as a success.
    /// </summary>
    internal class DummyAck : IGaldeNoResponse
    {
        long IGaldeNoResponse.RoundTripTime => 0;

        IGaldeNoRequest IGaldeNoResponse.Request => throw new NotImplementedException();

        byte IGaldeNoPacket.StartOfHeader { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        GaldeNoAddress IGaldeNoPacket.Address { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        int IGaldeNoPacket.Command { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        ReadOnlyMemory<byte> IGaldeNoPacket.Data { get => new ReadOnlyMemory<byte>(new byte[2] { GaldeNoConstants.SerialAck, 0 }); set => throw new NotImplementedException(); }
        ushort IGaldeNoPacket.Checksum { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
    }

    /// <summary>
    /// Holds a cached command as a read result. Only Result and RoundTripTime are usable; reading
    /// Data throws.
    /// </summary>
    internal class DummyResult<T> : IGaldeNoResult<T>
        where T : IBinarySerializable
    {
        public T Result { get; }

        long IGaldeNoResponse.RoundTripTime => 0;

        IGaldeNoRequest IGaldeNoResponse.Request => throw new NotImplementedException();

        byte IGaldeNoPacket.StartOfHeader { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        GaldeNoAddress IGaldeNoPacket.Address { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        int IGaldeNoPacket.Command { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        ReadOnlyMemory<byte> IGaldeNoPacket.Data { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        ushort IGaldeNoPacket.Checksum { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        internal DummyResult(T resultToUse)
        {
            Result = resultToUse;
        }
    }
}
