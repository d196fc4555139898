using System.Threading;
using System.Threading.Tasks;
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.Serialization;

namespace Selvinix.IO.GaldeNo.Client.Extensions
{
    /// <summary>
    /// A collection of convenience extensions for using the GaldeNo client.
    /// </summary>
    internal static class GaldeNoClientExtensions
    {
        /// <summary>
        /// Reads bytes from a GaldeNo device with the specified address and command.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="address"></param>
        /// <param name="command"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Read(
            this IGaldeNoClient client,
            GaldeNoAddress address,
            byte command,
            CancellationToken token = default)
        {
            // The request is fully configured before Send. Validation and version use whatever
            // defaults CreateRequest provides.
            return client.CreateRequest(token)
                .UseAddress(address)
                .UseCommand(command)
                .Send();
        }

        /// <summary>
        /// Reads bytes from a GaldeNo device with the specified address and command
        /// expecting the response data to be formatted as the type specified.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="address"></param>
        /// <param name="command"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResult<TResult>> Read<TResult>(
            this IGaldeNoClient client,
            GaldeNoAddress address,
            byte command,
            CancellationToken token = default)
            where TResult : IBinarySerializable
        {
            // The response data is interpreted as TResult by the typed Send. The address and
            // command are set the same way as in the untyped overload.
            return client.CreateRequest(token)
                .UseAddress(address)
                .UseCommand(command)
                .Send<TResult>();
        }

        /// <summary>
        /// Reads bytes from a GaldeNo device with the specified command.
        /// 
        /// Note that because no address is specified, the default address will be used.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="command"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Read(
            this IGaldeNoClient client,
            byte command,
            CancellationToken token = default)
        {
            // No address is set, so the request keeps the address CreateRequest gave it.
            return client.CreateRequest(token)
                .UseCommand(command)
                .Send();
        }

        /// <summary>
        /// Reads bytes from a GaldeNo device with the specified command,
        /// expecting the response data to be formatted as the type specified.
        /// 
        /// Note that because no address is specified, the default address will be used.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="command"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResult<TResult>> Read<TResult>(
            this IGaldeNoClient client,
            byte command,
            CancellationToken token = default)
            where TResult : IBinarySerializable
        {
            return client.CreateRequest(token)
                .UseCommand(command)
                .Send<TResult>();
        }

        /// <summary>
        /// Reads bytes from a GaldeNo device with the specified command,
        /// expecting the response data to be formatted as the type specified,
        /// and populating the expected response object.
        /// 
        /// Note that because no address is specified, the default address will be used.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="client"></param>
        /// <param name="command"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResult<TResult>> Read<TResult>(
            this IGaldeNoClient client,
            byte command,
            TResult result,
            CancellationToken token = default)
            where TResult : IBinarySerializable
        {
            // The caller's instance is passed to SendResult to be filled from the response, rather
            // than creating a new one.
            return client.CreateRequest(token)
                .UseCommand(command)
                .SendResult(result);
        }

        /// <summary>
        /// Writes bytes to the specified address and command without expecting
        /// any response data, using the data provided.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="address"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Write(
            this IGaldeNoClient client,
            GaldeNoAddress address,
            byte command,
            byte[] data,
            CancellationToken token = default)
        {
            // UseData throws on a null array, before anything is queued.
            return client.CreateRequest(token)
                .UseAddress(address)
                .UseCommand(command)
                .UseData(data)
                .Send();
        }

        /// <summary>
        /// Writes bytes to the default address and specified command without
        /// expecting any response data, using the data provided.
        /// 
        /// Note that because the address is not specified, the default address will be used.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Write(
            this IGaldeNoClient client,
            byte command,
            byte[] data,
            CancellationToken token = default)
        {
            return client.CreateRequest(token)
                .UseCommand(command)
                .UseData(data)
                .Send();
        }

        /// <summary>
        /// Writes binary-serializeable data to the default address and specified 
        /// command without expecting any response data, using the data provided.
        /// 
        /// Note that because the address is not specified, the default address will be used.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Write<TRequestData>(
            this IGaldeNoClient client,
            byte command,
            TRequestData data,
            CancellationToken token = default)
            where TRequestData : IBinarySerializable
        {
            // The data object is handed to the typed Send for encoding, so there is no UseData
            // step.
            return client.CreateRequest(token)
                .UseCommand(command)
                .Send(data);
        }

        /// <summary>
        /// Executes the specified command with no response data to the 
        /// specified device address.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="address"></param>
        /// <param name="command"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Exec(
            this IGaldeNoClient client,
            GaldeNoAddress address,
            byte command,
            CancellationToken token = default)
        {
            // This builds the same chain as Read with an address. The separate name only marks
            // intent.
            return client.CreateRequest(token)
                .UseAddress(address)
                .UseCommand(command)
                .Send();
        }

        /// <summary>
        /// Executes the specified command with no response data to the
        /// device listening on the default address.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="command"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Exec(
            this IGaldeNoClient client,
            byte command,
            CancellationToken token = default)
        {
            return client.CreateRequest(token)
                .UseCommand(command)
                .Send();
        }

        /// <summary>
        /// Discovers all devices connected to the client.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        internal static Task<IGaldeNoResponse> Discover(
            this IGaldeNoClient client,
            CancellationToken token = default)
        {
            // The broadcast address makes the reader skip its address check, so replies from any
            // device address are accepted.
            return client.Exec(
                GaldeNoAddress.Broadcast,
                GaldeNoConstants.DiscoveryCommand,
                token);
        }
    }
}
