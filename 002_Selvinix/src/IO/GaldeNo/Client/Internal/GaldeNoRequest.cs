/*
 * Builds a client-side request that collects header fields, payload and reply checks, then sends
 * itself through the transport it was created with. Every setter calls CheckSent, so the request
 * can be edited only until a send completes. The typed Send overloads either serialize the payload
 * or wrap the reply in a decoded result, and all of them go through the same transport call.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.GaldeNo.Client.Extensions;
using Selvinix.IO.GaldeNo.Client.Internal;
using Selvinix.IO.Serialization;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Client.Internal
{
    internal sealed class GaldeNoRequest : IGaldeNoRequest
    {
        private readonly IRequestTransport _transport;

        private byte _command;
        private GaldeNoVersion _version = GaldeNoVersion.Default;
        private GaldeNoAddress _address = GaldeNoAddress.Default;
        private byte[] _data = Array.Empty<byte>();
        private GaldeNoDataExpectation _dataExpectation = GaldeNoDataExpectation.Default;
        private ResponseValidationFlags _validationFlags = ResponseValidationFlags.All;

        internal GaldeNoRequest(IRequestTransport transport, CancellationToken token)
        {
            _transport = transport ?? throw new ArgumentNullException(nameof(transport));
            CancellationToken = token;
        }

        public bool IsSent { get; private set; }
        public CancellationToken CancellationToken { get; }

        public GaldeNoVersion Version
        {
            get => _version;
            set
            {
                CheckSent();
                _version = value;
            }
        }

        public GaldeNoAddress Address
        {
            get => _address;
            set
            {
                CheckSent();
                _address = value;
            }
        }

        public byte Command
        {
            get => _command;
            set
            {
                CheckSent();
                _command = value;
            }
        }

        public byte[] Data
        {
            get => _data;
            // Null is rejected. The default payload is an empty array.
            set
            {
                CheckSent();
                _data = value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        public GaldeNoDataExpectation DataExpectation
        {
            get => _dataExpectation;
            set
            {
                CheckSent();
                _dataExpectation = value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        public ResponseValidationFlags ValidationFlags
        {
            get => _validationFlags;
            set
            {
                CheckSent();
                _validationFlags = value;
            }
        }

        /// <summary>
        /// IsSent is set only after the transport returns, so if the send throws, the request stays
        /// editable and can be sent again.
        /// </summary>
        public async Task<IGaldeNoResponse> Send()
        {
            IGaldeNoResponse response = await _transport.Send(this).ConfigureAwait(false);
            IsSent = true;

            return response;
        }

        /// <summary>
        /// GaldeNoResult creates TResult with its parameterless constructor and fills it from the
        /// reply data.
        /// </summary>
        public async Task<IGaldeNoResult<TResult>> Send<TResult>()
            where TResult : IBinarySerializable
        {
            return new GaldeNoResult<TResult>(await Send().ConfigureAwait(false));
        }

        public async Task<IGaldeNoResponse> Send<TRequestData>(TRequestData data)
            where TRequestData : IBinarySerializable
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // The payload is serialized little-endian and stored through the Data setter. A
            // request that was already sent therefore throws InvalidOperationException here,
            // before anything reaches the transport.
            using var serializer = new BinarySerializer(ByteOrder.LittleEndian);
            data.Serialize(serializer);
            Data = serializer.Data.ToArray();

            IGaldeNoResponse response = await _transport.Send(this).ConfigureAwait(false);
            IsSent = true;

            return response;
        }

        /// <summary>
        /// Decodes the reply into the given instance instead of a new one, so a type without a
        /// parameterless constructor can still be used.
        /// </summary>
        public async Task<IGaldeNoResult<TResult>> SendResult<TResult>(TResult result)
            where TResult : IBinarySerializable
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return new GaldeNoResult<TResult>(await Send().ConfigureAwait(false), result);
        }

        /// <summary>
        /// Every setter calls this guard before changing a field.
        /// </summary>
        private void CheckSent()
        {
            if (IsSent)
            {
                throw new InvalidOperationException("The request was already sent.");
            }
        }
    }
}
