/*
 * Middleware composition: each MiddlewareDelegate wraps the next RequestDelegate, Use registers
 * one, New returns a builder, and Build yields the pipeline.
 */
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host
{
    internal delegate RequestDelegate MiddlewareDelegate(RequestDelegate context);
    internal delegate Task RequestDelegate(IGaldeNoContext context);

    internal interface IHostBuilder
    {
        IHostBuilder Use(MiddlewareDelegate middleware);
        IHostBuilder New();
        RequestDelegate Build();
    }
}
