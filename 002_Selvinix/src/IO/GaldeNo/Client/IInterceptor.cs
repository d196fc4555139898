/*
 * Groups the request and response interceptor registries reached through
 * IGaldeNoClient.Interceptors. Each registry takes synchronous or task-returning callbacks, adding
 * them with Use and removing them with Eject.
 */
namespace Selvinix.IO.GaldeNo.Client
{
    internal interface IInterceptor
    {
        IRequestInterceptor Request { get; }

        IResponseInterceptor Response { get; }
    }

    internal interface IRequestInterceptor
    {
        void Use(RequestInterceptor interceptor);
        void Use(RequestInterceptorAsync interceptor);
        void Eject(RequestInterceptor interceptor);
        void Eject(RequestInterceptorAsync interceptor);
    }

    internal interface IResponseInterceptor
    {
        void Use(ResponseInterceptor interceptor);
        void Use(ResponseInterceptorAsync interceptor);
        void Eject(ResponseInterceptor interceptor);
        void Eject(ResponseInterceptorAsync interceptor);
    }
}
