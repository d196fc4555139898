/*
 * Collects middleware factories in order and composes them into one request delegate.
 */
using Selvinix.IO.GaldeNo.Host.Extensions;
using Selvinix.IO.GaldeNo.Host.Internal;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host
{
    internal sealed class HostBuilder : IHostBuilder
    {
        private readonly IList<MiddlewareDelegate> _components = new List<MiddlewareDelegate>();

        public IHostBuilder New()
        {
            return new HostBuilder();
        }

        public RequestDelegate Build()
        {
            // Acts as the terminal fallback: a request that no component finishes is answered with
            // NACK.
            static Task App(IGaldeNoContext context)
            {
                context.Response.WriteNack();
                return Task.CompletedTask;
            }

            // Reversing the list makes the first registered component the outermost one: for
            // example, Use(A) then Use(B) gives A(B(App)). With no components, Build returns App
            // itself.
            return _components
                .Reverse()
                .Aggregate((RequestDelegate)App, (current, component) => component(current));
        }

        public IHostBuilder Use(MiddlewareDelegate middleware)
        {
            _components.Add(middleware);
            return this;
        }
    }
}
