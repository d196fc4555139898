/*
 * Keeps four sets of request and response hooks, sync and async, which are added with Use and
 * removed with Eject. All of them run when a request or a response is intercepted. Request and
 * Response both return this object, so one instance serves as both registries.
 */
using System.Linq;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Client
{
    internal sealed class Interceptor : IInterceptor, IRequestInterceptor, IResponseInterceptor
    {
        /// <summary>
        /// Because these are hash sets, adding the same delegate twice has no effect, and removing
        /// one that is absent does nothing.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<RequestInterceptor> _requestInterceptors;
        private readonly System.Collections.Generic.HashSet<ResponseInterceptor> _responseInterceptors;
        private readonly System.Collections.Generic.HashSet<RequestInterceptorAsync> _requestInterceptorsAsync;
        private readonly System.Collections.Generic.HashSet<ResponseInterceptorAsync> _responseInterceptorsAsync;

        internal Interceptor()
        {
            _requestInterceptors = new System.Collections.Generic.HashSet<RequestInterceptor>();
            _responseInterceptors = new System.Collections.Generic.HashSet<ResponseInterceptor>();
            _requestInterceptorsAsync = new System.Collections.Generic.HashSet<RequestInterceptorAsync>();
            _responseInterceptorsAsync = new System.Collections.Generic.HashSet<ResponseInterceptorAsync>();
        }

        public IRequestInterceptor Request => this;

        public IResponseInterceptor Response => this;

        public void Use(RequestInterceptor interceptor)
        {
            _requestInterceptors.Add(interceptor);
        }

        public void Use(ResponseInterceptor interceptor)
        {
            _responseInterceptors.Add(interceptor);
        }

        public void Eject(RequestInterceptor interceptor)
        {
            _requestInterceptors.Remove(interceptor);
        }

        public void Eject(ResponseInterceptor interceptor)
        {
            _responseInterceptors.Remove(interceptor);
        }

        public void Use(RequestInterceptorAsync interceptor)
        {
            _requestInterceptorsAsync.Add(interceptor);
        }

        public void Use(ResponseInterceptorAsync interceptor)
        {
            _responseInterceptorsAsync.Add(interceptor);
        }

        public void Eject(RequestInterceptorAsync interceptor)
        {
            _requestInterceptorsAsync.Remove(interceptor);
        }

        public void Eject(ResponseInterceptorAsync interceptor)
        {
            _responseInterceptorsAsync.Remove(interceptor);
        }

        /// <summary>
        /// ToList starts everything at once: each async hook is started, and then each sync hook is
        /// called inline in set order. WhenAll completes when every async task has finished. The
        /// method is not async, so an exception thrown by a sync hook, or while starting an async
        /// one, leaves this method directly rather than as a faulted task.
        /// </summary>
        internal Task Intercept(IGaldeNoRequest request)
        {
            return Task.WhenAll(
                _requestInterceptorsAsync.Select(i => i(request))
                    .Concat(_requestInterceptors.Select(i =>
                    {
                        i(request);
                        return Task.CompletedTask;
                    }))
                    .ToList());
        }

        /// <summary>
        /// Uses the same scheme as the request overload, applied to the response sets.
        /// </summary>
        internal Task Intercept(IGaldeNoResponse response)
        {
            return Task.WhenAll(
                _responseInterceptorsAsync.Select(i => i(response))
                    .Concat(_responseInterceptors.Select(i =>
                    {
                        i(response);
                        return Task.CompletedTask;
                    }))
                    .ToList());
        }
    }
}
