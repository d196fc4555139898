/*
 * Run registers a component that ignores the next delegate and returns the handler. The handler
 * therefore ends the pipeline, and anything added after it is never reached.
 */
using System;

namespace Selvinix.IO.GaldeNo.Host.Extensions
{
    internal static class RunExtensions
    {
        internal static void Run(this IHostBuilder app, RequestDelegate handler)
        {
            if (app is null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            if (handler is null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            app.Use(_ => handler);
        }
    }
}
