/*
 * Represents a response that also carries a decoded payload. It forwards every packet field and
 * the round-trip time to the wrapped response, and adds Result, which is filled once at
 * construction by deserializing the reply data little-endian.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.GaldeNo.Client.Extensions;
using Selvinix.IO.Serialization;
using System;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    internal sealed class GaldeNoResult<T> : IGaldeNoResult<T>
        where T : IBinarySerializable
    {
        private readonly IGaldeNoResponse _response;

        internal GaldeNoResult(IGaldeNoResponse response, T result)
        {
            _response = response ?? throw new ArgumentNullException(nameof(response));

            // The null check comes before decoding, because Deserialize is called on this value.
            var resultValue = result ?? throw new ArgumentNullException(nameof(result));

            // Data is copied to an array before decoding, so the result does not share the
            // packet's memory. Result is set after decoding, so a value type keeps what was decoded.
            using var serializer = new BinarySerializer(_response.Data.ToArray(), ByteOrder.LittleEndian);
            resultValue.Deserialize(serializer);
            Result = resultValue;
        }

        /// <summary>
        /// Activator.CreateInstance&lt;T&gt; needs a parameterless constructor. For a reference
        /// type without one, it throws MissingMethodException before any decoding happens.
        /// </summary>
        internal GaldeNoResult(IGaldeNoResponse response) : this(response, Activator.CreateInstance<T>())
        {
        }

        /// <summary>
        /// The setters write through to the wrapped response, so changing a field here changes it
        /// there too. Replacing Data does not decode Result again.
        /// </summary>
        public byte StartOfHeader
        {
            get => _response.StartOfHeader;
            set => _response.StartOfHeader = value;
        }

        public GaldeNoAddress Address
        {
            get => _response.Address;
            set => _response.Address = value;
        }

        public int Command
        {
            get => _response.Command;
            set => _response.Command = value;
        }

        public ReadOnlyMemory<byte> Data
        {
            get => _response.Data;
            set => _response.Data = value;
        }

        public ushort Checksum
        {
            get => _response.Checksum;
            set => _response.Checksum = value;
        }

        public long RoundTripTime => _response.RoundTripTime;

        public IGaldeNoRequest Request => _response.Request;

        public T Result { get; }
    }
}
