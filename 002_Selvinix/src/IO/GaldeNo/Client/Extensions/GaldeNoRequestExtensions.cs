using System;
using Selvinix.IO.GaldeNo.Abstractions;

namespace Selvinix.IO.GaldeNo.Client.Extensions
{
    /// <summary>
    /// A collection of extensions that enable the canonical
    /// fluent-syntax for instantiating request objects.
    /// </summary>
    internal static class GaldeNoRequestExtensions
    {
        /// <summary>
        /// Adds the specified GaldeNo protocol version to the request.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        internal static IGaldeNoRequest UseVersion(
            this IGaldeNoRequest request,
            GaldeNoVersion version)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            if (version is null)
                throw new ArgumentNullException(nameof(version));

            // The version determines both the length-field width when writing and the header size
            // expected when reading.
            request.Version = version;

            return request;
        }

        /// <summary>
        /// Adds the specified device address to the request.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        internal static IGaldeNoRequest UseAddress(
            this IGaldeNoRequest request,
            GaldeNoAddress address)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            if (address is null)
                throw new ArgumentNullException(nameof(address));

            // The request is changed in place and the same instance is returned, so these calls
            // can be chained.
            request.Address = address;

            return request;
        }

        /// <summary>
        /// Adds the specified device address to the request.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        internal static IGaldeNoRequest UseAddress(
            this IGaldeNoRequest request,
            byte address)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            // The raw byte is wrapped and passed to the other overload, which does the null checks
            // and the assignment.
            return request.UseAddress(new GaldeNoAddress(address));
        }

        /// <summary>
        /// Adds the specified request command to the request.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        internal static IGaldeNoRequest UseCommand(
            this IGaldeNoRequest request,
            byte command)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            request.Command = command;

            return request;
        }

        /// <summary>
        /// Adds the specified data payload to the request.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static IGaldeNoRequest UseData(
            this IGaldeNoRequest request,
            byte[] data)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            if (data is null)
                throw new ArgumentNullException(nameof(data));

            request.Data = data;

            return request;
        }

        /// <summary>
        /// Adds the specified response validation flags to the request.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="validationFlags"></param>
        /// <returns></returns>
        internal static IGaldeNoRequest UseValidationFlags(
            this IGaldeNoRequest request,
            ResponseValidationFlags validationFlags)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            // These flags decide which mismatches the reader throws on. Unset checks are only
            // logged.
            request.ValidationFlags = validationFlags;

            return request;
        }
    }
}
