/*
 * Adds a typed, covariant Result to a response, and declares synchronous and task-returning
 * callback shapes for inspecting requests and responses.
 */
using Selvinix.IO.Serialization;

namespace Selvinix.IO.GaldeNo.Client
{
    internal interface IGaldeNoResult<out T> : IGaldeNoResponse where T : IBinarySerializable
    {
        T Result { get; }
    }

    internal delegate void RequestInterceptor(IGaldeNoRequest request);
    internal delegate System.Threading.Tasks.Task RequestInterceptorAsync(IGaldeNoRequest request);
    internal delegate void ResponseInterceptor(IGaldeNoResponse response);
    internal delegate System.Threading.Tasks.Task ResponseInterceptorAsync(IGaldeNoResponse response);
}
